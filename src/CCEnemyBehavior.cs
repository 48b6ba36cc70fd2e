/*
 * Base for enemy behaviours. It finds the sibling CCEnemy on first use, passes that enemy's
 * properties to Reflect on start, and casts or draws rays that are scaled by this object's scale
 * and rotated by RaycastStartTransform.
 */
using UnityEngine;

public class CCEnemyBehavior : CCReflection {

	public Transform RaycastStartTransform;
	
	private CCEnemy _enemy;
	public CCEnemy enemy {
		get {
			if (_enemy == null) {
				_enemy = GetComponent<CCEnemy>();
			}
			return _enemy;
		}
		set {
			_enemy = value;
		}
	}

	public override void CCStart() {
		base.CCStart();
		Reflect (enemy.properties);
	}

	public override bool IgnoreMapPropertyWarnings(string field) {
		return true;
	}
	
	public void DrawRaycasts(Vector2[] raycasts) {
		foreach (Vector2 raycast in raycasts) {
			Vector2 transformedRay = transformRay(raycast);
			Gizmos.DrawRay(RaycastStartTransform.position, transformedRay);
		}
	}

	/// <summary>
	/// Returns at the first ray that hits mask and is false for an empty array. Cast distance is
	/// the ray's unscaled magnitude, so scale changes only the direction.
	/// </summary>
	public bool CheckRaycasts(Vector2[] raycasts, LayerMask mask) {
		foreach (Vector2 raycast in raycasts) {

			float raycastLength = raycast.magnitude;
			Vector2 transformedRay = transformRay(raycast);
			bool hit = Physics2D.Raycast(RaycastStartTransform.position, transformedRay, raycastLength, mask);
			if (hit) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Absolute scale keeps a mirrored sprite from reversing the ray; e.g. (2, 1) under scale
	/// (-1.5, 1) becomes (3, 1) before rotation.
	/// </summary>
	private Vector2 transformRay(Vector2 raycast) {
		float raycastXValue = raycast.x;
		float raycastYValue = raycast.y;
		
		raycastXValue *= Mathf.Abs (transform.localScale.x);
		raycastYValue *= Mathf.Abs (transform.localScale.y);
		

		return RaycastStartTransform.rotation * new Vector2(raycastXValue, raycastYValue);
	}
}
