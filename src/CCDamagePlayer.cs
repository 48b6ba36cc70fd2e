/*
 * Hurts any CCPlayer touching this object, by collision or by trigger, on every physics step that
 * the contact lasts, pushing the player away sideways.
 */
using UnityEngine;

public class CCDamagePlayer : MonoBehaviour
{
    public Vector2 force;
    public float damage = 0.5f;
    
    void OnCollisionStay2D(Collision2D coll)
    {
        CCPlayer player = coll.gameObject.GetComponent<CCPlayer>();
        DamagePlayer(player, coll.transform);
    }

    void OnTriggerStay2D(Collider2D other)
    {
        CCPlayer player = other.gameObject.GetComponent<CCPlayer>();
        DamagePlayer(player, other.transform);
    }

    void DamagePlayer(CCPlayer player, Transform coll)
    {
        if (player != null && damage > 0)
        {
            Vector2 forceVector = force;
            // Mirrors the push for a player on the left: force (5, 3) with the player at x 1 and
            // this object at x 2 gives (-5, 3).
            if (coll.position.x < transform.position.x)
            {
                forceVector.x *= -1;
            }
            player.Hit(damage, forceVector);
        }
    }
}
