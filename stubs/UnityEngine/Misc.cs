// Stand-in for the Unity engine: rendering, audio, animator, WWW, PlayerPrefs and attribute data holders (no engine is available here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		internal Type m_Type0, m_Type1;
		public RequireComponent(Type type) { m_Type0 = type; }
		public RequireComponent(Type type, Type type2) { m_Type0 = type; m_Type1 = type2; }
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
		internal double resumeTime;
		internal int resumeFrame;
		internal Coroutine waitFor;
		internal bool done;
	}

	// Reads file:// addresses from disk; a coroutine yielding it resumes next frame.
	public class WWW {
		public string url, error;
		public byte[] bytes;
		/// <summary>
		/// Always true, unlike Unity, where isDone stays false while the download is still running.
		/// </summary>
		public bool isDone { get { return true; } }
		public WWW(string url) {
			this.url = url;
			// Other addresses are never fetched: error is set and bytes left empty, unlike Unity,
			// which downloads http addresses.
			if (!url.StartsWith("file://")) { error = "no network here: " + url; bytes = new byte[0]; return; }
			try { bytes = File.ReadAllBytes(Uri.UnescapeDataString(url.Substring(7))); } catch (Exception e) { error = e.Message; bytes = new byte[0]; }
		}
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture {
			get {
				// Only width and height are read, as big-endian ints taken from the bytes, 0 when
				// there are too few; unlike Unity, no pixels are decoded.
				Func<int, int> be = i => bytes.Length >= i + 4 ? bytes[i] << 24 | bytes[i + 1] << 16 | bytes[i + 2] << 8 | bytes[i + 3] : 0;
				return new Texture2D(be(16), be(20));
			}
		}
	}

	public static class PlayerPrefs {
		static Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static string FilePath;
		public static int GetInt(string key, int defaultValue = 0) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { object v; return prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void DeleteAll() { prefs.Clear(); }
		// One key a line: type letter, tab, key, tab, value (strings escaped).
		public static void Save() {
			if (FilePath == null) return;
			File.WriteAllLines(FilePath, prefs.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + p.Key + "\t" +
				(p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : p.Value is string ? Escape((string)p.Value) : p.Value.ToString())));
		}
		public static void Load() {
			if (FilePath == null || !File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath)) {
				string[] a = line.Split(new[] { '\t' }, 3);
				if (a.Length < 3) continue;
				if (a[0] == "i") prefs[a[1]] = int.Parse(a[2], CultureInfo.InvariantCulture);
				else if (a[0] == "f") prefs[a[1]] = float.Parse(a[2], CultureInfo.InvariantCulture);
				else prefs[a[1]] = a[2].Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\t", "\\t"); }
	}

	public class Renderer : Behaviour {
		public Material material;
	}
	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}
	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { public float time = 5, startWidth = 1, endWidth = 1; }

	public class TextMesh : Component { public string text = ""; public Color color = Color.white; }

	public class Sprite : Object {
		public Sprite() { }
		public Sprite(string name) { this.name = name; }
	}
	public class Texture : Object { public int width, height; public FilterMode filterMode = FilterMode.Bilinear; public int anisoLevel = 1; }
	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// Does nothing, unlike Unity, which compresses the texture data.
		/// </summary>
		public void Compress(bool highQuality) { }
	}
	public enum FilterMode { Point, Bilinear, Trilinear }
	public class Material : Object {
		public Texture mainTexture;
		public Color color = Color.white;
		public Material() { }
		public Material(string name) { this.name = name; }
		public Material(Material source) { name = source.name; mainTexture = source.mainTexture; color = source.color; }
	}

	public class AudioClip : Object {
		public float length;
		public AudioClip() { }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}
	// Plays nothing aloud: a clip is "playing" for its length in scaled time (or until Stop when looping).
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool mute, loop;
		bool playing;
		double end;
		public bool isPlaying { get { return playing && (loop || Engine.time < end); } }
		public void Play() { playing = true; end = Engine.time + (clip != null ? clip.length : 0); }
		public void Stop() { playing = false; }
	}

	public class ParticleSystem : Component {
		public float duration = 1;
		public bool loop;
		bool playing;
		double end;
		public bool isPlaying { get { return playing && (loop || Engine.time < end); } }
		public void Play() { playing = true; end = Engine.time + duration; }
		public void Stop() { playing = false; }
		public void Clear() { }
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5, aspect = 16f / 9;
		public static Camera main {
			get {
				List<Camera> cams = Engine.Active().SelectMany(o => o.comps.OfType<Camera>()).Where(c => c.m_enabled).ToList();
				// Falls back to any enabled camera when none is tagged MainCamera, unlike Unity,
				// which then gives null.
				return cams.FirstOrDefault(c => c.tag == "MainCamera") ?? cams.FirstOrDefault();
			}
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) {
			Vector3 p = transform.position;
			// The camera's rotation is ignored and it is always treated as orthographic, unlike
			// Unity, which handles both rotation and perspective cameras.
			return new Vector3(p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
		}
	}

	public struct AnimatorStateInfo {
		internal string state;
		public bool IsName(string name) { return state == name; }
	}
	// Clips and states are engine data the host registers (on a prefab they carry over to clones).
	public class Animator : Behaviour {
		// A clip calls its events in order; one that switches an object on does so first, one that switches it off last.
		[Serializable] public class Clip { public string trigger; public string[] events; public GameObject target; public bool active; }
		[Serializable] public class State { public string name, whenBool; }
		[SerializeField] List<Clip> clips = new List<Clip>();
		[SerializeField] List<State> states = new List<State>();
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		string played;
		public string lastTrigger { get; private set; }

		public void AddClip(string trigger, params string[] events) { clips.Add(new Clip { trigger = trigger, events = events }); }
		public void AddClip(string trigger, GameObject target, bool active, params string[] events) { clips.Add(new Clip { trigger = trigger, events = events, target = target, active = active }); }
		public void AddState(string state, string whenBool) { states.Add(new State { name = state, whenBool = whenBool }); }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		public void SetTrigger(string name) {
			lastTrigger = name;
			foreach (Clip c in clips.Where(c => c.trigger == name).ToList()) {
				if (c.target != null && c.active) c.target.SetActive(true);
				foreach (string e in c.events) gameObject.SendMessage(e);
				if (c.target != null && !c.active) c.target.SetActive(false);
			}
		}
		public void Play(string state) { played = state; }
		/// <summary>
		/// The layer argument is ignored, unlike Unity, which reports the state of the given layer.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) {
			if (states.Count == 0) return new AnimatorStateInfo { state = played };
			State s = states.FirstOrDefault(x => x.whenBool == null || GetBool(x.whenBool));
			return new AnimatorStateInfo { state = s != null ? s.name : null };
		}
	}

	public static class Gizmos {
		public static Color color;
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}

	public static class Caching { public static bool CleanCache() { return true; } }
}
