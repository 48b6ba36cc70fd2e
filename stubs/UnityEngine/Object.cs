// Stand-in for the Unity engine: Object with Unity's null semantics, Destroy, Find and Instantiate cloning (no engine is available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string m_name;
		internal bool destroyed;
		public virtual string name { get { return m_name; } set { m_name = value; } }

		public static bool operator ==(Object a, Object b) {
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		// Deferred to the frame end (at once when called by the host outside a frame).
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float delay) { if ((object)obj != null) Engine.QueueDestroy(obj, delay); }

		public static Object[] FindObjectsOfType(Type type) {
			List<object> found = new List<object>();
			foreach (GameObject go in Engine.Active()) {
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.comps) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Array a = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
			return (Object[])a;
		}

		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation) {
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (src == null) {
				// Anything other than a GameObject or component gets a shallow memberwise copy
				// here, so its arrays, lists and nested objects stay shared with the original.
				// Unity instead copies their serialized data.
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(src, null, map);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = place ? position : src.transform.position;
			root.transform.localRotation = place ? rotation : src.transform.rotation;
			foreach (KeyValuePair<Object, Object> p in map) {
				if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, p.Key.GetType(), typeof(Component), map, 0);
				if (p.Key is Behaviour) ((Behaviour)p.Value).m_enabled = ((Behaviour)p.Key).m_enabled;
			}
			Engine.Wake(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(src.name);
			go.tag = src.tag; go.layer = src.layer; go.active = src.active;
			map[src] = go; map[src.transform] = go.transform;
			Transform t = go.transform;
			t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
			if (parent != null) { t.parentT = parent; parent.children.Add(t); }
			foreach (Component c in src.comps) {
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = go; go.comps.Add(n); map[c] = n;
			}
			foreach (Transform child in src.transform.children) CloneTree(child.gameObject, t, map);
			return go;
		}

		// Copies what Unity serializes: public fields not [NonSerialized] and [SerializeField] private ones.
		static void CopyFields(object from, object to, Type type, Type stop, Dictionary<Object, Object> map, int depth) {
			for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || (f.IsPublic ? f.IsDefined(typeof(NonSerializedAttribute), false) : !f.IsDefined(typeof(SerializeField), true))) continue;
					if (!Serializable(f.FieldType)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
				}
		}

		static bool Serializable(Type t) {
			// Every value type passes this check, including structs without [Serializable], which
			// Unity's serializer leaves out; such fields are copied onto clones here.
			if (t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
		}

		static object CopyValue(object v, Type t, Dictionary<Object, Object> map, int depth) {
			if (v == null || t.IsValueType || v is string) return v;
			if (v is Object) { Object mapped; return map.TryGetValue((Object)v, out mapped) ? mapped : v; }
			if (v is Array) {
				Array a = (Array)v, c = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map, depth), i);
				return c;
			}
			if (v is IList) {
				IList l = (IList)Activator.CreateInstance(t);
				Type e = t.GetGenericArguments()[0];
				foreach (object o in (IList)v) l.Add(CopyValue(o, e, map, depth));
				return l;
			}
			if (depth > 7) return null;
			object copy = Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, copy, v.GetType(), typeof(object), map, depth + 1);
			return copy;
		}
	}
}
