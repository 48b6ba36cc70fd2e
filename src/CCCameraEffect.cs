/*
 * When triggered, calls the method named by the map property effect with zero delay; shake jitters
 * the game camera's position along x for one second.
 */
using UnityEngine;

public class CCCameraEffect : CCObject {
	
	[CCMapProperty(true)]
	public string effect;
	
	public override void SetupCompleted() {
		base.SetupCompleted();
	}
	
	public override void Trigger() {
		base.Trigger();
		Invoke(effect, 0f);
	}
	
	public void shake () {
		Debug.Log("shake");
		Camera mainCamera = CCGameManager.GetInstance().gameCamera;
		iTween.ShakePosition(mainCamera.gameObject, iTween.Hash("x", 0.3f, "time", 1f));
	}
	
}
