using UnityEngine;

namespace TorsaRen
{
	/// <summary>
	/// Throws the object with a force, lets it fall under gravity onto the line y = targetY and
	/// bounce there, losing half its height speed and a third of its side speed per bounce,
	/// spinning while airborne. When a bounce is too weak it settles, takes its RotationResult
	/// and disables itself: enabled is false once at rest.
	/// </summary>
	public class BouncingObject : MonoBehaviour
	{
		public enum RotationMode { Initial, Keep }

		private const float Gravity = 30f, Bounce = 0.5f, Friction = 0.66f, MinBounceSpeed = 1.5f, Spin = 60f;

		private Vector2 velocity;
		private float targetY;
		private Quaternion initialRotation;

		/// <summary>At rest, Initial restores the rotation it was thrown with; Keep keeps the spin's.</summary>
		public RotationMode RotationResult { get; set; }

		public int SortingOrder { get; set; }

		public bool HasHitGroundOnce { get; private set; }

		public bool IsFalling => enabled && velocity.y < 0f;

		/// <summary>groundY is the thrower's ground line, already used in SortingOrder; the object lands on targetY.</summary>
		public void Spawn(Vector3 force, float targetY, float groundY)
		{
			velocity = force;
			this.targetY = targetY;
			initialRotation = transform.localRotation;
			HasHitGroundOnce = false;
			gameObject.SetActive(true);
			enabled = true;
		}

		/// <summary>Sorts above everything else.</summary>
		public void ForceToFront() => SortingOrder = short.MaxValue;

		private void Update()
		{
			float dt = SGTime.SmoothScaled;
			velocity.y -= Gravity * dt;
			transform.position += (Vector3)(velocity * dt);
			transform.Rotate(0f, 0f, -velocity.x * Spin * dt);

			if (velocity.y >= 0f || transform.position.y > targetY) return;

			transform.SetY(targetY);
			HasHitGroundOnce = true;
			velocity = new Vector2(velocity.x * Friction, -velocity.y * Bounce);
			if (velocity.y < MinBounceSpeed)
			{
				velocity = Vector2.zero;
				if (RotationResult == RotationMode.Initial) transform.localRotation = initialRotation;
				enabled = false;
			}
		}
	}
}
