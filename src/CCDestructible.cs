/*
 * Map object that destroys itself once when triggered, optionally spawning a pooled particle and
 * playing a sound; sound stays off unless the map sets noSound false.
 */
using UnityEngine;

public class CCDestructible : CCObject
{
	public ParticleSystem _DestroyParticle;
	public AudioClip _DestroySFX;
	private bool _Destroyed;

	[CCMapProperty(true)]
	public bool noSound = true;

	public override void CCStart () {
		base.CCStart();

		_Destroyed = false;
		rigidbody2D.isKinematic = true;
	}

	public override void Trigger(){
		base.Trigger();
		
		// The flag makes any later trigger do nothing.
		if (!_Destroyed) {
			_Destroyed = true;
			if (_DestroyParticle != null) {
				poolManager.Spawn(_DestroyParticle, transform.position, Quaternion.identity, null);
			}
			if (_DestroySFX != null && !noSound)
			{
				Play3dAudio(_DestroySFX);
			}
			CCDestroy ();
		}
	}
}
