/*
 * A pooled projectile. OnSpawn resets its state, arms a lifetime-based CCDestroy, records where it
 * started and optionally starts repeating trail particles. Each physics step, CCFixedUpdate turns
 * it to face its velocity and ends it once it has travelled further than range sideways. Touching
 * the ground ends it when destroyOnGround is set, and touching another CCObject goes through
 * HitObject. OnCCDestroy plays the impact effect and sound, and OnDespawn leaves the object inert
 * at the origin until its next spawn.
 */
using UnityEngine;

public class CCBullet : CCObject
{
	public float lifetime = 1.0f;
	public float damage = 0.1f;
	public AudioClip[] destroySFX;
	public Vector2 hitForce = Vector2.zero;
	public bool RotateInMovementDirection;
	public Material trailMaterial;
	public float trailTime;
	public float trailStartWidth;
	public float trailEndWidth;
	/// <summary>
	/// Negated as a whole when facing left, so y and z flip too: (0.5, 0.2, 0) becomes (-0.5, -0.2,
	/// 0).
	/// </summary>
	public Vector3 trailParticleOffset = new Vector3(0, 0);
	public ParticleSystem trailParticleEffect;
	public float trailParticleInterval;
	
	public ParticleSystem collideEffect;
	[HideInInspector]
	public float range = 1.0f;
	
	public bool destroyOnGround = true;

	private Vector3 startPosition;
	
	private bool noCollideEffect;
	
	/// <summary>
	/// While true, HitObject does nothing: no damage, no push and no destroy. OnSpawn sets it back
	/// to false.
	/// </summary>
	public bool oblivious = false;
	
	[HideInInspector]
	public GameObject shooter;
	
	/// <summary>
	/// OnDespawn destroys the TrailRenderer, so a reused bullet needs this called again to show a
	/// trail.
	/// </summary>
	private void AddNewTrailRenderer() {
		TrailRenderer trailRenderer = gameObject.AddComponent<TrailRenderer>();
		trailRenderer.material = trailMaterial;
		trailRenderer.time = trailTime;
		trailRenderer.startWidth = trailStartWidth;
		trailRenderer.endWidth = trailEndWidth;
	}

	public override void OnTriggerEnterGround (Collider2D coll)
	{
		base.OnTriggerEnterGround (coll);
		if(destroyOnGround) {
			CCDestroy ();
		}
	}
	
	public override void OnTriggerEnterCCObject (CCObject obj, Collider2D other)
	{
		base.OnTriggerEnterCCObject (obj, other);
		HitObject(obj);
	}
	
	public override void OnCollisionEnterCCObject (CCObject obj, Collision2D coll)
	{
		base.OnCollisionEnterCCObject (obj, coll);
		HitObject(obj);
	}
	
	public override void OnCollisionEnterGround (Collision2D coll)
	{
		base.OnCollisionEnterGround (coll);
		if(destroyOnGround) {
			CCDestroy ();
		}
	}
	
	/// <summary>
	/// Damage is applied only when positive, but any contact that is not oblivious pushes and
	/// destroys the bullet. The push mirrors on facing: hitForce (300, 50) fired left becomes
	/// (-300, 50).
	/// </summary>
	public void HitObject(CCObject obj) {
		if(obj != null && !oblivious) {
			if(damage > 0) {
				obj.Hit (damage, facingRight, shooter);
			}
			if(obj.rigidbody2D != null) {
				Vector2 hitForceDirection = hitForce;
				if (!facingRight) {
					hitForceDirection.x *= -1;
				}
				obj.rigidbody2D.AddForceAtPosition (hitForceDirection, obj.transform.position);
			}
			CCDestroy ();
		}
	}
	
	public override void OnCCDestroy ()
	{
		if(collideEffect != null && !noCollideEffect) {
			poolManager.Spawn (collideEffect, transform.position, Quaternion.identity);
		}

		// Random.Range with int bounds excludes the maximum, so every clip can be picked; an empty
		// array is skipped.
		if (!noCollideEffect && destroySFX.Length > 0) {
			Play3dAudio(destroySFX[Random.Range(0, destroySFX.Length)]);
		}
	}
	
	public override void CCFixedUpdate ()
	{
		base.CCFixedUpdate ();
		updateRotation();
		// Example: with startPosition.x = 2 and range = 5, the bullet is destroyed once x passes 7
		// or drops below -3.
		if(range > 0) {
			float distance = Mathf.Abs(startPosition.x - transform.position.x);
			if(distance > range) {
				CCDestroy ();
			}	
		}
	}
	
	public void TrailParticleEffect() {
		if(trailParticleEffect) {
			
			Vector3 particleOffset = gameObject.transform.position;
			particleOffset += facingRight ? trailParticleOffset : -trailParticleOffset;
			
		 	// Parented to the bullet so the particles travel with it.
		 	poolManager.Spawn (trailParticleEffect, particleOffset, Quaternion.identity, gameObject.transform);
		}
	}
	
	public override void OnSpawn ()
	{
		if(GetComponent<CCRandomSprite>() != null) {
			GetComponent<CCRandomSprite>().ChangeSprite();
		}
		
		noCollideEffect = false;
		if(HasRigidbody2D()) {
			gameObject.rigidbody2D.isKinematic = false;
		}
		
		oblivious = false;
		
		CCDestroy (lifetime);
		
		startPosition = transform.position;
		
		if(trailParticleInterval > 0) {
			// Cancelling first keeps a reused pooled bullet from stacking a second repeating
			// invoke.
			CancelInvoke ("TrailParticleEffect");
			InvokeRepeating ("TrailParticleEffect", 0, trailParticleInterval);
		}
	}
	
	/// <summary>
	/// Changes only the facing flag, which sets the sign of the hit force and the side of the trail
	/// offset.
	/// </summary>
	public void FlipWithoutScale() {
		facingRight = !facingRight;
	}
	
	void updateRotation() {
		if(RotateInMovementDirection && HasRigidbody2D()) {
			// A zero velocity is skipped so the bullet keeps its last heading instead of snapping
			// to angle 0.
			if(rigidbody2D.velocity != Vector2.zero) {
				float angle = Mathf.Atan2(rigidbody2D.velocity.y, rigidbody2D.velocity.x) * Mathf.Rad2Deg;
				transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);	
			}
		}
	}
	
	public override void OnDespawn ()
	{	
		// Trail, transform and physics are cleared so the pooled object sits inert; OnSpawn turns
		// physics back on.
		Destroy(gameObject.GetComponent<TrailRenderer>());
		gameObject.transform.position = Vector2.zero;
		gameObject.transform.rotation = Quaternion.identity;
		if(HasRigidbody2D()) {
			rigidbody2D.isKinematic = true;
		}
	}
	
	bool HasRigidbody2D() {
		return rigidbody2D != null;
	}
		
}
