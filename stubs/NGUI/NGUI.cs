// Stand-in for the NGUI UI kit: widgets, panels, grids and tweens as plain data (no UI kit is available here).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public int width = 100, height = 100;
	public float alpha = 1f;
	public Color color = new Color(1f, 1f, 1f, 1f);
}

public class UISprite : UIWidget {
	public string spriteName;
}

public class UILabel : UIWidget {
	public string text = "";
}

public class UI2DSprite : UIWidget {
	public Sprite sprite2D;

	// The sprite's pixel size is art that is not here, so width and height stay as they are.
	public void MakePixelPerfect() {}
}

public class UIPanel : MonoBehaviour {
	public float alpha = 1f;
}

public class UIRoot : MonoBehaviour {}

public class UIButtonColor : MonoBehaviour {
	public enum State { Normal, Hover, Pressed, Disabled }

	public State state;

	/// <summary>
	/// Only records the state and ignores instant; NGUI also tints the widget toward that state's
	/// color.
	/// </summary>
	public void SetState(State state, bool instant) {
		this.state = state;
	}
}

public class UIButton : UIButtonColor {
	public string normalSprite;
}

public class UIGrid : MonoBehaviour {
	public float cellWidth = 200f;

	// Keeps the child order and puts the active children in a row.
	public void Reposition() {
		int i = 0;
		foreach (Transform child in transform) {
			if (child.gameObject.activeSelf) {
				child.localPosition = new Vector3(i++ * cellWidth, 0f, 0f);
			}
		}
	}

	public Transform GetChild(int index) {
		return index >= 0 && index < transform.childCount ? transform.GetChild(index) : null;
	}
}

public class UICenterOnChild : MonoBehaviour {
	public GameObject centeredObject;

	public void CenterOn(Transform target) {
		centeredObject = target.gameObject;
	}
}

public class UIScrollView : MonoBehaviour {
	UICenterOnChild center;

	public UICenterOnChild centerOnChild {
		get { return center != null ? center : (center = Find(transform)); }
	}

	static UICenterOnChild Find(Transform t) {
		UICenterOnChild c = t.GetComponent<UICenterOnChild>();
		for (int i = 0; c == null && i < t.childCount; i++) {
			c = Find(t.GetChild(i));
		}
		return c;
	}
}

public class UIDragScrollView : MonoBehaviour {
	public UIScrollView scrollView;
}

public static class NGUITools {
	/// <summary>
	/// NGUI's version also resets the clone's local rotation and scale and copies the parent's
	/// layer; this one does not.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		go.name = prefab.name + "(Clone)";
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.SetActive(true);
		return go;
	}
}

// Runs over `duration` seconds of scaled time, then calls the finish callbacks once.
public abstract class UITweener : MonoBehaviour {
	public float duration = 1f;
	float elapsed;
	readonly List<Action> onFinished = new List<Action>();

	public void AddOnFinished(Action callback) {
		onFinished.Add(callback);
	}

	protected void Restart() {
		elapsed = 0f;
		enabled = true;
	}

	protected abstract void Apply(float t);

	public void Update() {
		elapsed += Time.deltaTime;
		// The factor is linear, e.g. 0.25 s of a 1 s tween gives 0.25, without NGUI's animation
		// curve, start delay or looping.
		float t = duration > 0f ? Math.Min(1f, elapsed / duration) : 1f;
		Apply(t);
		if (t >= 1f) {
			enabled = false;
			foreach (Action a in onFinished.ToArray()) {
				a();
			}
		}
	}
}

public class TweenAlpha : UITweener {
	public float from = 1f, to = 1f, value = 1f;

	protected override void Apply(float t) {
		value = from + (to - from) * t;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) {
			panel.alpha = value;
		}
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) {
			widget.alpha = value;
		}
	}
}

public class TweenWidth : UITweener {
	public int from, to;
	UIWidget widget;

	public static TweenWidth Begin(UIWidget widget, float duration, int width) {
		TweenWidth tw = widget.GetComponent<TweenWidth>();
		if (tw == null) {
			tw = widget.gameObject.AddComponent<TweenWidth>();
		}
		tw.widget = widget;
		tw.from = widget.width;
		tw.to = width;
		tw.duration = duration;
		tw.Restart();
		return tw;
	}

	protected override void Apply(float t) {
		widget.width = (int)Math.Round(from + (to - from) * t);
	}
}
