using UnityEngine;

/// <summary>
/// Mirrors the Animator's current state onto the Spine skeleton animation and turns Spine attack
/// events into shots.
/// </summary>
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(CCEnemy))]
public class CCEnemySpine : MonoBehaviour {
	
	public SkeletonAnimation skeletonAnimation;
	
	private Animator animator;
	
	private string currentAnimation;
	
	private Color originalColor;
	
	public bool loopAttack = true;
	
	public void FlashToColor(Color color) {
		skeletonAnimation.skeleton.r = color.r;
		skeletonAnimation.skeleton.g = color.g;
		skeletonAnimation.skeleton.b = color.b;
		skeletonAnimation.skeleton.a = color.a;
	}
	
	public void ResetColor() {
		FlashToColor(originalColor);
	}
	
	public void Start() {
		animator = GetComponent<Animator>();
		// The attack is ended only when the completed state's text equals "Attack".
		skeletonAnimation.state.Complete += delegate(Spine.AnimationState state, int trackIndex, int loopCount) {
			if (state.ToString().Equals("Attack")) {
				GetComponent<CCEnemy>().EndAttacking();
			}
		};
		skeletonAnimation.state.Event += delegate(Spine.AnimationState state, int trackIndex, Spine.Event e){
			if (e.ToString().Equals("Attack")) {
				if (GetComponent<CCEnemyBehaviorAttack>()) {
					GetComponent<CCEnemyBehaviorAttack>().Attack();
				}
			}
		};
		// Read once at start; ResetColor always returns to this tint.
		originalColor = new Color(skeletonAnimation.skeleton.r, skeletonAnimation.skeleton.g, skeletonAnimation.skeleton.b, skeletonAnimation.skeleton.a);
	}
	
	public void Update() {
		// The branch order sets priority: Walk, then Attack, Run and Idle.
		if (EnteredState("Walk")) {
			skeletonAnimation.loop = true;
			skeletonAnimation.AnimationName = "Walk";
		} else if (EnteredState("Attack")) {
			// EnteredState is true only on entry, so StartAttacking runs once per entry into Attack,
			// not every frame.
			GetComponent<CCEnemy>().StartAttacking();
			skeletonAnimation.loop = loopAttack;
			skeletonAnimation.AnimationName = "Attack";
		} else if (EnteredState("Run")) {
			skeletonAnimation.loop = true;
			skeletonAnimation.AnimationName = "Run";
		} else if (EnteredState("Idle")) {
			skeletonAnimation.loop = true;
			skeletonAnimation.AnimationName = "Idle";
		}
	}
	
	/// <summary>
	/// True only on the first frame that base layer 0 is in state stateName. It stays false while the
	/// state persists, and again when currentAnimation already holds stateName.
	/// </summary>
	public bool EnteredState(string stateName) {
		if (currentAnimation != stateName) {
			if (animator.GetCurrentAnimatorStateInfo(0).IsName(stateName)) {
				currentAnimation = stateName;
				return true;
			}
		}
		return false;
	}
}
