/*
 * Collectible key of one of three kinds: on player entry it reports its kind to the game manager
 * and destroys itself.
 */
using UnityEngine;


public class CCKey : CCObject 
{
	public AudioClip collectSFX;
	public ParticleSystem collectParticle;
	public KeyType keyType;

	public enum KeyType
	{
		Stoneage,
		Pirates,
		Future
	}

	public override void OnTriggerEnterPlayer (CCPlayer player)
	{
		Debug.Log ("OnTriggerEnterPlayer");
		CCGameManager.GetInstance ().PlayerCollectKey (keyType);
		CCDestroy ();
	}

	public override void OnCCDestroy ()
	{
		if (collectSFX) {
			Play3dAudio (collectSFX);
		}

		if (collectParticle) {
			poolManager.Spawn (collectParticle, transform.position, Quaternion.identity);
		}

		// Hides the key and disables its box collider, so it stops receiving trigger contacts.
		renderer.enabled = false;
		GetComponent<BoxCollider2D> ().enabled = false;
	}
}
