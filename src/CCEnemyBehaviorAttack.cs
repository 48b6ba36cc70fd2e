/*
 * Copies attackSpeed and attackRange onto the attached weapon when they are positive, then fires
 * in the enemy's facing direction; without a weapon it only logs. CanAttack asks whether the
 * weapon can shoot.
 */
using UnityEngine;

public class CCEnemyBehaviorAttack : CCEnemyBehavior {
	
	[CCMapProperty(true)]
	public float attackRange;

	[CCMapProperty(true)]
	public float attackSpeed;
	
	public CCWeapon weapon;

	public bool CanAttack() {
		return weapon != null && weapon.CanShoot();
	}

	public void Attack() {
		if (weapon != null && attackSpeed > 0) {
			weapon.speed = new Vector2(attackSpeed, 0);
		}
		if (weapon != null && attackRange > 0) {
			weapon.range = attackRange;
		}
		if (weapon != null ) {
			weapon.Shoot(enemy.facingRight);
		} else {
			Debug.Log("!NO WEAPON ATTACHED:" + this.gameObject.name);
		}
	}
}
