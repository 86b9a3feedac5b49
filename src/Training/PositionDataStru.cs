/*
 * Immutable struct holding a hero position, a hero scale and a camera setup, all set once by the
 * constructor.
 */
using TorsaRen;
using UnityEngine;

namespace Training
{
	public struct PositionDataStru
	{
		public readonly CameraSetup CameraSetup;
		public readonly Vector2 HeroPos;
		public readonly float HeroScale;

		public PositionDataStru(Vector2 heroPos, float heroScale, CameraSetup camera)
		{
			HeroPos = heroPos;
			HeroScale = heroScale;
			CameraSetup = camera;
		}
	}
}
