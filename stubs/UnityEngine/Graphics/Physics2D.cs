// Stand-in for the engine's 2D physics (and the 3D Collider, BoxCollider): a physics step after FixedUpdate moves bodies by
// their velocity and sends trigger messages between overlapping colliders; no collision response, and queries find nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }
	public enum RigidbodyType2D { Dynamic, Kinematic, Static }

	public sealed class Rigidbody2D : Component
	{
		private bool awake = true;
		public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
		public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
		public bool simulated = true;
		public Vector2 velocity;
		public float angularVelocity;
		public float gravityScale = 1f;
		public float mass = 1f;
		public float drag;
		private Vector2 force;
		public Rigidbody2D() { Physics2D.bodies.Add(this); }
		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
		public float rotation { get { return transform.eulerAngles.z; } set { transform.rotation = Quaternion.Euler(0f, 0f, value); } }
		/// <summary>Impulses change velocity at once; forces act over the next physics step.</summary>
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (bodyType != RigidbodyType2D.Dynamic) return;
			if (mode == ForceMode2D.Impulse) velocity += force / mass; else this.force += force;
			awake = true;
		}
		/// <summary>A dynamic body gains gravity and its forces, slowed by drag; dynamic and kinematic bodies move by their velocity.</summary>
		internal void Integrate(float dt)
		{
			if (!simulated || bodyType == RigidbodyType2D.Static) return;
			if (bodyType == RigidbodyType2D.Dynamic)
			{
				velocity = (velocity + (Physics2D.gravity * gravityScale + force / mass) * dt) / (1f + drag * dt);
				force = Vector2.zero;
			}
			if (velocity != Vector2.zero) position += velocity * dt;
			if (angularVelocity != 0f) rotation += angularVelocity * dt;
		}
		public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
		{
			if (mode == ForceMode2D.Impulse && bodyType == RigidbodyType2D.Dynamic) angularVelocity += torque / mass;
		}
		public void MovePosition(Vector2 position) { this.position = position; }
		public void Sleep() { awake = false; }
		public void WakeUp() { awake = true; }
		public bool IsSleeping() { return !awake; }
	}

	public class Collider2D : Behaviour
	{
		public Collider2D() { Physics2D.colliders.Add(this); }
		public bool isTrigger;
		public Vector2 offset;
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
		/// <summary>Whether the world point lies inside this collider's shape (worked out from the shape, not from a physics world).</summary>
		public bool OverlapPoint(Vector2 point) { return isActiveAndEnabled && ContainsLocal((Vector2)transform.InverseTransformPoint(point) - offset); }
		protected virtual bool ContainsLocal(Vector2 p) { return false; }
		/// <summary>The shape's corner points in local space (none: no shape); a circle gives its centre and CircleRadius.</summary>
		internal virtual Vector2[] Outline { get { return new Vector2[0]; } }
		internal virtual float CircleRadius { get { return 0f; } }
		protected static Vector2[] Corners(Vector2 size) { var e = size * 0.5f; return new[] { -e, e, new Vector2(-e.x, e.y), new Vector2(e.x, -e.y) }; }
		/// <summary>The world box around the shape.</summary>
		internal Rect WorldBox
		{
			get
			{
				var pts = Outline.Select(p => (Vector2)transform.TransformPoint(p + offset)).ToArray();
				float r = CircleRadius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y));
				float x0 = pts.Min(p => p.x) - r, y0 = pts.Min(p => p.y) - r;
				return new Rect(x0, y0, pts.Max(p => p.x) + r - x0, pts.Max(p => p.y) + r - y0);
			}
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		protected override bool ContainsLocal(Vector2 p) { return Mathf.Abs(p.x) <= size.x * 0.5f && Mathf.Abs(p.y) <= size.y * 0.5f; }
		internal override Vector2[] Outline { get { return Corners(size); } }
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		protected override bool ContainsLocal(Vector2 p) { return p.sqrMagnitude <= radius * radius; }
		internal override Vector2[] Outline { get { return new[] { Vector2.zero }; } }
		internal override float CircleRadius { get { return radius; } }
	}

	public sealed class PolygonCollider2D : Collider2D
	{
		private readonly List<Vector2[]> paths = new List<Vector2[]> { new Vector2[0] };
		public Vector2[] GetPath(int index) { return paths[index]; }
		public void SetPath(int index, Vector2[] points) { while (paths.Count <= index) paths.Add(new Vector2[0]); paths[index] = points; }
		/// <summary>Even-odd rule over all paths.</summary>
		protected override bool ContainsLocal(Vector2 p)
		{
			bool inside = false;
			foreach (Vector2[] path in paths)
				for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
					if ((path[i].y > p.y) != (path[j].y > p.y) && p.x < (path[j].x - path[i].x) * (p.y - path[i].y) / (path[j].y - path[i].y) + path[i].x)
						inside = !inside;
			return inside;
		}
		internal override Vector2[] Outline { get { return paths.SelectMany(p => p).ToArray(); } }
	}

	public enum CapsuleDirection2D { Vertical, Horizontal }

	public sealed class CapsuleCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(0.5f, 1f);
		public CapsuleDirection2D direction;
		/// <summary>The segment between the two cap centres, widened by the cap radius.</summary>
		protected override bool ContainsLocal(Vector2 p)
		{
			Vector2 e = size * 0.5f;
			float r = direction == CapsuleDirection2D.Vertical ? e.x : e.y;
			Vector2 half = direction == CapsuleDirection2D.Vertical ? new Vector2(0f, Mathf.Max(0f, e.y - r)) : new Vector2(Mathf.Max(0f, e.x - r), 0f);
			Vector2 closest = new Vector2(Mathf.Clamp(p.x, -half.x, half.x), Mathf.Clamp(p.y, -half.y, half.y));
			return (p - closest).sqrMagnitude <= r * r;
		}
		internal override Vector2[] Outline { get { return Corners(size); } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public float distance { get; set; }
		public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	/// <summary>Casts and overlaps find nothing; Step is the physics step.</summary>
	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
		internal static readonly List<Collider2D> colliders = new List<Collider2D>();

		/// <summary>Run by the frame step after FixedUpdate: bodies move, then each pair of enabled colliders on different bodies,
		/// one a trigger and one on a body, whose world boxes overlap (circles by distance) sends OnTriggerEnter2D, then Stay2D
		/// each step, then Exit2D, to each side's GameObject with the other collider.</summary>
		internal static void Step(float dt)
		{
			bodies.RemoveAll(b => b.destroyed);
			colliders.RemoveAll(c => c.destroyed);
			foreach (var b in bodies.Where(b => b.gameObject.activeInHierarchy).ToArray()) b.Integrate(dt);
			var all = colliders.Where(c => c.isActiveAndEnabled && c.Outline.Length > 0).Select(c => (c, body: c.attachedRigidbody, box: c.WorldBox)).ToArray();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
				{
					var (a, b) = (all[i], all[j]);
					if ((a.c.isTrigger || b.c.isTrigger) && (a.body != null || b.body != null) && a.body != b.body && a.box.Overlaps(b.box) && Touch(a.c, a.box, b.c, b.box))
						now.Add((a.c, b.c));
				}
			foreach (var p in now) Send(p, touching.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			foreach (var p in touching.Where(p => !now.Contains(p) && p.Item1 != null && p.Item2 != null)) Send(p, "OnTriggerExit2D");
			touching = now;
		}

		/// <summary>Two circles touch by distance (their boxes' centres and half widths); other shapes by their boxes.</summary>
		static bool Touch(Collider2D a, Rect boxA, Collider2D b, Rect boxB)
		{
			if (a.CircleRadius <= 0f || b.CircleRadius <= 0f) return true;
			float r = (boxA.width + boxB.width) * 0.5f;
			return (boxA.center - boxB.center).sqrMagnitude <= r * r;
		}

		static void Send((Collider2D a, Collider2D b) p, string message)
		{
			foreach (var (self, other) in new[] { (p.a, p.b), (p.b, p.a) })
				if (self != null && other != null && self.gameObject.activeInHierarchy)
					self.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1) { return new RaycastHit2D(); }
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1) { return new RaycastHit2D[0]; }
		public static Collider2D OverlapPoint(Vector2 point, int layerMask = -1) { return null; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		/// <summary>The box placed by the object's position and scale (rotation ignored).</summary>
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
	}
}
