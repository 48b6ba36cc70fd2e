using UnityEngine;

/// <summary>
/// Base of everything CCPoolManager can spawn. pooled marks instances made by a CCObjectPool.
/// </summary>
public class CCPoolObject : MonoBehaviour {
	[HideInInspector]
	public bool pooled;

	public virtual void OnSpawn() {
	}

	public virtual void OnDespawn() {
	}
}
