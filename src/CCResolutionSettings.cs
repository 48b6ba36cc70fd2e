using UnityEngine;

/// <summary>
/// Holds the resolution chosen in the settings panel.
/// </summary>
public class CCResolutionSettings : MonoBehaviour
{
	public int width = 1280;
	public int height = 720;

	public void SaveAndSubmitResolution() {
		CCDataManager.SaveResolution(width, height);
		Screen.SetResolution(width, height, CCDataManager.LoadFullScreenSettings());
	}
}
