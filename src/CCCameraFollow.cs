using UnityEngine;

/// <summary>
/// Keeps the camera over the first player unless the game mode fixed its position.
/// </summary>
public class CCCameraFollow : MonoBehaviour {
	public bool fixedPosition;

	void LateUpdate() {
		if (fixedPosition) {
			return;
		}
		CCPlayer player = CCGameManager.GetInstance().GetFirstPlayer();
		if (player != null) {
			Vector3 target = player.transform.position;
			transform.position = new Vector3(target.x, target.y, transform.position.z);
		}
	}
}
