/*
 * Spawns pooled projectiles for melee training and wires their hit events to the TrainingManager,
 * which Set must supply before Spawn or Clear. Ordinary projectiles start on a circle of
 * spawnRadius around the target at the given angle and fly at the given speed. AppleMagic instead
 * starts at an offset from the target and is fired with a force and counter-force looked up by
 * angle in ElipseData.
 */
using DG.Tweening;
using TorsaRen;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Training
{
	[Serializable]
	public class ProjectileMeleeSpawner
	{
		public const float ProjMeleeScale = 1.6f;

		private TrainingManager trainingManager;
		private Pool<Projectile> projPool;
		private float spawnRadius;

		private const float force1 = 40f;
		private const float force2 = 5f;
		private const float forceCounter = 30f;

		private const float pos1 = 16f;
		private const float pos2 = 10.4f;

		/// <summary>
		/// Keys are angles in degrees. Entries 270 and 271 mirror each other in x and both serve
		/// angle 90.
		/// </summary>
		private readonly Dictionary<float, ElipseDataStru> ElipseData = new Dictionary<float, ElipseDataStru>
		{
			{	0f, new ElipseDataStru(offSetFromTarget: new Vector2(pos1, pos2), 	    force: new Vector2(-force1, -force2), 	counterForce: new Vector2(forceCounter, 0) 		)},
			{ 180f, new ElipseDataStru(offSetFromTarget: new Vector2(-pos1, pos2), 	    force: new Vector2(force1, -force2), 	counterForce: new Vector2(-forceCounter, 0) 	)},
			{ 270f, new ElipseDataStru(offSetFromTarget: new Vector2(pos2, -pos1), 	    force: new Vector2(-force2, force1), 	counterForce: new Vector2(0, -forceCounter) 	)},
			{ 271f, new ElipseDataStru(offSetFromTarget: new Vector2(-pos2, -pos1), 	force: new Vector2(force2,  force1), 	counterForce: new Vector2(0, -forceCounter) 	)},
		};

		public void Clear()
		{
			foreach (Projectile proj in projPool.Items)
			{
				removeAllEvent(proj);
			}

			projPool.Clear();
		}

		private void removeAllEvent(Projectile proj)
		{
			proj.OnHitSmthgElse  -= trainingManager.OnProjDestroyed;
			proj.OnHitTarget     -= trainingManager.OnProjHitHero;
			proj.OnOutOfScreen   -= trainingManager.OnProjOutOfScreen;
		}

		public void Set(TrainingManager trainingManager, Pool<Projectile> projPool, float spawnRadius)
		{
			this.trainingManager = trainingManager;			
			this.projPool = projPool;
			this.spawnRadius = spawnRadius;
		}

		public Projectile Spawn(TrainingMelee.WaveType waveType, ProjDataStru projData, float speed, Vector2 target, float angle, bool inSequence = false)
		{
			bool special = projData.Type == ProjId.AppleMagic;

			// Angle 90 picks 270 or 271 at random. Any other angle must be a key, or the lookup
			// throws KeyNotFoundException.
			ElipseDataStru data = ElipseData[angle == 90 ? Maths.FlipCoin ? 270 : 271 : angle];

			if (projData.Type.Str().StartsWith("Apple"))
				GameStats.Increase(GameStatsId.TotalApple);

			// AppleMagic ignores spawnRadius and starts at a fixed offset, for example (16, 10.4)
			// from the target at angle 0.
			Vector2 pos = special ? target + data.offSetFromTarget : Maths.PointOnCircle(target, spawnRadius, angle);

			Projectile proj = projPool.Draw()
				.Set(pos, projData.Type)
				.SetScale(ProjMeleeScale)
				.SetAnimation(projData.Anim)
				.SetImpact(projData.Impact)
				.SetCollision(Projectile.Collision.Coordinate)
				.SetOutOfScreen(true);
			
			if (special)
			{
				proj.SetCollision(Projectile.Collision.RisingDistance, 3f);
				proj.Fire(target, data.force, data.counterForce);

				// Both 90-degree variants get the same 270-degree rotation.
				proj.Angle = new Vector3(0f, 0f, angle == 90 ? 270f : angle);
			}
			else
			{
				proj.Fire(target, speed);
			}
				
			// From() makes the projectile grow from 0.01 to its set scale over 0.35 s.
			proj.transform.DOScale(0.01f, 0.35f).From().SetEase(Ease.OutBack);

			// Handlers are removed before being added, so a reused pooled projectile never holds
			// the same handler twice.
			removeAllEvent(proj);
			proj.OnHitSmthgElse	+= trainingManager.OnProjDestroyed;
			proj.OnHitTarget   	+= trainingManager.OnProjHitHero;

			return proj;
		}
	}

	/// <summary>
	/// Holds the start offset, force and counter-force for one approach angle. The fields are
	/// readonly and set only by the constructor.
	/// </summary>
	public class ElipseDataStru
	{
		public readonly Vector2 offSetFromTarget;
		public readonly Vector2 force;
		public readonly Vector2 counterForce;

		public ElipseDataStru(Vector2 offSetFromTarget = new Vector2(), Vector2 force = new Vector2(), Vector2 counterForce = new Vector2())
		{
			this.offSetFromTarget = offSetFromTarget;
			this.force = force;
			this.counterForce = counterForce;
		}
	}

}
