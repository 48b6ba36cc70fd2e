/*
 * A coin that the player collects by touching it or after a scheduled delay. Collect runs only
 * once per spawn: it turns off the collider and physics, plays a sound and credits the stats.
 * After that, CCFixedUpdate pulls the coin toward a fixed point near the top of the screen and
 * destroys it on arrival. OnSpawn resets everything so the pool can reuse it.
 */
using UnityEngine;

public class CCCoin : CCObject {
	
	public AudioClip[] collectSFX;
	
	private bool collected = false;
	private int amount = 10;
	private float speed = 10;
	
	public override void CCStart () {
		base.CCStart ();
		transform.localPosition += new Vector3(0.5f, -0.5f, 0);
		destroyOnLeaveCamera = false;
	}

	public override void CCFixedUpdate () {
		base.CCFixedUpdate ();
		
		if(collected) {
			Vector2 target = CCGameManager.GetInstance().gameCamera.ViewportToWorldPoint(new Vector3(0.6f, 0.9f, 0));
			// A target exactly at the world origin counts as no target, and the coin is destroyed
			// at once.
			if(target != Vector2.zero) {	
				float distance = Vector2.Distance(transform.position, target);
				if(distance <= 1.0f) {
					CCDestroy();
				} else {
					// With speed 10 and a 0.02 s step, the coin covers 20% of the remaining gap
					// each call, slowing as it closes in; the 1.0 threshold ends the chase.
					transform.position = Vector3.Lerp(transform.position, target, speed * Time.deltaTime);
				}
			} else {
				CCDestroy();
			}
		}
	}
	
	public override void OnTriggerEnterPlayer (CCPlayer player)
	{
		Collect ();
	}
	
	public void CollectWithDelay(float delay) {
		Invoke ("Collect", delay);
	}
	
	public void Collect () {
		// The guard stops a second credit when a player touch and a delayed Collect both fire.
		if(!collected) {
			GetComponent<CircleCollider2D>().enabled = false;
			rigidbody2D.isKinematic = true;
			
			// There is no length check here, so collectSFX needs at least one clip.
			int sfxIndex = Random.Range(0, collectSFX.Length);
			Play3dAudio(collectSFX[sfxIndex]);
			statsManager.PlayerCollectCoin(amount);
			collected = true;
		}
	}
	
	public override void OnSpawn ()
	{
		base.OnSpawn ();
		GetComponent<CircleCollider2D>().enabled = true;
		rigidbody2D.isKinematic = false;
		collected = false;
		speed = 10;
	}

}
