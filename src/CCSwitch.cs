using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A player standing at the switch uses it with the action button instead of shooting; each press
/// triggers every target once.
/// </summary>
public class CCSwitch : CCObject {
	private List<CCPlayer> playersAtSwitch = new List<CCPlayer>();
	private float lastUseTime = -1f;

	/// <summary>
	/// Called every frame the button is held: only the first call of a press triggers the targets.
	/// </summary>
	public bool PlayerUseSwitch(CCPlayer player) {
		if (!playersAtSwitch.Contains(player)) {
			return false;
		}
		bool newPress = Time.time - lastUseTime > 0.05f;
		lastUseTime = Time.time;
		if (newPress) {
			foreach (CCObject target in targetObjects.Values) {
				if (target != null) {
					target.Trigger();
				}
			}
		}
		return true;
	}

	public override void OnTriggerEnterPlayer(CCPlayer player) {
		base.OnTriggerEnterPlayer(player);
		if (!playersAtSwitch.Contains(player)) {
			playersAtSwitch.Add(player);
		}
		gameManager.GetInputManager().setActionType(player, ActionType.SWITCH);
	}

	void OnTriggerExit2D(Collider2D other) {
		CCPlayer player = other.gameObject.GetComponent<CCPlayer>();
		if (player != null && playersAtSwitch.Remove(player)) {
			gameManager.GetInputManager().setActionType(player, ActionType.SHOOT);
		}
	}
}
