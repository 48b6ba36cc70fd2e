using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Instances of one prefab: despawned ones wait inactive under the pool and are reused first.
/// </summary>
public class CCObjectPool : MonoBehaviour {
	private List<CCPoolObject> freeObjects = new List<CCPoolObject>();

	public CCPoolObject Spawn(CCPoolObject prefab, Vector2 position, Quaternion rotation, Transform parent) {
		freeObjects.RemoveAll(o => o == null);
		CCPoolObject obj;
		if (freeObjects.Count > 0) {
			obj = freeObjects[freeObjects.Count - 1];
			freeObjects.RemoveAt(freeObjects.Count - 1);
		} else {
			obj = Instantiate(prefab, position, rotation) as CCPoolObject;
			obj.gameObject.name = prefab.gameObject.name;
			foreach (CCPoolObject part in obj.GetComponents<CCPoolObject>()) {
				part.pooled = true;
			}
		}
		obj.transform.parent = parent;
		obj.transform.position = position;
		obj.transform.rotation = rotation;
		obj.gameObject.SetActive(true);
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
		obj.gameObject.SetActive(false);
		obj.transform.parent = transform;
		freeObjects.Add(obj);
	}

	public void DestroyChildren() {
		foreach (Transform child in transform) {
			Destroy(child.gameObject);
		}
		freeObjects.Clear();
	}
}
