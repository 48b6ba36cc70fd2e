/*
 * A breakable box: hits take damage off lives, and at zero or below it is destroyed, playing a
 * sound and spawning a pooled particle effect.
 */
using UnityEngine;

public class CCBox : CCObject
{
    public AudioClip destroySFX;
    public ParticleSystem destroyParticleEffect;
    [CCMapProperty (true)]
    public float lives = 0.5f;
    

    public override void Hit (float damage, bool facingRight, GameObject offender)
    {
        // Hits after lives run out are ignored, so CCDestroy is reached at most once from here.
        if (lives > 0f) {
            lives -= damage;

            if (lives <= 0) {
                CCDestroy ();
            }
        }
    }

    public override void OnCCDestroy ()
    {
        Play3dAudio (destroySFX);
        poolManager.Spawn (destroyParticleEffect, transform.position, Quaternion.identity);
    }
}
