// Stand-in for the engine's 2D physics (and the 3D Collider, BoxCollider): bodies and colliders hold their values; there is no physics world, so queries find nothing and nothing moves.
using System.Collections.Generic;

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
		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
		public float rotation { get { return transform.eulerAngles.z; } set { transform.rotation = Quaternion.Euler(0f, 0f, value); } }
		/// <summary>Impulses change velocity at once; forces would act over a physics step, which never runs.</summary>
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (mode == ForceMode2D.Impulse && bodyType == RigidbodyType2D.Dynamic) velocity += force / mass;
			awake = true;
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
		public bool isTrigger;
		public Vector2 offset;
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
		/// <summary>Whether the world point lies inside this collider's shape (worked out from the shape, not from a physics world).</summary>
		public bool OverlapPoint(Vector2 point) { return isActiveAndEnabled && ContainsLocal((Vector2)transform.InverseTransformPoint(point) - offset); }
		protected virtual bool ContainsLocal(Vector2 p) { return false; }
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		protected override bool ContainsLocal(Vector2 p) { return Mathf.Abs(p.x) <= size.x * 0.5f && Mathf.Abs(p.y) <= size.y * 0.5f; }
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		protected override bool ContainsLocal(Vector2 p) { return p.sqrMagnitude <= radius * radius; }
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

	/// <summary>No physics world: casts and overlaps find nothing.</summary>
	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);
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
