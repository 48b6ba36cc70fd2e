/*
 * Touching the player destroys the diamond; its destroy hook plays the sound and credits the
 * diamond.
 */
using UnityEngine;

public class CCDiamond : CCObject {
	
	public AudioClip collectSFX;

	public override void CCStart () {
		base.CCStart ();
	}

	public override void OnTriggerEnterPlayer (CCPlayer player)
	{
		CCDestroy ();
	}

	public override void OnCCDestroy ()
	{
		Play3dAudio(collectSFX);
		statsManager.PlayerCollectDiamond();
	}

}
