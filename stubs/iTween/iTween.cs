// Stand-in for the iTween plug-in: ShakePosition and FadeTo run over frames as a component (no tween library here).
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour {
	static readonly System.Random random = new System.Random();
	Hashtable args;
	bool shake;
	float time, elapsed, startAlpha = -1f;
	Vector3 offset;

	public static Hashtable Hash(params object[] keyValues) {
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < keyValues.Length; i += 2) {
			h[keyValues[i]] = keyValues[i + 1];
		}
		return h;
	}

	public static void ShakePosition(GameObject target, Hashtable args) {
		Launch(target, args, true);
	}

	public static void FadeTo(GameObject target, Hashtable args) {
		Launch(target, args, false);
	}

	static void Launch(GameObject target, Hashtable args, bool shake) {
		iTween t = target.AddComponent<iTween>();
		t.args = args;
		t.shake = shake;
		// Only time, x, y, alpha, oncomplete and oncompletetarget are read here; keys such as
		// delay, easetype or looptype, which iTween honours, are ignored.
		t.time = Arg(args, "time", 1f);
	}

	static float Arg(Hashtable h, string key, float fallback) {
		return h.Contains(key) ? Convert.ToSingle(h[key], CultureInfo.InvariantCulture) : fallback;
	}

	public void Update() {
		elapsed += Time.deltaTime;
		float t = time > 0f ? Math.Min(1f, elapsed / time) : 1f;
		if (shake) {
			// Undo the last offset, then shake by a smaller one as time runs out.
			transform.position -= offset;
			float k = 1f - t;
			offset = new Vector3(Arg(args, "x", 0f) * k * Rand(), Arg(args, "y", 0f) * k * Rand(), 0f);
			transform.position += offset;
		} else {
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			if (sr != null) {
				Color c = sr.color;
				if (startAlpha < 0f) {
					startAlpha = c.a;
				}
				c.a = startAlpha + (Arg(args, "alpha", 0f) - startAlpha) * t;
				sr.color = c;
			}
		}
		if (t >= 1f) {
			enabled = false;
			Destroy(this);
			if (args.Contains("oncomplete")) {
				GameObject target = (args["oncompletetarget"] ?? gameObject) as GameObject;
				target.SendMessage((string)args["oncomplete"]);
			}
		}
	}

	static float Rand() {
		return (float)(random.NextDouble() * 2 - 1);
	}
}
