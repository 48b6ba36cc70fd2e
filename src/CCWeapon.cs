using UnityEngine;

/// <summary>
/// Fires pooled bullets from its muzzle, at most one per coolDown seconds.
/// </summary>
public class CCWeapon : MonoBehaviour {
	public CCBullet bullet;
	public Transform muzzle;
	public Vector2 speed = new Vector2(15, 0);
	public float range = 10;
	public float coolDown = 0.3f;
	public AudioClip shootSFX;

	private float lastShotTime = -1000f;

	public bool CanShoot() {
		return Time.time - lastShotTime >= coolDown;
	}

	/// <summary>
	/// The bullet takes the weapon owner's object as shooter; velocity and scale are mirrored when
	/// facing left.
	/// </summary>
	public bool Shoot(bool facingRight) {
		if (!CanShoot()) {
			return false;
		}
		lastShotTime = Time.time;
		CCGameManager gameManager = CCGameManager.GetInstance();
		Vector3 spawnPosition = muzzle != null ? muzzle.position : transform.position;
		CCBullet shot = gameManager.poolManager.Spawn(bullet, spawnPosition, Quaternion.identity) as CCBullet;
		CCObject owner = gameObject.GetComponentInParent<CCObject>();
		shot.shooter = owner != null ? owner.gameObject : gameObject;
		shot.facingRight = facingRight;
		shot.range = range;
		Vector2 velocity = speed;
		Vector3 scale = shot.transform.localScale;
		scale.x = Mathf.Abs(scale.x);
		if (!facingRight) {
			velocity.x *= -1;
			scale.x *= -1;
		}
		shot.transform.localScale = scale;
		shot.rigidbody2D.velocity = velocity;
		if (gameManager.soundEnabled && shootSFX != null) {
			gameManager.poolManager.Spawn(shootSFX, spawnPosition);
		}
		return true;
	}
}
