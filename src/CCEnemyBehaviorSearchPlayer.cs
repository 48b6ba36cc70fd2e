/*
 * While searchPlayer is on and the player is unseen, one flip is scheduled three seconds ahead;
 * spotting the player cancels any pending flip.
 */
using UnityEngine;

public class CCEnemyBehaviorSearchPlayer : CCEnemyBehavior {
	
	[CCMapProperty(true)]
	public bool searchPlayer = true;

	public void SearchPlayer() {
		if (!enemy.playerSpotted) {
			enemy.Flip();
		}
	}

	public override void CCUpdate() {
		base.CCUpdate();
		if (searchPlayer) {
			if (!enemy.playerSpotted) {
				if (!IsInvoking("SearchPlayer")) {
					Invoke("SearchPlayer", 3f);
				}
			} else {
				CancelInvoke("SearchPlayer");
			}
		}
	}
}
