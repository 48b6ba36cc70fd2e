/*
 * Shows its map-set contain string on a label; on player contact, destroys itself and hands the
 * player the prefab loaded from Resources by that string.
 */
using UnityEngine;

public class CCItemBox : CCObject
{
	[CCMapProperty(true)]
	public string contain;
	public AudioClip collectSFX;
	public ParticleSystem collectParticle;
	public TextMesh containLabel;

	public override void SetupCompleted () {
		base.SetupCompleted();

		containLabel.text = contain;
	}

	public GameObject Collect()
	{
		CCDestroy ();
		// Yields null when no GameObject exists at that path.
		return Resources.Load(contain) as GameObject;
	}

	public override void OnCollisionEnterPlayer(CCPlayer player, Collision2D coll)
	{
		player.CollectItemBox (Collect());
	}

	public override void OnCCDestroy ()
	{
		Play3dAudio (collectSFX);
		poolManager.Spawn (collectParticle, transform.position, Quaternion.identity);
	}
}
