/*
 * Spear from the pool: each spawn makes it a dynamic body with gravity 1 and copies its damage
 * into CCDamagePlayer, and each despawn parks it at the origin as a kinematic body.
 */
using UnityEngine;

public class CCSpear : CCObject {
	public float damage = 0.5f;
	private readonly float defaultGravityScale = 1f;
	
	public override void OnSpawn (){
		gameObject.rigidbody2D.isKinematic = false;
		GetComponent<Rigidbody2D>().gravityScale = defaultGravityScale;
		GetComponent<CCDamagePlayer>().damage = damage;
	}

	public override void OnDespawn (){
		gameObject.transform.position = Vector2.zero;
		gameObject.transform.rotation = Quaternion.identity;
		gameObject.rigidbody2D.isKinematic = true;
	}
}
