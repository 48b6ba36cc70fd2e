using UnityEngine;

/// <summary>
/// Deathmatch rounds: a new round clears every player's kills.
/// </summary>
public class CCDeathmatchManager : MonoBehaviour {
	public static CCDeathmatchManager instance;

	void Awake() {
		instance = this;
	}

	public void StartRound() {
		foreach (CCPlayer player in CCGameManager.GetInstance().playerList) {
			player.kills = 0;
		}
	}
}
