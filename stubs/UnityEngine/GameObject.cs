// Stand-in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour and Transform (no engine is available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal List<Component> comps = new List<Component>();
		internal bool active = true, prefab;
		public Transform transform;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			comps.Add(transform);
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) {
			if (active == value) return;
			if (!value) Engine.Disable(this);
			active = value;
			if (value) Engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in new[] { r.m_Type0, r.m_Type1 })
					if (need != null && GetComponent(need) == null) AddComponent(need);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			comps.Add(c);
			Engine.Wake(this);
			return c;
		}

		public Component GetComponent(Type type) { foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c; return null; }
		public T GetComponent<T>() { foreach (Component c in comps) if (c is T) return (T)(object)c; return default(T); }
		public T[] GetComponents<T>() { List<T> l = new List<T>(); foreach (Component c in comps) if (c is T) l.Add((T)(object)c); return l.ToArray(); }
		public T GetComponentInChildren<T>() {
			T c = GetComponent<T>();
			if (c != null) return c;
			// Components on inactive children are found here too, unlike Unity, whose
			// GetComponentInChildren by default skips components on inactive objects.
			foreach (Transform child in transform.children) { c = child.gameObject.GetComponentInChildren<T>(); if (c != null) return c; }
			return default(T);
		}
		public T[] GetComponentsInChildren<T>() {
			List<T> l = new List<T>(GetComponents<T>());
			// Components on inactive children are collected here too, unlike Unity, whose
			// GetComponentsInChildren by default leaves them out.
			foreach (Transform child in transform.children) l.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return l.ToArray();
		}
		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parentT) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}

		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public void SendMessage(string methodName) { Engine.Send(this, methodName, null, false); }
		public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, true); }

		/// <summary>
		/// A name containing a slash is compared whole against object names here, unlike Unity,
		/// which then walks the hierarchy as a path.
		/// </summary>
		public static GameObject Find(string name) { foreach (GameObject go in Engine.Active()) if (go.name == name) return go; return null; }
		public static GameObject FindGameObjectWithTag(string tag) { GameObject[] a = FindGameObjectsWithTag(tag); return a.Length > 0 ? a[0] : null; }
		/// <summary>
		/// A tag that was never defined gives an empty array here (and null from
		/// FindGameObjectWithTag), unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject go in Engine.Active()) if (go.tag == tag) l.Add(go);
			return l.ToArray();
		}
	}

	public class Component : Object {
		GameObject m_go;
		public GameObject gameObject { get { return m_go; } internal set { m_go = value; } }
		public Transform transform { get { return m_go.transform; } }
		public override string name { get { return m_go.name; } set { m_go.name = value; } }
		public string tag { get { return m_go.tag; } set { m_go.tag = value; } }
		public Component GetComponent(Type type) { return m_go.GetComponent(type); }
		public T GetComponent<T>() { return m_go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_go.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return m_go.GetComponentInParent<T>(); }
		public Rigidbody2D rigidbody2D { get { return m_go.rigidbody2D; } }
		public Renderer renderer { get { return m_go.renderer; } }
		public AudioSource audio { get { return m_go.audio; } }
		public void SendMessage(string methodName) { m_go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_go.SendMessage(methodName, value); }
	}

	public class Behaviour : Component {
		internal bool m_enabled = true;
		public bool enabled {
			get { return m_enabled; }
			set {
				if (m_enabled == value) return;
				m_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null) Engine.EnabledChanged(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started, onEnabled;
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == (object)this); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName); }
		public bool IsInvoking(string methodName) { return Engine.invokes.Exists(i => i.owner == (object)this && i.method == methodName); }
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public class Transform : Component, IEnumerable {
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 position {
			get { return parentT == null ? localPosition : parentT.position + parentT.rotation * Vector3.Scale(parentT.lossyScale, localPosition); }
			set {
				if (parentT == null) { localPosition = value; return; }
				Vector3 v = Quaternion.Inverse(parentT.rotation) * (value - parentT.position), s = parentT.lossyScale;
				localPosition = new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
			}
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
		public Quaternion rotation {
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays) {
			Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) {
				position = pos; rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (p != null) Engine.Wake(gameObject);
		}
		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform Find(string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) { t = t.children.Find(c => c.name == part); if (t == null) return null; }
			return t;
		}
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
	}
}
