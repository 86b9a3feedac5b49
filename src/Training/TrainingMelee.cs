/*
 * Melee training. Projectiles fly in from three angles and trainers attack from several
 * directions, and the hero must strike in the matching direction. A WaveSystem built from the
 * progress and timer picks entries registered in addWaveData and calls spawn or spawnTrainer at
 * its intervals. Update checks every frame the hero is striking for a matching trainer attack or a
 * projectile in reach. A projectile hit right on a slot ring at STAR_DISTANCE scores a star. A
 * projectile reaching the hero or a trainer's "actionHit" event counts as a Miss, which also
 * resets the wave.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using TorsaRen;
using resources;
using Hero;

namespace Training
{
	public class TrainingMelee : TrainingManager
	{
		/// <summary>
		/// The ordering matches the numbers passed first to each WaveData in addWaveData.
		/// </summary>
		public enum WaveType
		{
			Apple = 0,
			Shuriken,
			AppleMagic,
			Trainer
		}

		/// <summary>
		/// Indexed by projectile id in spawn and Update; an id missing here throws
		/// KeyNotFoundException.
		/// </summary>
		readonly Dictionary<ProjId, ProjMeleeDataStru> data =
			new Dictionary<ProjId, ProjMeleeDataStru> {
				{ ProjId.Apple,		new ProjMeleeDataStru(13f, 3.6f, 88f / 100f) },
				{ ProjId.AppleMagic,new ProjMeleeDataStru(13f, 3.6f, 88f / 100f) },
				{ ProjId.AppleGolden,new ProjMeleeDataStru(18f, 4f, 100f) },
				{ ProjId.Shuriken,	new ProjMeleeDataStru(18f, 3.7f, 93f / 100f) }
			};

		/// <summary>
		/// Used by ComboSpeedMod to cap projectile speed at 1.4 times the table speed.
		/// </summary>
		const float MAX_SPEED_MOD = 1.4f;
		/// <summary>
		/// Radius of the three slots around the hero. A block counts as a star when the
		/// projectile's distance differs from this by no more than its StarTolerance.
		/// </summary>
		const float STAR_DISTANCE = 2.65f;
		const float PROJ_SPAWN_RADIUS = 16f;
		const float TRAINER_PARRY_REQUIRED = 7f;
		/// <summary>
		/// Spawn angles in degrees. Update matches a rounded projectile angle of 0 to a Back strike
		/// and slot 0, 90 or 270 to Up and slot 1, and 180 to the front strike and slot 2.
		/// </summary>
		readonly float[] angles = { 180f, 90f, 0f };

		[SerializeField] AnimationCurve intervalCurve;
		[SerializeField] AnimationCurve[] boomerangCurves;
		[SerializeField] GameObject prefabSlot;
		[SerializeField] DummyMelee prefabDummy;

		/// <summary>
		/// Trainer attack speed, interpolated through ByRatio by Difficulty.
		/// </summary>
		Couple trainerAtkSpeed = new Couple(0.9f, 1.2f);

		ProjectileMeleeSpawner projSpawner;
		WaveSystem<WaveType> wave;

		RhythmSlot[] slots;
		int angleIndex;
		int trainerAtkDirection;
		bool prevSpawnSkipped;
		int currChain;
		int trainerParryChain;
		HeroMelee heroMelee;
		Pool<Projectile> projPool;
		Pool<Projectile> halfApplePool;
		Projectile.Factory projFactory;
		TrainerMelee[] trainers;

		/// <summary>
		/// 1 + combo/500, clamped: combo 100 gives 1.2, and from combo 200 on the value stays at
		/// 1.4.
		/// </summary>
		float ComboSpeedMod
		{
			get { return Mathf.Clamp(1f + Combo / 500f, 1f, MAX_SPEED_MOD); }
		}

		/// <summary>
		/// Uses progress, which the base Init sets, to build the wave system, so the base injection
		/// must already have run. It also places the hero and the trainers and creates the three
		/// star slots.
		/// </summary>
		[Inject]
		void Init(TrainerMelee trainer1,
			TrainerMelee trainer2,
			TrainerMelee trainer3,
			TrainerMelee trainer4,
			HeroMelee heroMelee,
			Pool<Projectile> projPool,
			Pool<Projectile> halfApplePool,
			[Inject(Id = "ProjectileTraining")] Projectile.Factory projFactory,
			Timer timer)
		{
			this.heroMelee = heroMelee;
			this.projPool = projPool;
			this.halfApplePool = halfApplePool;
			this.projFactory = projFactory;

			trainers = new TrainerMelee[] { trainer1, trainer2, trainer3, trainer4 };

			type = MainStats.Melee;

			heroMelee.Display.Set(transform, TrainingData.HeroPos(type), Vector3.one * TrainingData.HeroScale(type), -999.9f);
			foreach (var trainer in trainers) {
				// A trainer's "actionHit" animation event is what makes its attack land as a Miss.
				trainer.Anim.AddEventAction("actionHit", onTrainerHit);
				trainer.Anim.AddEventAction("back", onTrainerBack);
				trainer.Display.Set(transform, TrainingData.HeroPos(type), Vector3.one * TrainingData.HeroScale(type), -999.9f);
			}
			timer.Display.Set(transform);

			wave = new WaveSystem<WaveType>(progress, timer, intervalCurve);
			wave.SetupInterval(400, 0.366f, 0.1f);

			projSpawner = new ProjectileMeleeSpawner();
			projSpawner.Set(this, this.projPool, PROJ_SPAWN_RADIUS);

			{
				// Slots are ordered left, up, right. Update indexes them both by
				// (int)AttackDirection and by strike direction, so the enum order must match.
				slots = new RhythmSlot[3];
				for (int i = 0; i < 3; ++i) {
					slots[i] = Instantiate(prefabSlot).GetComponent<RhythmSlot>();
					slots[i].transform.SetParent(transform);
				}
				slots[0].transform.position = this.heroMelee.Center + Vector2.left * STAR_DISTANCE;
				slots[1].transform.position = this.heroMelee.Center + Vector2.up * STAR_DISTANCE;
				slots[2].transform.position = this.heroMelee.Center + Vector2.right * STAR_DISTANCE;
			}
		}

		/// <summary>
		/// Random starting indices keep the first spawn angle and the first trainer direction from
		/// being fixed. StarPosition defaults to the hero centre for Score calls without a
		/// position.
		/// </summary>
		protected override void Start()
		{
			base.Start();

			addWaveData();

			projPool.Set(projFactory, "Projectiles Pool", transform);
			halfApplePool.Set(projFactory, "Half Apple Pool", transform);

			angleIndex = Random.Range(0, angles.Length);
			trainerAtkDirection = Random.Range(0, SGUtils.EnumToArray<TrainerMelee.AtkDirection>().Length);
			StarPosition = heroMelee.Center;
		}

		void addWaveData()
		{
			wave.Pool.Add(WaveType.Apple, new WaveData(0, () => spawn(), ProjId.Apple)
				.SetInterval(1.6f, 0.16f, 0.5f)
			.SetLength(new Rand(15f, 25f, 50f)));

			wave.Pool.Add(WaveType.Shuriken, new WaveData(1, () => spawn(), ProjId.Shuriken)
				.SetInterval(0.5f, 0.12f, 0.3f)
				.SetLength(new Rand(3f, 3f, 5f)).SetLoop(new Rand(3f, 3f, 6f))
				.SetDelay(0.7f, 0.8f)
				.SetSound("WaveShuriken"));

			wave.Pool.Add(WaveType.AppleMagic, new WaveData(2, () => spawn(), ProjId.AppleMagic)
				.SetInterval(1.9f, 0.2f, 0.7f)
				.SetLength(new Rand(12f, 20f, 50f))
				.SetDelay(0f, -4f, 1.5f));

			wave.Pool.Add(WaveType.Trainer, new WaveData(3, () => spawnTrainer())
				.SetInterval(1.75f, 0.35f, 1.35f)
				.SetLength(new Rand(8f, PROJ_SPAWN_RADIUS, 30f))
				.SetDelay(0f, 0.5f, 0.25f)
				.SetSound("WavePupset"));
		}

		/// <summary>
		/// A blocked projectile plays its sounds and a hit particle (Hit2 for a star); a projectile
		/// reaching the hero plays a small hit. A blocked apple leaves a non-colliding half-apple
		/// copy, drawn at sorting order 0 and scaled to 92%.
		/// </summary>
		void displayHitFx(Projectile p, bool heroGetHit, bool star = false)
		{
			if (!heroGetHit) {
				ProjectileData.PlaySounds(p.Id);
				Sfx.Play("ImpactNeat");

				Particles.Play((star) ? ParticleId.Hit2 : ParticleId.Hit3, p.transform.position);
			}
			else {
				Particles.Play(ParticleId.HitSmall, p.transform.position);
			}

			if (p.Id == ProjId.Apple || p.Id == ProjId.AppleMagic) {
				if (!heroGetHit) {
					var pp = halfApplePool.Draw();
					pp.Set(p.transform.position, ProjId.AppleHalf);
					pp.Clone(p);
					pp.Collide(false);
					pp.Sprite.sortingOrder = 0;
					pp.transform.localScale *= 92f / 100f;
				}
			}

			var particleSys =
				Particles.Play(ProjectileData.Get(p.Id).Impactparticles, p.transform.position)
					.SetScale(ProjectileData.Get(p.Id).ParticlesScale * 1.6f);
			// The impact particles face back along the projectile: angle 0 gives x 180 and 90
			// gives 270, while 270 uses -90 instead of 450.
			var eulerAngles = new Vector3((p.Angle.z != 270f) ? p.Angle.z + 180f : -90f, -270f, 0f);
			particleSys.transform.rotation = Quaternion.Euler(eulerAngles);
		}

		/// <summary>
		/// After the shared miss handling, the hero plays its hit reaction and every trainer is
		/// flagged. The wave is reset with true only during a Trainer wave while the best stored
		/// parry chain is below 7.
		/// </summary>
		public override void Miss()
		{
			base.Miss();

			heroMelee.GetHit();
			foreach (var trainer in trainers) {
				trainer.HeroGotHit = true;
			}

			bool reset = wave.WaveType == WaveType.Trainer && GameStats.Get(GameStatsId.TrainerParryChain) < TRAINER_PARRY_REQUIRED;

			wave.Reset(reset);
			trainerParryChain = 0;
		}

		void onTrainerBack()
		{
		}

		void onTrainerHit()
		{
			Miss();
		}

		/// <summary>
		/// Only a star projectile leaving the screen breaks the star combo; other projectiles leave
		/// silently.
		/// </summary>
		public override void OnProjOutOfScreen(Projectile p)
		{
			if (p.Id == ProjId.Star) {
				BreakStarCombo();
			}
		}

		/// <summary>
		/// A golden apple reaching the hero is not a miss.
		/// </summary>
		public override void OnProjHitHero(Projectile p)
		{
			if (p.Id != ProjId.AppleGolden) {
				Miss();
				displayHitFx(p, heroGetHit: true);
			}
		}

		/// <summary>
		/// Disables collision on every pooled projectile and stops the waves so nothing can score
		/// or miss during the pause.
		/// </summary>
		public override void pauseForTuto()
		{
			base.pauseForTuto();

			foreach (var p in projPool.Items) {
				p.Collide(false);
			}
			wave.Stop();
		}

		/// <summary>
		/// -1 disables chaining. Otherwise a spawn is skipped once the chain reaches chainMax, or
		/// on a coin flip once the chain has started; skipping restarts the chain. With chainMax 2:
		/// spawn (chain 1), a coin flip decides the next one (chain 2), then a forced skip. The
		/// wave entries call spawn() without an argument, so they never skip.
		/// </summary>
		bool preventChain(int chainMax)
		{
			if (chainMax != -1) {
				if ((currChain >= chainMax) || (currChain > 0 && Maths.FlipCoin)) {
					currChain = 0;
					return true;
				}
				currChain++;
			}
			return false;
		}

		void spawn(int chainMax = -1)
		{
			if (preventChain(chainMax)) {
				return;
			}

			angleIndex = Maths.PreventSameIndex(angleIndex, angles.Length);
			// Speed is the table speed times ComboSpeedMod: at combo 100, a speed of 13 becomes
			// 15.6.
			projSpawner.Spawn(wave.WaveType, wave.CurrProjData, data[wave.CurrProjData.Type].Speed * ComboSpeedMod,
				heroMelee.Center, angles[angleIndex]);

			if (wave.CurrProjData.Type == ProjId.Shuriken) {
				// Stereo pan follows the angle index: index 0 pans to -1, 1 to centre, and 2 to
				// +1.
				Sfx.Play("SwingShort" + 1, pitch: 2f).ActingVariation.VarAudio.panStereo = (angleIndex - 1);
			}
		}

		/// <summary>
		/// Only the first available trainer attacks, and only one per call; if none is available,
		/// the call does nothing.
		/// </summary>
		void spawnTrainer()
		{
			foreach (var trainer in trainers) {
				if (!trainer.Available) {
					continue;
				}

				trainerAtkDirection = Maths.PreventSameIndex(trainerAtkDirection,
					SGUtils.EnumToArray<TrainerMelee.AtkDirection>().Length);
				trainer.Attack(trainerAtkDirection, trainerAtkSpeed.ByRatio(Difficulty));

				break;
			}
		}

		/// <summary>
		/// Chains restart with each session, and the wave pool takes the hero's current rank before
		/// the wave starts.
		/// </summary>
		public override void start()
		{
			base.start();

			currChain = 0;
			trainerParryChain = 0;

			foreach (var slot in slots) {
				slot.show();
			}

			heroMelee.SetActive(true);

			wave.Pool.Rank = Rank;
			wave.Start();
		}

		public override void stop()
		{
			base.stop();

			foreach (var slot in slots) {
				slot.hide();
			}
			foreach (TrainerMelee trainer in trainers) {
				trainer.Stop();
			}
			projSpawner.Clear();
			heroMelee.SetActive(false);

			wave.Stop();
		}

		/// <summary>
		/// Snaps the projectile onto the slot so the star shows exactly on the ring.
		/// </summary>
		void showStar(Projectile proj, int limitIndex)
		{
			slots[limitIndex].DisplayStar();
			proj.GetComponent<SpriteFlasher>().Flash();
			proj.transform.position = slots[limitIndex].transform.position;
		}

		/// <summary>
		/// The checks run only while the hero is striking. Trainer and strike directions are
		/// compared through their Str() text, so two different enums can match. Each matching
		/// trainer in the same frame scores its own star.
		/// </summary>
		protected override void Update()
		{
			base.Update();

			if (!heroMelee.Hitting) {
				return;
			}

			foreach (var trainer in trainers) {
				if (trainer.CanGetBlocked && heroMelee.HitDirection.Str() == trainer.AttackDirection.Str()) {
					// The parry star and its particles appear at the slot indexed by the attack
					// direction.
					var slot = slots[(int)trainer.AttackDirection];
					Score(true, slot.transform.position, 50 / 100f);
					trainer.GetParried();

					trainerParryChain++;
					GameStats.StoreMax(GameStatsId.TrainerParryChain, trainerParryChain);

					heroMelee.Parry();
					slot.DisplayStar();
					Particles.Play(ParticleId.Hit4, slot.transform.position);
				}
			}

			foreach (var proj in projPool.Items) {
				if (!proj.enabled) {
					continue;
				}

				// Only enabled projectiles inside their HitableDistance can be blocked, and only
				// by a strike in the matching direction.
				float distance = Vector2.Distance(heroMelee.Center, proj.transform.position);
				if (distance < data[proj.Id].HitableDistance) {
					int projAngle = Mathf.RoundToInt(proj.Angle.z);

					bool tryingToBlockProjBack = (heroMelee.HitDirection == Combat.Direction.Back) && (projAngle == 0);
					bool tryingToBlockProjTop = (heroMelee.HitDirection == Combat.Direction.Up) && ((projAngle == 90) || (projAngle == 270));
					bool tryingToBlockProjFront = (heroMelee.HitDirection == 0) && (projAngle == 180);
					if (tryingToBlockProjBack || tryingToBlockProjTop || tryingToBlockProjFront) {
						bool starring = Mathf.Abs(distance - STAR_DISTANCE) <= data[proj.Id].StarTolerance;

						if (starring) {
							if (tryingToBlockProjBack) {
								showStar(proj, 0);
							}
							if (tryingToBlockProjTop) {
								showStar(proj, 1);
							}
							if (tryingToBlockProjFront) {
								showStar(proj, 2);
							}
						}
						else {
							BreakStarCombo();
						}

						// The score is sent after the star check, so a block off the ring counts
						// as a plain hit after the star combo has already been broken.
						Score(starring, proj.transform.position, 50 / 100f);
						proj.Collide(false, true);
						displayHitFx(proj, false, starring);
					}
				}
			}
		}
	}
}
