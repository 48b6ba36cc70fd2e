/*
 * Outside calls drive the player: Move, Jump, Shoot, their release calls and
 * PassThroughOneWayPlatform. Physics upkeep happens in CCFixedUpdate, which runs only while the
 * game is not paused. Hits take health down from 1, and at zero or below the player reports its
 * death to the game manager, credits a killing player and deactivates itself until Reset. A
 * picked-up weapon takes the place of the old child weapon.
 */
using UnityEngine;
using InControl;

/// <summary>
/// A player bound to one input device: runs, jumps, shoots with its weapon, takes hits and dies
/// until the game manager respawns it.
/// </summary>
public class CCPlayer : CCObject {
	public float runSpeed = 7, jumpSpeed = 14, jumpReleaseFactor = 0.5f, deathTimeTotal = 2f;
	public CCWeapon weapon;
	public ParticleSystem spawnParticle;
	public AudioClip spawnSFX, jumpSFX, hitSFX, deathSFX;

	[HideInInspector]
	public int number;
	[HideInInspector]
	public InputDevice inputDevice;
	[HideInInspector]
	public bool spawned;
	[HideInInspector]
	public float deathTime;
	/// <summary>
	/// Kills of other players, which CCDeathmatchManager clears at the start of each round.
	/// </summary>
	[HideInInspector]
	public int kills;
	/// <summary>
	/// Starts at 1, so damage is a share of a full life; for example, two hits of 0.5 kill.
	/// </summary>
	[HideInInspector]
	public float health = 1;
	[HideInInspector]
	public CCPlayerSpine playerSpine;

	/// <summary>
	/// Set when a shot fires and cleared only by ShootRelease, which limits the player to one shot
	/// per press.
	/// </summary>
	private bool triggerHeld;
	private Collider2D passedPlatform;
	/// <summary>
	/// The skipped platform's bottom edge, which CCFixedUpdate compares with the player's top.
	/// </summary>
	private float passedPlatformBottom;
	private float passedPlatformTimeout;

	protected override void Awake() {
		base.Awake();
		playerSpine = GetComponent<CCPlayerSpine>();
	}

	public override void CCStart() {
		base.CCStart();
		PlaySpawnParticleWithSound();
		ready = true;
		spawned = true;
	}

	public override void CCFixedUpdate() {
		base.CCFixedUpdate();
		// The one-way platform passed through comes back once the player is below it.
		if (passedPlatform != null && (BodyTop() < passedPlatformBottom || Time.time > passedPlatformTimeout)) {
			// Collision with the platform returns once the player's top drops below its bottom, or
			// after one second at most.
			Physics2D.IgnoreCollision(GetComponent<Collider2D>(), passedPlatform, false);
			passedPlatform = null;
		}
	}

	public void Move(float dir) {
		// Only the horizontal speed is replaced, so falling or jumping speed carries on.
		Vector2 velocity = rigidbody2D.velocity;
		velocity.x = dir * runSpeed;
		rigidbody2D.velocity = velocity;
		// A dir of 0 keeps the current facing.
		if ((dir > 0 && !facingRight) || (dir < 0 && facingRight)) {
			Flip();
		}
	}

	public void Jump() {
		// A jump needs near-zero vertical speed plus ground or a one-way platform within 0.1 below
		// the collider.
		if (rigidbody2D.velocity.y <= 0.01f && FeetRaycast(LayerMask.GetMask("Ground", "OneWayPlatform"))) {
			Vector2 velocity = rigidbody2D.velocity;
			velocity.y = jumpSpeed;
			rigidbody2D.velocity = velocity;
			statsManager.PlayerJump();
			Play3dAudio(jumpSFX);
		}
	}

	public void JumpRelease() {
		Vector2 velocity = rigidbody2D.velocity;
		if (velocity.y > 0) {
			// Cutting the upward speed on release allows short hops; for example, 14 becomes 7
			// with a factor of 0.5.
			velocity.y *= jumpReleaseFactor;
			rigidbody2D.velocity = velocity;
		}
	}

	/// <summary>
	/// One shot per press: a held trigger fires once the cool-down allows, then waits for release.
	/// </summary>
	public void Shoot() {
		if (!triggerHeld && weapon != null && weapon.Shoot(facingRight)) {
			triggerHeld = true;
			statsManager.PlayerShoot();
		}
	}

	public void ShootRelease() {
		triggerHeld = false;
	}

	public void PassThroughOneWayPlatform() {
		// Only one platform can be skipped at a time.
		if (passedPlatform != null) {
			return;
		}
		RaycastHit2D hit = FeetRaycast(LayerMask.GetMask("OneWayPlatform"));
		if (hit) {
			passedPlatform = hit.collider;
			passedPlatformBottom = passedPlatform.bounds.min.y;
			// The one-second limit restores the collision even if the player never drops below the
			// platform.
			passedPlatformTimeout = Time.time + 1f;
			Physics2D.IgnoreCollision(GetComponent<Collider2D>(), passedPlatform);
		}
	}

	private RaycastHit2D FeetRaycast(int mask) {
		Bounds body = GetComponent<Collider2D>().bounds;
		// Casts straight down from the collider centre to 0.1 past its bottom edge.
		return Physics2D.Raycast(body.center, -Vector2.up, body.extents.y + 0.1f, mask);
	}

	private float BodyTop() {
		return GetComponent<Collider2D>().bounds.max.y;
	}

	/// <summary>
	/// A bullet's hit pushes the player along the bullet's facing; the player's own bullets do nothing.
	/// </summary>
	public override void Hit(float damage, bool facingRight, GameObject offender) {
		if (offender != gameObject) {
			// Pushes the player 100 sideways along the bullet's facing and 100 upward.
			Hit(damage, new Vector2(facingRight ? 100 : -100, 100), transform.position, offender);
		}
	}

	public void Hit(float damage, Vector2 force) {
		Hit(damage, force, transform.position, null);
	}

	public void Hit(float damage, Vector2 force, Vector2 point, GameObject offender) {
		// Hits are ignored while the player is not ready, which covers being dead.
		if (!ready) {
			return;
		}
		health -= damage;
		statsManager.PlayerTakeDamage();
		CCGuiManager.GetInstance().FadeInAndOutHitOverlay();
		rigidbody2D.AddForce(force);
		if (health > 0) {
			Play3dAudio(hitSFX);
			return;
		}
		// Clearing ready first makes later hits do nothing until Reset.
		ready = false;
		deathTime = deathTimeTotal;
		Play3dAudio(deathSFX);
		gameManager.PlayerDies(this);
		CCPlayer killer = offender != null ? offender.GetComponent<CCPlayer>() : null;
		// Only a different player gets the kill; deaths with no offender or by the player's own
		// hand credit no one.
		if (killer != null && killer != this) {
			killer.kills++;
			statsManager.PlayerKillEnemy();
		}
		// The player is deactivated rather than destroyed, so Reset can bring it back.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The box's prefab holds the new weapon, which replaces the current one (null: nothing).
	/// </summary>
	public void CollectItemBox(GameObject weaponPrefab) {
		if (weaponPrefab == null || weaponPrefab.GetComponent<CCWeapon>() == null) {
			return;
		}
		// Copies the weapon from the prefab; the copy takes the old weapon's local pose, or the
		// player's origin when there was no weapon.
		CCWeapon newWeapon = Instantiate(weaponPrefab.GetComponent<CCWeapon>()) as CCWeapon;
		newWeapon.transform.parent = transform;
		if (weapon != null) {
			newWeapon.transform.localPosition = weapon.transform.localPosition;
			newWeapon.transform.localRotation = weapon.transform.localRotation;
			Destroy(weapon.gameObject);
		} else {
			newWeapon.transform.localPosition = Vector3.zero;
		}
		weapon = newWeapon;
	}

	public void PlaySpawnParticleWithSound() {
		if (spawnParticle != null) {
			poolManager.Spawn(spawnParticle, transform.position, Quaternion.identity);
		}
		Play3dAudio(spawnSFX);
	}

	/// <summary>
	/// Restores health and flags, reactivates the player and stops its motion; the position stays
	/// as it is.
	/// </summary>
	public void Reset() {
		health = 1;
		ready = true;
		spawned = true;
		gameObject.SetActive(true);
		rigidbody2D.velocity = Vector2.zero;
	}
}
