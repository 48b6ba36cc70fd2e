/*
 * When it enters a Ground-layer trigger, freezes its body as kinematic, schedules the removal of
 * its CCObject after stickTime (0.5 s) and marks any CCBullet oblivious.
 */
using UnityEngine;

public class CCStickAndRemoveOnTriggerGround : MonoBehaviour
{
    float stickTime = 0.5f;

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            OnTriggerStayGround(other);
        }
    }

    public void OnTriggerStayGround(Collider2D other)
    {
        GetComponent<Rigidbody2D>().isKinematic = true;
        GetComponent<CCObject>().CCDestroy(stickTime);
        if (GetComponent<CCBullet>() != null) 
        {
            GetComponent<CCBullet>().oblivious = true; 
        }
    }
}
