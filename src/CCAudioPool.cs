using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// AudioSources for one clip: each plays it once, then runs the optional action and is free again.
/// </summary>
public class CCAudioPool : CCPool<AudioSource> {

	public AudioSource Spawn(AudioClip clip, Vector3 position, Transform parent) {
		return Spawn(clip, position, parent, null);
	}

	public AudioSource Spawn(AudioClip clip, Vector3 position, Transform parent, Action action) {
		AudioSource source = Take(() => new GameObject(clip.name).AddComponent<AudioSource>(), parent, position, Quaternion.identity);
		source.clip = clip;
		source.Play();
		StartCoroutine(ReturnAfterPlay(source, clip.length, action));
		return source;
	}

	private IEnumerator ReturnAfterPlay(AudioSource source, float length, Action action) {
		yield return new WaitForSeconds(length);
		if (action != null) {
			action();
		}
		if (source != null) {
			source.Stop();
			Return(source);
		}
	}
}
