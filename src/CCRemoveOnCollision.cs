/*
 * Destroys its own CCObject through CCDestroy when it hits the Ground layer or a Player, Enemy,
 * Untagged or Weapon object.
 */
using UnityEngine;

public class CCRemoveOnCollision : MonoBehaviour
{

	public void OnCollisionEnter2D(Collision2D coll)
	{
		if(coll.collider.gameObject.layer == LayerMask.NameToLayer("Ground") || coll.collider.tag == "Player" || coll.collider.tag == "Enemy" || coll.collider.tag == "Untagged" || coll.collider.tag == "Weapon")
		{
			GetComponent<CCObject>().CCDestroy();
		}
	}
}
