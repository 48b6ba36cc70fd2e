using UnityEngine;
using System.Collections;

/// <summary>
/// Instances of one particle effect: each plays once and returns to the pool after its duration.
/// </summary>
public class CCParticlePool : CCPool<ParticleSystem> {

	public ParticleSystem Spawn(ParticleSystem prefab, Vector3 position, Quaternion rotation, Transform parent) {
		ParticleSystem particle = Take(() => {
			ParticleSystem made = Instantiate(prefab, position, rotation) as ParticleSystem;
			made.gameObject.name = prefab.gameObject.name;
			return made;
		}, parent, position, rotation);
		particle.Play();
		StartCoroutine(ReturnAfterPlay(particle));
		return particle;
	}

	private IEnumerator ReturnAfterPlay(ParticleSystem particle) {
		yield return new WaitForSeconds(particle.duration);
		if (particle != null) {
			particle.Stop();
			Return(particle);
		}
	}
}
