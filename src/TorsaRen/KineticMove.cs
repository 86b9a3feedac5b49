using System;
using UnityEngine;

namespace TorsaRen
{
	/// <summary>
	/// Key movement with inertia: held directions accelerate the target (the main camera when
	/// none is set) toward speed, and it slows down at the same rate once released.
	/// </summary>
	[Serializable]
	public class KineticMove
	{
		[SerializeField] private Transform target;
		[SerializeField] private float speed = 10f;
		[SerializeField] private float acceleration = 40f;

		private Vector2 velocity;

		/// <summary>Call once per frame with the held directions.</summary>
		public void Move(bool left, bool right, bool up, bool down)
		{
			Vector2 dir = new Vector2((right ? 1f : 0f) - (left ? 1f : 0f), (up ? 1f : 0f) - (down ? 1f : 0f));
			velocity = Vector2.MoveTowards(velocity, dir.normalized * speed, acceleration * Time.deltaTime);
			if (velocity == Vector2.zero) return;
			Transform t = target != null ? target : Camera.main.transform;
			t.position += (Vector3)(velocity * Time.deltaTime);
		}
	}
}
