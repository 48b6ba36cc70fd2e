using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// What the three pools share: returned instances wait inactive under the pool and are reused first.
/// </summary>
public class CCPool<T> : MonoBehaviour where T : Component {
	private List<T> free = new List<T>();

	protected T Take(Func<T> create, Transform parent, Vector3 position, Quaternion rotation) {
		free.RemoveAll(o => o == null);
		T item;
		if (free.Count > 0) {
			item = free[free.Count - 1];
			free.RemoveAt(free.Count - 1);
		} else {
			item = create();
		}
		item.transform.parent = parent;
		item.transform.position = position;
		item.transform.rotation = rotation;
		item.gameObject.SetActive(true);
		return item;
	}

	protected void Return(T item) {
		item.gameObject.SetActive(false);
		item.transform.parent = transform;
		free.Add(item);
	}

	public void DestroyChildren() {
		foreach (Transform child in transform) {
			Destroy(child.gameObject);
		}
		free.Clear();
	}
}
