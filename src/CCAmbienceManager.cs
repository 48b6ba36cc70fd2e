using UnityEngine;

/// <summary>
/// Plays a level's ambience clip (a resource by name) in a loop on its AudioSource.
/// </summary>
public class CCAmbienceManager : MonoBehaviour {
	public static CCAmbienceManager Instance;

	void Awake() {
		Instance = this;
	}

	public void SetAmbience(string name) {
		if (name == string.Empty) {
			audio.Stop();
			return;
		}
		audio.clip = Resources.Load(name) as AudioClip;
		audio.loop = true;
		audio.Play();
	}
}
