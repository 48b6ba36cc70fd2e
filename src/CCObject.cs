using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of every map object: map properties and targets, the managers, physics message dispatch
/// and destruction back to its pool or for good.
/// </summary>
public class CCObject : CCReflection {
	[HideInInspector]
	public Dictionary<string, string> properties = new Dictionary<string, string>();
	[HideInInspector]
	public Dictionary<string, CCObject> targetObjects = new Dictionary<string, CCObject>();
	[HideInInspector]
	public CCObject moveTargetObject;
	[CCMapProperty(true)]
	public bool facingRight = true;
	[HideInInspector]
	public bool ready;
	public bool destroyOnLeaveCamera;

	protected CCGameManager gameManager;
	protected CCStatsManager statsManager;
	protected CCPoolManager poolManager;
	protected Animator animator;

	private bool destroyed;

	public Vector2 position {
		get { return transform.position; }
	}

	protected virtual void Awake() {
		gameManager = CCGameManager.GetInstance();
		statsManager = gameManager.GetStatsManager();
		poolManager = gameManager.poolManager;
		animator = GetComponent<Animator>();
	}

	// Runs again each time a pooled instance is spawned, so it can be destroyed once more.
	void OnEnable() {
		destroyed = false;
	}

	public virtual void SetupCompleted() {
		ready = true;
	}

	public virtual void Hit(float damage, bool facingRight, GameObject offender) {
	}

	public void CCDestroy() {
		if (destroyed) {
			return;
		}
		destroyed = true;
		CancelInvoke("DelayedCCDestroy");
		OnCCDestroy();
		if (pooled) {
			poolManager.Despawn(this);
		} else {
			Destroy(gameObject);
		}
	}

	public void CCDestroy(float delay) {
		Invoke("DelayedCCDestroy", delay);
	}

	void DelayedCCDestroy() {
		CCDestroy();
	}

	public virtual void OnCCDestroy() {
	}

	public virtual void Trigger() {
		TriggerImpl();
	}

	public virtual void TriggerImpl() {
	}

	public void Flip() {
		facingRight = !facingRight;
		DoFlip();
	}

	/// <summary>
	/// Turns the object half around its y axis, so children and the enemies' rays face the other way.
	/// </summary>
	public virtual void DoFlip() {
		transform.rotation = transform.rotation * Quaternion.Euler(0, 180, 0);
	}

	public void Play3dAudio(AudioClip clip) {
		if (gameManager.soundEnabled && clip != null) {
			poolManager.Spawn(clip, transform.position);
		}
	}

	public void OnTriggerEnter2D(Collider2D other) {
		if (destroyed) {
			return;
		}
		if (other.gameObject.layer == LayerMask.NameToLayer("Ground")) {
			OnTriggerEnterGround(other);
		}
		CCPlayer player = other.gameObject.GetComponent<CCPlayer>();
		if (player != null) {
			OnTriggerEnterPlayer(player);
		}
		CCObject obj = other.gameObject.GetComponent<CCObject>();
		if (obj != null) {
			OnTriggerEnterCCObject(obj, other);
		}
	}

	public void OnCollisionEnter2D(Collision2D coll) {
		if (destroyed) {
			return;
		}
		if (coll.gameObject.layer == LayerMask.NameToLayer("Ground")) {
			OnCollisionEnterGround(coll);
		}
		CCPlayer player = coll.gameObject.GetComponent<CCPlayer>();
		if (player != null) {
			OnCollisionEnterPlayer(player, coll);
		}
		CCObject obj = coll.gameObject.GetComponent<CCObject>();
		if (obj != null) {
			OnCollisionEnterCCObject(obj, coll);
		}
	}

	// Nothing to undo on leaving a contact here; CCMovablePlatform hides it and calls it first.
	public void OnCollisionExit2D(Collision2D coll) {
	}

	public virtual void OnTriggerEnterGround(Collider2D other) {
	}

	public virtual void OnTriggerEnterPlayer(CCPlayer player) {
	}

	public virtual void OnTriggerEnterCCObject(CCObject obj, Collider2D other) {
	}

	public virtual void OnCollisionEnterGround(Collision2D coll) {
	}

	public virtual void OnCollisionEnterPlayer(CCPlayer player, Collision2D coll) {
	}

	public virtual void OnCollisionEnterCCObject(CCObject obj, Collision2D coll) {
	}

	public void OnBecameInvisible() {
		if (destroyOnLeaveCamera) {
			CCDestroy();
		}
	}
}
