/*
 * Bounces only a Rigidbody2D that is falling at 5 units/s or faster (velocity.y ≤ -5), firing the
 * Jump animation, adding force in the body's own local axes and playing the sound.
 */
using UnityEngine;

public class CCTrampoline : CCObject {
	[CCMapProperty(true)]
	public Vector2 force;
	public AudioClip jumpSFX;

	public override void SetupCompleted ()
	{
		base.SetupCompleted ();
		if (!facingRight) {
			DoFlip();
		}
	}

	public override void OnTriggerEnterCCObject(CCObject obj, Collider2D other){
		Rigidbody2D rigid = obj.GetComponent<Rigidbody2D>();
		if (rigid !=null){
			BoxCollider2D box = GetComponent<BoxCollider2D>();
			if (rigid.velocity.y<=-5){
				GetComponent<Animator>().SetTrigger("Jump");
				rigid.AddRelativeForce(force);
				Play3dAudio(jumpSFX);
			}
		}
	}
}
