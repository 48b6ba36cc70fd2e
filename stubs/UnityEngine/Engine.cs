// Stand-in for the Unity engine: the host-facing frame loop, messages, invokes, coroutines and scenes (no engine is available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal class Invocation { public MonoBehaviour owner; public string method; public double due; public float rate; }
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static Dictionary<Type, Dictionary<string, MethodInfo[]>> methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		internal static bool inFrame;
		internal static double time;
		static double fixedAccumulator;
		static int pendingLevel = -1;

		public static bool quit;
		public static event Action FrameStart;

		public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

		public static GameObject Prefab(string name) { GameObject go = new GameObject(name); go.prefab = true; return go; }

		public static IEnumerable<GameObject> LiveObjects { get { return objects.Where(Live).ToList(); } }

		public static void Reset() {
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.comps) c.destroyed = true; }
			objects.Clear(); invokes.Clear(); coroutines.Clear(); destroys.Clear(); scenes.Clear();
			Resources.assets.Clear(); Physics2D.Reset(); PlayerPrefs.DeleteAll();
			time = 0; fixedAccumulator = 0; pendingLevel = -1; quit = false;
			Time.time = 0; Time.timeScale = 1; Time.frameCount = 0; Time.deltaTime = 1f / 60;
			Application.loadedLevel = -1; Application.loadedLevelName = null;
			Random.InitState(0);
		}

		/// Runs a host action as scripts run in a frame (a UI click): a scene load waits for its end.
		public static void RunInFrame(Action action) {
			inFrame = true;
			try { action(); } finally { inFrame = false; }
			if (pendingLevel >= 0) { int l = pendingLevel; pendingLevel = -1; LoadNow(l); }
		}
		public static void Step(int frames) { for (int i = 0; i < frames && !quit; i++) Step(); }
		public static void Step() {
			inFrame = true;
			Time.frameCount++;
			// Each Step is exactly 1/60 s scaled by timeScale, not the measured frame time Unity
			// uses; at timeScale 0.5, Time.time gains about 0.00833 per Step.
			float frame = 1f / 60;
			time += frame * Time.timeScale;
			Time.time = (float)time;
			Time.deltaTime = frame * Time.timeScale;
			if (FrameStart != null) FrameStart();
			foreach (GameObject go in objects.ToList()) if (Live(go) && go.activeInHierarchy) WakeOne(go);
			foreach (MonoBehaviour b in Behaviours()) EnsureStarted(b);
			// The accumulator adds unscaled time, so FixedUpdate runs five times per six Steps
			// (0.1 s over 0.02) even at timeScale 0, with deltaTime 0. Unity runs no fixed steps
			// while time is stopped.
			for (fixedAccumulator += frame; fixedAccumulator >= 0.02 - 1e-9; fixedAccumulator -= 0.02) {
				Time.deltaTime = 0.02f * Time.timeScale;
				Phase("FixedUpdate");
				Physics2D.Step(Time.deltaTime);
			}
			Time.deltaTime = frame * Time.timeScale;
			Phase("Update");
			RunInvokes();
			RunCoroutines();
			Phase("LateUpdate");
			foreach (KeyValuePair<Object, double> d in destroys.ToList())
				if (d.Value <= time + 1e-6) { destroys.Remove(d); DestroyNow(d.Key); }
			objects.RemoveAll(o => o.destroyed);
			inFrame = false;
			if (pendingLevel >= 0) { int l = pendingLevel; pendingLevel = -1; LoadNow(l); }
		}

		internal static bool Live(GameObject go) {
			if (go.destroyed) return false;
			for (Transform t = go.transform; t != null; t = t.parentT) if (t.gameObject.prefab) return false;
			return true;
		}
		internal static List<GameObject> Active() { return objects.Where(o => Live(o) && o.activeInHierarchy).ToList(); }
		static List<MonoBehaviour> Behaviours() { return Active().SelectMany(o => o.comps.OfType<MonoBehaviour>()).ToList(); }
		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.m_enabled && b.gameObject.activeInHierarchy && Live(b.gameObject); }

		static void Phase(string message) {
			foreach (MonoBehaviour b in Behaviours()) {
				if (!Runs(b)) continue;
				EnsureStarted(b);
				if (Runs(b)) Call(b, message, null, false);
			}
		}
		static void EnsureStarted(MonoBehaviour b) {
			if (b.started || !Runs(b)) return;
			b.started = true;
			Call(b, "Start", null, false);
		}

		// Awake and OnEnable for a hierarchy that became live and active (inside a frame; the host's wait for the next Step).
		internal static void Wake(GameObject root) {
			if (!inFrame || !Live(root) || !root.activeInHierarchy) return;
			WakeTree(root);
		}
		static void WakeTree(GameObject go) {
			if (!go.active) return;
			WakeOne(go);
			foreach (Transform c in go.transform.children.ToList()) WakeTree(c.gameObject);
		}
		static void WakeOne(GameObject go) {
			foreach (MonoBehaviour b in go.comps.OfType<MonoBehaviour>().ToList()) {
				if (b.destroyed || !go.activeInHierarchy) continue;
				if (!b.awoken) { b.awoken = true; Call(b, "Awake", null, false); }
				if (b.m_enabled && !b.onEnabled && !b.destroyed && go.activeInHierarchy) { b.onEnabled = true; Call(b, "OnEnable", null, false); }
			}
		}
		internal static void Disable(GameObject go) {
			foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>())
				if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable", null, false); }
		}
		internal static void EnabledChanged(MonoBehaviour b) {
			if (b.m_enabled) Wake(b.gameObject);
			else if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable", null, false); }
		}

		internal static void QueueDestroy(Object obj, float delay) {
			// Outside a frame, a zero delay destroys at once; inside one, the object stays until
			// the end of Step, as Unity defers Destroy to the frame's end.
			if (!inFrame && delay <= 0) DestroyNow(obj);
			else destroys.Add(new KeyValuePair<Object, double>(obj, time + delay));
		}
		internal static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>()) Unload(b);
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				MarkDestroyed(go);
			} else if (obj is Transform) {
				Debug.LogError("Destroying a Transform is not allowed");
			} else if (obj is Component) {
				Component c = (Component)obj;
				if (c is MonoBehaviour) Unload((MonoBehaviour)c);
				c.gameObject.comps.Remove(c);
				c.destroyed = true;
			} else obj.destroyed = true;
		}
		static void Unload(MonoBehaviour b) {
			if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable", null, false); }
			if (b.awoken) Call(b, "OnDestroy", null, false);
		}
		static void MarkDestroyed(GameObject go) {
			go.destroyed = true;
			foreach (Component c in go.comps) c.destroyed = true;
			foreach (Transform t in go.transform.children) MarkDestroyed(t.gameObject);
		}

		internal static void LoadLevel(int index) {
			if (index < 0 || index >= scenes.Count) { Debug.LogError("Level " + index + " couldn't be loaded: it is not registered"); return; }
			if (inFrame) pendingLevel = index; else LoadNow(index);
		}
		internal static void LoadLevel(string name) { LoadLevel(scenes.FindIndex(s => s.Key == name)); }
		static void LoadNow(int index) {
			foreach (GameObject go in objects.ToList()) if (go.transform.parentT == null && Live(go)) DestroyNow(go);
			objects.RemoveAll(o => o.destroyed);
			Physics2D.contacts.Clear();
			Application.loadedLevel = index;
			Application.loadedLevelName = scenes[index].Key;
			scenes[index].Value();
		}

		// Message dispatch: the most derived type that declares the method wins (hidden members are fine).
		internal static void Send(GameObject go, string name, object arg, bool hasArg) {
			foreach (MonoBehaviour b in go.comps.OfType<MonoBehaviour>().ToList())
				if (!b.destroyed && b.m_enabled) Call(b, name, arg, hasArg);
		}
		internal static bool Call(MonoBehaviour b, string name, object arg, bool hasArg) {
			MethodInfo[] m = Lookup(b.GetType(), name);
			MethodInfo mi = hasArg && m[1] != null ? m[1] : m[0];
			if (mi == null) return false;
			try {
				mi.Invoke(b, mi.GetParameters().Length == 1 ? new[] { arg } : null);
			} catch (TargetInvocationException e) {
				Report(e.InnerException ?? e);
			} catch (ArgumentException e) {
				Report(e);
			}
			return true;
		}
		static MethodInfo[] Lookup(Type type, string name) {
			Dictionary<string, MethodInfo[]> byName;
			if (!methods.TryGetValue(type, out byName)) methods[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found)) return found;
			found = new MethodInfo[2];
			for (Type t = type; t != null && found[0] == null && found[1] == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length < 2 && !mi.IsGenericMethodDefinition && found[mi.GetParameters().Length] == null)
						found[mi.GetParameters().Length] = mi;
			return byName[name] = found;
		}
		internal static void Report(Exception e) {
			string[] stack = (e.StackTrace ?? "").Split('\n');
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", stack.Where(l => !l.Contains("System.Reflection")).Take(3)).TrimEnd());
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate) {
			invokes.Add(new Invocation { owner = owner, method = method, due = time + delay, rate = rate });
		}
		static void RunInvokes() {
			foreach (Invocation i in invokes.ToList()) {
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (i.due > time + 1e-6 || !invokes.Contains(i) || !i.owner.gameObject.activeInHierarchy) continue;
				if (i.rate > 0) i.due += i.rate; else invokes.Remove(i);
				if (!Call(i.owner, i.method, null, false)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}
		static void RunCoroutines() {
			foreach (Coroutine c in coroutines.ToList()) {
				if (c.owner.destroyed) { coroutines.Remove(c); continue; }
				// A coroutine whose object is inactive is skipped and resumes once the object is
				// active again; Unity instead stops coroutines when their GameObject is
				// deactivated.
				if (!coroutines.Contains(c) || !c.owner.gameObject.activeInHierarchy) continue;
				if (c.resumeFrame > Time.frameCount || c.resumeTime > time + 1e-6 || (c.waitFor != null && !c.waitFor.done)) continue;
				Advance(c);
			}
		}
		// Runs the coroutine to its next yield and records what it waits for.
		static void Advance(Coroutine c) {
			c.waitFor = null; c.resumeTime = 0; c.resumeFrame = 0;
			while (c.stack.Count > 0) {
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); } catch (Exception e) { Report(e); more = false; c.stack.Clear(); break; }
				if (!more) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				if (y is WaitForSeconds) c.resumeTime = time + ((WaitForSeconds)y).seconds;
				else if (y is Coroutine) c.waitFor = (Coroutine)y;
				else c.resumeFrame = Time.frameCount + 1;
				return;
			}
			c.done = true;
			coroutines.Remove(c);
		}
	}

	public static class Time {
		public static float time, deltaTime = 1f / 60, timeScale = 1;
		public static int frameCount;
	}

	public static class Application {
		public static int loadedLevel = -1;
		public static string loadedLevelName;
		public static int targetFrameRate = -1;
		/// <summary>
		/// Fixed at false here, while Unity reports true on mobile platforms.
		/// </summary>
		public static bool isMobilePlatform { get { return false; } }
		public static string streamingAssetsPath { get { return System.IO.Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		public static void LoadLevel(int index) { Engine.LoadLevel(index); }
		/// <summary>
		/// Only writes the URL to standard output; Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }
		/// <summary>
		/// Only sets quit, which makes Step(int) stop before its next frame; Unity closes the
		/// running player.
		/// </summary>
		public static void Quit() { Engine.quit = true; }
	}

	public static class Screen {
		public static bool fullScreen = true;
		public static int width = 1280, height = 720;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public static class Resources {
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static void Register(string name, Object asset) { assets[name] = asset; }
		/// <summary>
		/// Finds only assets passed to Register, by exact path, instead of loading from Resources
		/// folders as Unity does; an unknown or null path gives null.
		/// </summary>
		public static Object Load(string path) { Object o; return path != null && assets.TryGetValue(path, out o) ? o : null; }
		public static T Load<T>(string path) where T : Object {
			Object o = Load(path);
			if (o is GameObject && typeof(Component).IsAssignableFrom(typeof(T))) return ((GameObject)o).GetComponent<T>();
			return o as T;
		}
	}

	public static class Debug {
		public static bool Quiet;
		public static void Log(object message) { if (!Quiet) Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { if (!Quiet) Console.Out.WriteLine("W: " + message); }
		public static void LogError(object message) { Console.Out.WriteLine("E: " + message); }
	}
}
