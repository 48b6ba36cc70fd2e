/*
 * Four times a second, casts the spotted rays and the attack-range rays against whatIsPlayer and
 * writes both results onto the enemy; the gizmos draw these rays green and red.
 */
using UnityEngine;

public class CCEnemyBehaviorViewshed : CCEnemyBehavior {

	public Vector2[] playerSpottedRaycasts;
	public Vector2[] playerInAttackRangeRaycasts;
	
	public LayerMask whatIsPlayer;
	
	void OnDrawGizmos () {

		Gizmos.color = Color.green;
		DrawRaycasts(playerSpottedRaycasts);

		Gizmos.color = Color.red;
		DrawRaycasts(playerInAttackRangeRaycasts);

	}

	public override void CCStart() {
		base.CCStart();
		InvokeRepeating("CheckRaycastLoop", 0f, .25f);
	}

	public void CheckRaycastLoop () {
		enemy.playerSpotted = CheckRaycasts(playerSpottedRaycasts, whatIsPlayer);
		enemy.playerInAttackRange = canAttackPlayer();
	}

	/// <summary>
	/// A ray hit alone is not enough: the player counts as in attack range only when an attack
	/// behaviour exists and its weapon can shoot.
	/// </summary>
	private bool canAttackPlayer() {
		CCEnemyBehaviorAttack attack = GetComponent<CCEnemyBehaviorAttack>();
		bool hit = CheckRaycasts(playerInAttackRangeRaycasts, whatIsPlayer);
		if (attack != null) {
			return hit && attack.CanAttack();
		} 
		return false;
	}
}
