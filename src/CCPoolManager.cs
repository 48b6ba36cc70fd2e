/*
 * Hands out pooled particle systems, audio sources and pool objects, keeping one pool per prefab
 * or clip name in a separate dictionary for each kind. Every Spawn overload fills in defaults and
 * ends in the fullest overload of its kind, which builds the pool key and gets the pool, creating
 * it on first use. Start must run first, because the overloads without a parent use the default
 * parent it instantiates. CleanUpPools clears the children of every pool but keeps the pools
 * registered.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CCPoolManager : MonoBehaviour {
	public GameObject defaultParent;
	/// <summary>
	/// Stays null until Start runs, so the overloads that fall back to it throw before then.
	/// </summary>
	private GameObject defaultParentInstance;
	public CCObjectPool objectPoolPrefab;
	public CCParticlePool particlePoolPrefab;
	public CCAudioPool audioPoolPrefab;
	private Dictionary<string, CCObjectPool> objectPools = new Dictionary<string, CCObjectPool>();
	private Dictionary<string, CCParticlePool> particlePools = new Dictionary<string, CCParticlePool>();
	private Dictionary<string, CCAudioPool> audioPools = new Dictionary<string, CCAudioPool>();
	public string objectPoolNameSuffix = "-Pool";
	public string ParticlePoolNameSuffix = "-Pool";
	public string AudioPoolNameSuffix = "-Pool";
	/// <summary>
	/// Matched anywhere in a name, not only at the end.
	/// </summary>
	public string unityCloneSufix = "(Clone)";

	public void Start() {
		this.defaultParentInstance = (Instantiate(this.defaultParent) as GameObject);
		this.defaultParentInstance.transform.parent = this.gameObject.transform;
		this.defaultParentInstance.name = this.RemoveUnityCloneSufix(this.defaultParentInstance.name);
	}
	
	/// <summary>
	/// Spawned instances are named after their prefab plus this marker, so stripping it maps an
	/// instance back to its prefab's pool, e.g. "Enemy(Clone)" becomes "Enemy-Pool".
	/// </summary>
	private string NormalizeObjectPoolName(string name) {
		name = this.RemoveUnityCloneSufix(name);
		return name + this.objectPoolNameSuffix;
	}
	
	private string NormalizeParticlePoolName(string name) {
		name = this.RemoveUnityCloneSufix(name);
		return name + this.ParticlePoolNameSuffix;
	}
	
	private string NormalizeAudioPoolName(string name) {
		name = this.RemoveUnityCloneSufix(name);
		return name + this.AudioPoolNameSuffix;
	}
	
	private string RemoveUnityCloneSufix(string name) {
		// Replace removes every occurrence, so "Spark(Clone)(Clone)" becomes "Spark".
		return name.Replace(this.unityCloneSufix, string.Empty);
	}
	
	// ParticleSystem
	
	public ParticleSystem Spawn(ParticleSystem prefab) {
		return this.Spawn(prefab, this.defaultParentInstance.transform);
	}
	
	public ParticleSystem Spawn(ParticleSystem prefab, Transform parent) {
		return this.Spawn(prefab, Vector3.zero, Quaternion.identity, parent);
	}
	
	public ParticleSystem Spawn(ParticleSystem prefab, Vector3 position, Quaternion rotation) {
		return this.Spawn(prefab, position, rotation, this.defaultParentInstance.transform);
	}
	
	public ParticleSystem Spawn(ParticleSystem prefab, Vector3 position, Quaternion rotation, Transform parent) {
		// The key comes from the prefab's GameObject name, so two different prefabs with the same
		// name share one pool.
		string name = this.NormalizeParticlePoolName(prefab.gameObject.name);
		return this.GetParticlePool(name).Spawn(prefab, position, rotation, parent);
	}
	
	/// <summary>
	/// Checking the key first keeps CreateParticlePool's Dictionary.Add from ever meeting a
	/// duplicate key.
	/// </summary>
	private CCParticlePool GetParticlePool(string name) {
		if(this.particlePools.ContainsKey(name) == false) {
			this.CreateParticlePool(name);
		}
		return this.particlePools[name];
	}
	
	private void CreateParticlePool(string name) {
		CCParticlePool pool = Instantiate(this.particlePoolPrefab) as CCParticlePool;
		pool.gameObject.transform.parent = this.gameObject.transform;
		// The pool's GameObject takes the dictionary key as its name, which makes each pool easy
		// to find under the manager in the hierarchy.
		pool.gameObject.name = name;
		this.particlePools.Add(name, pool);
	}
	
	// AudioSource
	
	public AudioSource Spawn(AudioClip prefab, Vector3 position) {
		return this.Spawn(prefab, position, this.defaultParentInstance.transform);
	}
	
	public AudioSource Spawn(AudioClip prefab, Vector3 position, Action action) {
		return this.Spawn(prefab, position, this.defaultParentInstance.transform, action);
	}
	
	public AudioSource Spawn(AudioClip prefab, Vector3 position, Transform parent) {
		return this.Spawn(prefab, position, parent, null);
	}
	
	public AudioSource Spawn(AudioClip prefab, Vector3 position, Transform parent, Action action) {
		// Audio pools are keyed by the clip's own name, not by a GameObject.
		string name = this.NormalizeAudioPoolName(prefab.name);
		// A null action selects the pool overload that takes no callback, so both routes share the
		// same pool.
		if(action != null) {
			return this.GetAudioPool(name).Spawn(prefab, position, parent, action);
		}
		return this.GetAudioPool(name).Spawn(prefab, position, parent);
	}
	
	private CCAudioPool GetAudioPool(string name) {
		if(this.audioPools.ContainsKey(name) == false) {
			this.CreateAudioPool(name);
		}
		return this.audioPools[name];
	}
	
	private void CreateAudioPool(string name) {
		CCAudioPool pool = Instantiate(this.audioPoolPrefab) as CCAudioPool;
		pool.gameObject.transform.parent = this.gameObject.transform;
		pool.gameObject.name = name;
		this.audioPools.Add(name, pool);
	}

	// CCPoolObject
	
	public CCPoolObject Spawn(CCPoolObject prefab) {
		return this.Spawn(prefab, this.defaultParentInstance.transform);
	}
	
	public CCPoolObject Spawn(CCPoolObject prefab, Transform parent) {
		// Vector2.zero converts implicitly to a Vector3 with z set to 0.
		return this.Spawn(prefab, Vector2.zero, Quaternion.identity, parent);
	}
	
	public CCPoolObject Spawn(CCPoolObject prefab, Vector3 position, Quaternion rotation) {
		return this.Spawn(prefab, position, rotation, this.defaultParentInstance.transform);
	}
	
	public CCPoolObject Spawn(CCPoolObject prefab, Vector3 position, Quaternion rotation, Transform parent) {
		string name = this.NormalizeObjectPoolName(prefab.gameObject.name);
		// Casting to Vector2 drops the z component of position, so pooled objects are placed with
		// only x and y.
		return this.GetObjectPool(name).Spawn(prefab, (Vector2)position, rotation, parent);
	}
	
	public void Despawn(CCPoolObject prefab) {
		// Despawn is given an instance, and stripping its clone marker finds the prefab's pool. If
		// the instance's name was changed, a new empty pool is created under the new name.
		string name = this.NormalizeObjectPoolName(prefab.gameObject.name);
		this.GetObjectPool(name).Despawn(prefab);
	}
	
	private CCObjectPool GetObjectPool(string name) {
		if(this.objectPools.ContainsKey(name) == false) {
			this.CreateObjectPool(name);
		}
		return this.objectPools[name];
	}
	
	private void CreateObjectPool(string name) {
		CCObjectPool pool = Instantiate(this.objectPoolPrefab) as CCObjectPool;
		pool.gameObject.transform.parent = this.gameObject.transform;
		pool.gameObject.name = name;
		this.objectPools.Add(name, pool);
	}
	
	// Clean Up
	
	public void CleanUpPools() {
		// Object pools are cleared first, then particle pools, then audio pools.
		this.CleanUpObjectPools();
		this.CleanUpParticlePools();
		this.CleanUpAudioPools();
	}
	
	private void CleanUpObjectPools() {
		foreach(KeyValuePair<string, CCObjectPool> entry in this.objectPools) {
			// Only the pool's children are destroyed, and the pool stays in the dictionary, so
			// later spawns reuse the same pool.
			entry.Value.DestroyChildren();
		}
	}
	
	private void CleanUpAudioPools() {
		foreach(KeyValuePair<string, CCAudioPool> entry in this.audioPools) {
			entry.Value.DestroyChildren();
		}
	}
	
	private void CleanUpParticlePools() {
		foreach(KeyValuePair<string, CCParticlePool> entry in this.particlePools) {
			entry.Value.DestroyChildren();
		}
	}
}
