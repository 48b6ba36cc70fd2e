/*
 * On player entry, hides every player after its spawn effect, tells the game manager to finish,
 * then hides itself.
 */
using UnityEngine;

public class CCFinish : CCObject
{
	public override void CCStart ()
	{
		base.CCStart ();
		// Shifts the start position by (0.5, -0.7) locally.
		transform.localPosition = transform.localPosition + new Vector3 (0.5f, -0.7f, 0f);
	}

	public override void OnTriggerEnterPlayer (CCPlayer player)
	{
		base.OnTriggerEnterPlayer (player);

		foreach (CCPlayer playerItem in CCGameManager.GetInstance().playerList) {
			playerItem.PlaySpawnParticleWithSound ();
			playerItem.gameObject.SetActive (false);
		}

		gameManager.Finish ();
		
		gameObject.SetActive (false);
	}
	
}
