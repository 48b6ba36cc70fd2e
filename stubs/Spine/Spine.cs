// Stand-in for the Spine runtime: named animations that run for a number of frames and raise their events (no skeletal art here).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine {
	[Serializable]
	public class Skeleton {
		public float r = 1f, g = 1f, b = 1f, a = 1f;
	}

	public class Event {
		readonly string name;

		public Event(string name) {
			this.name = name;
		}

		public override string ToString() {
			return name;
		}
	}

	public class AnimationState {
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
		public delegate void EventDelegate(AnimationState state, int trackIndex, Spine.Event e);

		public event CompleteDelegate Complete;
		public event EventDelegate Event;
		internal string current;

		internal void RaiseEvent(string name) {
			if (Event != null) {
				Event(this, 0, new Spine.Event(name));
			}
		}

		internal void RaiseComplete(int loopCount) {
			if (Complete != null) {
				Complete(this, 0, loopCount);
			}
		}

		public override string ToString() {
			return current;
		}
	}
}

public class SkeletonAnimation : MonoBehaviour {
	[Serializable]
	public class Clip {
		public string name;
		public int frames;
		public string[] events;
	}

	// Registered by the host on the prefab; clones get a copy.
	public List<Clip> animations = new List<Clip>();
	public bool loop;
	public Spine.Skeleton skeleton = new Spine.Skeleton();
	public Spine.AnimationState state { get; } = new Spine.AnimationState();
	Clip clip;
	int frame, loops;
	bool running;

	public void AddAnimation(string name, int frames, params string[] events) {
		animations.Add(new Clip { name = name, frames = frames, events = events });
	}

	public string AnimationName {
		get { return state.current; }
		set {
			if (value == state.current) {
				return;
			}
			state.current = value;
			frame = loops = 0;
			// An unknown name silently plays nothing; Spine throws for an animation it cannot
			// find.
			clip = animations.Find(c => c.name == value);
			running = clip != null;
		}
	}

	public void Update() {
		if (!running) {
			return;
		}
		frame++;
		// Every event fires on the midpoint frame, e.g. frame 5 of 10, not at keyed times as in
		// Spine.
		if (frame == Math.Max(1, clip.frames / 2)) {
			foreach (string e in clip.events) {
				state.RaiseEvent(e);
			}
		}
		if (frame >= clip.frames) {
			frame = 0;
			running = loop;
			state.RaiseComplete(++loops);
		}
	}
}
