/*
 * A lazily created single instance whose three methods each load one fixed scene by name through
 * Application.LoadLevel.
 */
using UnityEngine;

public class TransitionManager
{
	private static TransitionManager instance;

	public static TransitionManager GetInstance() {
		if (instance == null) {
			instance = new TransitionManager();
		}
		return instance;
	}

	public void LoadGame() {
		Application.LoadLevel("Game");
	}

	public void LoadLevelSelect() {
		Application.LoadLevel("MenuSelectMap");
	}

	public void LoadWorldSelect() {
		Application.LoadLevel("MenuSelectWorld");
	}
}
