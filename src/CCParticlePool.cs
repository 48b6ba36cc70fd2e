using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Instances of one particle effect: each plays once and returns to the pool after its duration.
/// </summary>
public class CCParticlePool : MonoBehaviour {
	private List<ParticleSystem> freeParticles = new List<ParticleSystem>();

	public ParticleSystem Spawn(ParticleSystem prefab, Vector3 position, Quaternion rotation, Transform parent) {
		freeParticles.RemoveAll(p => p == null);
		ParticleSystem particle;
		if (freeParticles.Count > 0) {
			particle = freeParticles[freeParticles.Count - 1];
			freeParticles.RemoveAt(freeParticles.Count - 1);
		} else {
			particle = Instantiate(prefab, position, rotation) as ParticleSystem;
			particle.gameObject.name = prefab.gameObject.name;
		}
		particle.transform.parent = parent;
		particle.transform.position = position;
		particle.transform.rotation = rotation;
		particle.gameObject.SetActive(true);
		particle.Play();
		StartCoroutine(ReturnAfterPlay(particle));
		return particle;
	}

	private IEnumerator ReturnAfterPlay(ParticleSystem particle) {
		yield return new WaitForSeconds(particle.duration);
		if (particle != null) {
			particle.Stop();
			particle.gameObject.SetActive(false);
			particle.transform.parent = transform;
			freeParticles.Add(particle);
		}
	}

	public void DestroyChildren() {
		foreach (Transform child in transform) {
			Destroy(child.gameObject);
		}
		freeParticles.Clear();
	}
}
