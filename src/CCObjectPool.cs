using UnityEngine;

/// <summary>
/// Instances of one prefab: despawned ones wait inactive under the pool and are reused first.
/// </summary>
public class CCObjectPool : CCPool<CCPoolObject> {

	public CCPoolObject Spawn(CCPoolObject prefab, Vector2 position, Quaternion rotation, Transform parent) {
		CCPoolObject obj = Take(() => {
			CCPoolObject made = Instantiate(prefab, position, rotation) as CCPoolObject;
			made.gameObject.name = prefab.gameObject.name;
			foreach (CCPoolObject part in made.GetComponents<CCPoolObject>()) {
				part.pooled = true;
			}
			return made;
		}, parent, position, rotation);
		// Every pooled part of the object (a spear is also a bullet) starts its shot afresh.
		foreach (CCPoolObject part in obj.GetComponents<CCPoolObject>()) {
			part.OnSpawn();
		}
		return obj;
	}

	public void Despawn(CCPoolObject obj) {
		foreach (CCPoolObject part in obj.GetComponents<CCPoolObject>()) {
			part.OnDespawn();
		}
		Return(obj);
	}
}
