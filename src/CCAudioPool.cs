using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// AudioSources for one clip: each plays it once, then runs the optional action and is free again.
/// </summary>
public class CCAudioPool : MonoBehaviour {
	private List<AudioSource> freeSources = new List<AudioSource>();

	public AudioSource Spawn(AudioClip clip, Vector3 position, Transform parent) {
		return Spawn(clip, position, parent, null);
	}

	public AudioSource Spawn(AudioClip clip, Vector3 position, Transform parent, Action action) {
		freeSources.RemoveAll(s => s == null);
		AudioSource source;
		if (freeSources.Count > 0) {
			source = freeSources[freeSources.Count - 1];
			freeSources.RemoveAt(freeSources.Count - 1);
		} else {
			source = new GameObject(clip.name).AddComponent<AudioSource>();
		}
		source.transform.parent = parent;
		source.transform.position = position;
		source.gameObject.SetActive(true);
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
			source.gameObject.SetActive(false);
			source.transform.parent = transform;
			freeSources.Add(source);
		}
	}

	public void DestroyChildren() {
		foreach (Transform child in transform) {
			Destroy(child.gameObject);
		}
		freeSources.Clear();
	}
}
