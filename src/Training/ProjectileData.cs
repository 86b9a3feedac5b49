/*
 * Static lookup of ProjDataStru by ProjId, built once by the static constructor before first use.
 * Get and PlaySounds index the dictionary directly, so an id with no entry throws
 * KeyNotFoundException. PlaySounds plays each of that projectile's sounds in order.
 */
using System.Collections.Generic;
using TorsaRen;
using static TorsaRen.Projectile;
using UnityEngine;
using Animation = TorsaRen.Projectile.Animation;

namespace Training
{
	public static class ProjectileData
	{
		private static Dictionary<ProjId, ProjDataStru> projectiles;

		public static ProjDataStru Get(ProjId id)
		{
			return projectiles[id];
		}

		public static void PlaySounds(ProjId id)
		{
			// SoundIds would be null for an entry built without AddSounds; all six entries below
			// call it.
			foreach (var sfxId in projectiles[id].SoundIds)
			{
				Sfx.Play(sfxId);
			} 
		}


		static ProjectileData()
		{
			// The three apple entries share the same impact; they differ in the second Animation
			// value, and the golden apple has its own particle. Knife and Shuriken share a
			// five-argument impact and a particle scale of 0.35. Star uses a zero first impact
			// value and very small timings.
			projectiles = new Dictionary<ProjId, ProjDataStru>
			{
				{
					ProjId.Apple,
					new ProjDataStru(ProjId.Apple, ParticleId.HitApple, 1f,
						new Impact(12, Vector2.zero,0.45f, 0.1f),
						new Animation(false, 450f, false, Vector3.zero)).AddSounds("HitApple")
				},

				{
					ProjId.AppleMagic,
				   new ProjDataStru(ProjId.AppleMagic, ParticleId.HitApple, 1f,
						new Impact(12, Vector2.zero, 0.45f, 0.1f),
						new Animation(false, 400f, false, Vector3.zero)).AddSounds("HitApple")
				},

				{
					ProjId.AppleGolden,
					new ProjDataStru(ProjId.AppleGolden, ParticleId.HitAppleGold, 1f,
						new Impact(12, Vector2.zero, 0.45f, 0.1f),
						new Animation(false, 300f, false, Vector3.zero)).AddSounds("HitApple")
				},

				{
					ProjId.Knife,
					new ProjDataStru(ProjId.Knife, ParticleId.SparksHitFast, 0.35f,
						new Impact(32, Vector2.zero, 0.45f, 0.1f, 100),
						new Animation(true)).AddSounds("HitMetal", "HitMetal" + 2)
				},

				{
					ProjId.Shuriken,
					new ProjDataStru(ProjId.Shuriken, ParticleId.SparksHitFast, 0.35f,
						new Impact(32, Vector2.zero, 0.45f, 0.1f, 100),
						new Animation(false, 1200f)).AddSounds("HitMetal", "HitMetal" + 2)
				},

				{
					ProjId.Star,
					new ProjDataStru(ProjId.Star, ParticleId.HitStar, 1f,
						new Impact(0, Vector2.zero, 0.01f, 0.01f),
						new Animation(false, 300f, false, Vector3.zero)).AddSounds("HitApple")
				}
			};
		}
	}
}
