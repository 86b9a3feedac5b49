/*
 * Holds speed, hittable distance and star tolerance for melee projectiles in read-only fields. The
 * constructor takes speed before distance, unlike the field order.
 */
using UnityEngine;

namespace Training
{
	public class ProjMeleeDataStru
	{
		public readonly float HitableDistance;
		public readonly float Speed;
		public readonly float StarTolerance;

		public ProjMeleeDataStru(float speed, float hitableDistance, float starTolerance)
		{
			Speed = speed;
			HitableDistance = hitableDistance;
			StarTolerance = starTolerance;
		}
	}
}
