// Stand-in for the Unity engine: plain 2D physics with boxes, collision/trigger messages and raycasts (no engine is available here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float gravityScale = 1, mass = 1;
		[SerializeField] bool kinematic;
		// As the engine of that time: a kinematic body keeps no velocity.
		public bool isKinematic { get { return kinematic; } set { kinematic = value; if (value) velocity = Vector2.zero; } }
		internal Vector2 lastVelocity;
		/// <summary>
		/// The force is scaled by a fixed 0.02 and added to velocity at once, unlike Unity, which
		/// applies it with the fixed time step at the next physics step.
		/// </summary>
		public void AddForce(Vector2 force) { velocity += force / mass * 0.02f; }
		public void AddRelativeForce(Vector2 force) { AddForce((Vector2)(Quaternion.Euler(0, 0, transform.eulerAngles.z) * (Vector3)force)); }
		/// <summary>
		/// The position is ignored, so no torque results, unlike Unity, where a force off the
		/// centre of mass also turns the body.
		/// </summary>
		public void AddForceAtPosition(Vector2 force, Vector2 position) { AddForce(force); }
		/// <summary>
		/// Gives the body's velocity for any point, unlike Unity, which adds the rotation's share
		/// at that point.
		/// </summary>
		public Vector2 GetRelativePointVelocity(Vector2 relativePoint) { return velocity; }
	}

	public struct Bounds {
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	// Surface friction; a collider without one has the engine's default of 0.4.
	public class PhysicsMaterial2D : Object {
		public float friction = 0.4f;
	}

	public class Collider2D : Behaviour {
		public bool isTrigger;
		public PhysicsMaterial2D sharedMaterial;
		internal float friction { get { return sharedMaterial != null ? sharedMaterial.friction : 0.4f; } }
		internal virtual Vector2 LocalCenter { get { return Vector2.zero; } }
		internal virtual Vector2 LocalSize { get { return Vector2.zero; } }
		// The world box: transform position + center scaled, size scaled (rotation ignored).
		public Bounds bounds {
			get {
				Vector3 s = transform.lossyScale, p = transform.position;
				Vector2 c = LocalCenter, z = LocalSize;
				return new Bounds(new Vector3(p.x + c.x * s.x, p.y + c.y * s.y, p.z), new Vector3(Math.Abs(z.x * s.x), Math.Abs(z.y * s.y), 0));
			}
		}
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one, center;
		public Vector2 offset { get { return center; } set { center = value; } }
		internal override Vector2 LocalCenter { get { return center; } }
		internal override Vector2 LocalSize { get { return size; } }
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
		public Vector2 center;
		public Vector2 offset { get { return center; } set { center = value; } }
		internal override Vector2 LocalCenter { get { return center; } }
		/// <summary>
		/// The circle collides and is raycast as its bounding square, not as Unity's round shape.
		/// </summary>
		internal override Vector2 LocalSize { get { return new Vector2(radius * 2, radius * 2); } }
	}

	public class PolygonCollider2D : Collider2D {
		public Vector2[] points = new Vector2[0];
		/// <summary>
		/// The index is ignored and the single path replaced, unlike Unity, which keeps one path
		/// per index.
		/// </summary>
		public void SetPath(int index, Vector2[] path) { points = path; }
		Vector2 Min { get { return points.Length == 0 ? Vector2.zero : new Vector2(points.Min(p => p.x), points.Min(p => p.y)); } }
		Vector2 Max { get { return points.Length == 0 ? Vector2.zero : new Vector2(points.Max(p => p.x), points.Max(p => p.y)); } }
		internal override Vector2 LocalCenter { get { return (Min + Max) / 2; } }
		internal override Vector2 LocalSize { get { return Max - Min; } }
	}

	// Holds its body at the distance it first had from the connected body: enough for a chain to hang and swing.
	public class HingeJoint2D : Component {
		public Rigidbody2D connectedBody;
		/// <summary>
		/// The anchor is not read here, unlike Unity, which pins the hinge at this point.
		/// </summary>
		public Vector2 anchor;
		float length = -1;
		internal void Hold() {
			Rigidbody2D b = rigidbody2D;
			if (connectedBody == null || b == null || b.isKinematic) return;
			Vector2 d = (Vector2)(transform.position - connectedBody.transform.position);
			if (length < 0) length = d.magnitude;
			if (d.magnitude <= length) return;
			Vector2 n = d.normalized;
			transform.position = connectedBody.transform.position + (Vector3)(n * length);
			float outward = b.velocity.x * n.x + b.velocity.y * n.y;
			if (outward > 0) b.velocity -= n * outward;
		}
	}

	public struct ContactPoint2D {
		public Vector2 point, normal;
		public Collider2D collider;
	}

	public class Collision2D {
		public GameObject gameObject;
		public Collider2D collider;
		public Transform transform;
		public Rigidbody2D rigidbody;
		public ContactPoint2D[] contacts;
		public Vector2 relativeVelocity;
	}

	public struct RaycastHit2D {
		public Collider2D collider;
		public Vector2 point, normal;
		public float distance;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public struct LayerMask {
		/// <summary>
		/// Layer names come from this fixed table, unlike Unity, which reads them from the
		/// project's tag and layer settings.
		/// </summary>
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Ground", "Player", "Enemy", "Bullet", "OneWayPlatform", "Item" };
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		public static int NameToLayer(string name) { int i = Array.IndexOf(names, name); return name == "IgnoreRaycast" ? 2 : name == "" ? -1 : i; }
		public static int GetMask(params string[] layers) { int m = 0; foreach (string n in layers) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
	}

	public static class Physics2D {
		public static Vector2 gravity = new Vector2(0, -9.81f);
		internal static Dictionary<Tuple<Collider2D, Collider2D>, bool> contacts = new Dictionary<Tuple<Collider2D, Collider2D>, bool>();
		static HashSet<Tuple<Collider2D, Collider2D>> ignored = new HashSet<Tuple<Collider2D, Collider2D>>();
		const float Touch = 0.01f;

		internal static void Reset() { gravity = new Vector2(0, -9.81f); contacts.Clear(); ignored.Clear(); }

		// The two colliders neither stop nor message each other while ignored.
		public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true) {
			if (ignore) { ignored.Add(Tuple.Create(a, b)); ignored.Add(Tuple.Create(b, a)); }
			else { ignored.Remove(Tuple.Create(a, b)); ignored.Remove(Tuple.Create(b, a)); }
		}

		static List<Collider2D> Colliders() {
			return Engine.Active().SelectMany(o => o.comps.OfType<Collider2D>()).Where(c => c.m_enabled).ToList();
		}
		static bool Dynamic(Rigidbody2D b) { return b != null && !b.isKinematic; }

		// One fixed step: gravity and velocity, push-out from static/kinematic colliders, then contact messages.
		internal static void Step(float dt) {
			List<Rigidbody2D> bodies = Engine.Active().SelectMany(o => o.comps.OfType<Rigidbody2D>()).ToList();
			foreach (Rigidbody2D b in bodies) {
				b.lastVelocity = b.velocity;
				if (b.isKinematic) continue;
				b.velocity += gravity * b.gravityScale * dt;
				b.lastVelocity = b.velocity;
				b.transform.position += (Vector3)(b.velocity * dt);
			}
			foreach (HingeJoint2D j in Engine.Active().SelectMany(o => o.comps.OfType<HingeJoint2D>()).ToList()) j.Hold();
			List<Collider2D> all = Colliders();
			Dictionary<Collider2D, Rigidbody2D> body = all.ToDictionary(c => c, c => c.attachedRigidbody);
			foreach (Collider2D a in all) {
				Rigidbody2D rb = body[a];
				if (a.isTrigger || !Dynamic(rb)) continue;
				float rests = 0;
				// Only static and kinematic colliders push a dynamic body out, so two dynamic
				// bodies pass through each other while still getting contact messages. Unity
				// separates them.
				foreach (Collider2D s in all.Where(s => !s.isTrigger && !Dynamic(body[s]) && body[s] != rb && !ignored.Contains(Tuple.Create(a, s)))
						.OrderByDescending(s => Overlap(a.bounds, s.bounds, 0).Area()).ToList()) {
					Bounds x = a.bounds, y = s.bounds;
					float ox = Math.Min(x.max.x - y.min.x, y.max.x - x.min.x), oy = Math.Min(x.max.y - y.min.y, y.max.y - x.min.y);
					if (ox <= 1e-5f || oy <= 1e-5f) continue;
					if (ox < oy) {
						float dir = x.center.x < y.center.x ? -1 : 1;
						rb.transform.position += new Vector3(dir * ox, 0, 0);
						if (rb.velocity.x * dir < 0) rb.velocity.x = 0;
					} else {
						float dir = x.center.y < y.center.y ? -1 : 1;
						rb.transform.position += new Vector3(0, dir * oy, 0);
						if (rb.velocity.y * dir < 0) rb.velocity.y = 0;
						if (dir > 0) rests = Math.Max(rests, (float)Math.Sqrt(a.friction * s.friction));
					}
				}
				// Resting on a surface, friction takes horizontal speed away (mixed as the square root of both).
				float loss = rests * gravity.magnitude * rb.gravityScale * dt;
				rb.velocity.x = Math.Sign(rb.velocity.x) * Math.Max(0, Math.Abs(rb.velocity.x) - loss);
			}
			Dictionary<Tuple<Collider2D, Collider2D>, bool> now = new Dictionary<Tuple<Collider2D, Collider2D>, bool>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++) {
					Collider2D a = all[i], b = all[j];
					if (body[a] == null && body[b] == null || body[a] == body[b] || ignored.Contains(Tuple.Create(a, b))) continue;
					if (Overlap(a.bounds, b.bounds, Touch).Area() < 0) continue;
					Tuple<Collider2D, Collider2D> key = Tuple.Create(a, b);
					now[key] = true;
					Notify(a, b, contacts.ContainsKey(key) ? "Stay" : "Enter", body);
				}
			foreach (Tuple<Collider2D, Collider2D> old in contacts.Keys)
				if (!now.ContainsKey(old) && !old.Item1.destroyed && !old.Item2.destroyed) Notify(old.Item1, old.Item2, "Exit", body);
			contacts = now;
		}

		struct Box { public float x0, y0, x1, y1; public float Area() { return x1 < x0 || y1 < y0 ? -1 : (x1 - x0) * (y1 - y0); } }
		static Box Overlap(Bounds a, Bounds b, float grow) {
			return new Box { x0 = Math.Max(a.min.x, b.min.x) - grow, y0 = Math.Max(a.min.y, b.min.y) - grow, x1 = Math.Min(a.max.x, b.max.x) + grow, y1 = Math.Min(a.max.y, b.max.y) + grow };
		}

		static void Notify(Collider2D a, Collider2D b, string phase, Dictionary<Collider2D, Rigidbody2D> body) {
			if (a.isTrigger || b.isTrigger) {
				a.gameObject.SendMessage("OnTrigger" + phase + "2D", b);
				b.gameObject.SendMessage("OnTrigger" + phase + "2D", a);
				return;
			}
			Box o = Overlap(a.bounds, b.bounds, Touch);
			Vector2 point = new Vector2((o.x0 + o.x1) / 2, (o.y0 + o.y1) / 2);
			Rigidbody2D ra, rb;
			body.TryGetValue(a, out ra); body.TryGetValue(b, out rb);
			a.gameObject.SendMessage("OnCollision" + phase + "2D", Collision(a, b, ra, rb, point));
			b.gameObject.SendMessage("OnCollision" + phase + "2D", Collision(b, a, rb, ra, point));
		}
		static Collision2D Collision(Collider2D self, Collider2D other, Rigidbody2D rs, Rigidbody2D ro, Vector2 point) {
			Bounds s = self.bounds, t = other.bounds;
			float ox = Math.Min(s.max.x - t.min.x, t.max.x - s.min.x), oy = Math.Min(s.max.y - t.min.y, t.max.y - s.min.y);
			Vector2 normal = ox < oy ? new Vector2(s.center.x < t.center.x ? -1 : 1, 0) : new Vector2(0, s.center.y < t.center.y ? -1 : 1);
			Vector2 v = (rs != null ? rs.lastVelocity : Vector2.zero) - (ro != null ? ro.lastVelocity : Vector2.zero);
			return new Collision2D { gameObject = other.gameObject, collider = other, transform = other.transform, rigidbody = ro, relativeVelocity = v,
				contacts = new[] { new ContactPoint2D { point = point, normal = normal, collider = other } } };
		}

		// Nearest collider box on the mask's layers that the segment crosses; an origin inside a box hits it at 0.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~(1 << 2)) {
			Vector2 d = direction.normalized;
			RaycastHit2D best = new RaycastHit2D();
			float bestT = float.PositiveInfinity;
			foreach (Collider2D c in Colliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				float t0 = 0, t1 = distance;
				if (!Slab(origin.x, d.x, b.min.x, b.max.x, ref t0, ref t1) || !Slab(origin.y, d.y, b.min.y, b.max.y, ref t0, ref t1) || t0 >= bestT) continue;
				bestT = t0;
				// The normal is the reverse of the ray direction, not the outward face normal that
				// Unity reports.
				best = new RaycastHit2D { collider = c, point = origin + d * t0, distance = t0, normal = -d };
			}
			return best;
		}
		static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1) {
			if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
			float a = (min - o) / d, b = (max - o) / d;
			if (a > b) { float x = a; a = b; b = x; }
			t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
			return t0 <= t1;
		}
	}
}
