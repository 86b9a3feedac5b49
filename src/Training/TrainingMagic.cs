using DG.Tweening;
using Hero;
using TorsaRen;
using UnityEngine;
using Zenject;

namespace Training
{
	/// <summary>
	/// Magic session: a click casts the SoulceryBall, which follows the mouse. Waves of magic
	/// targets (by rank: still targets and stars, falling targets, rings to cross, circles to go
	/// round, chasers to avoid, then the trainer) are scored when the ball touches them, and each
	/// score renews the ball's life. The ball dying, a falling target lost or a chaser touched is
	/// a miss, which clears the field and restarts the waves.
	/// </summary>
	public class TrainingMagic : TrainingManager
	{
		public static TrainingMagic Instance { get; private set; }

		private enum WaveType { Still, Gravity, Ring, Fill, Chaser, Trainer }

		private WaveSystemWait<WaveType, TargetBase> wave;
		private HeroMagic heroMagic;
		private TrainerMagic trainer;
		private Pool<TargetMagic> stillPool;
		private Pool<TargetStar> starPool;
		private Pool<TargetRing> ringPool;
		private Pool<TargetMagicFill> fillPool;
		private Pool<TargetGravity> gravityPool;
		private Pool<TargetChaser> chaserPool;

		protected override void Awake()
		{
			base.Awake();
			Instance = this;
		}

		[Inject]
		private void Init(HeroMagic heroMagic, TrainerMagic trainer,
			Pool<TargetMagic> stillPool, Pool<TargetStar> starPool, Pool<TargetRing> ringPool,
			Pool<TargetMagicFill> fillPool, Pool<TargetGravity> gravityPool, Pool<TargetChaser> chaserPool,
			TargetMagic.Factory stillFact, TargetStar.FactoryStar starFact, TargetRing.FactoryRing ringFact,
			TargetMagicFill.FactoryMagicFill fillFact, TargetGravity.FactoryGravity gravityFact, TargetChaser.FactoryChaser chaserFact)
		{
			this.heroMagic = heroMagic;
			this.trainer = trainer;
			this.stillPool = stillPool;
			this.starPool = starPool;
			this.ringPool = ringPool;
			this.fillPool = fillPool;
			this.gravityPool = gravityPool;
			this.chaserPool = chaserPool;

			type = MainStats.Magic;
			heroMagic.Display.Set(transform, TrainingData.HeroPos(type), Vector3.one * TrainingData.HeroScale(type), -999.9f, true);
			trainer.transform.SetParent(transform);

			stillPool.Set(stillFact, "TargetMagic Pool", transform);
			starPool.Set(starFact, "TargetStar Pool", transform);
			ringPool.Set(ringFact, "TargetRing Pool", transform);
			fillPool.Set(fillFact, "TargetMagicFill Pool", transform);
			gravityPool.Set(gravityFact, "TargetGravity Pool", transform);
			chaserPool.Set(chaserFact, "TargetChaser Pool", transform);

			heroMagic.Ball.OnDie += onBallDie;
			trainer.OnGetScored += onTrainerScored;

			wave = new WaveSystemWait<WaveType, TargetBase>(progress, 0.4f);
			wave.Pool.Add(WaveType.Still, new WaveDataWait(0, () => spawnStill(3 + (int)(4 * Difficulty))));
			wave.Pool.Add(WaveType.Gravity, new WaveDataWait(1, () => spawnGravity(2 + (int)(3 * Difficulty))));
			wave.Pool.Add(WaveType.Ring, new WaveDataWait(2, () => spawnRing(2 + (int)(3 * Difficulty))));
			wave.Pool.Add(WaveType.Fill, new WaveDataWait(3, () => spawnFill(1 + (int)(2 * Difficulty))));
			wave.Pool.Add(WaveType.Chaser, new WaveDataWait(3, spawnChaser));
			wave.Pool.Add(WaveType.Trainer, new WaveDataWait(4, () => trainer.Spawn(3)));
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (heroMagic != null) heroMagic.Ball.OnDie -= onBallDie;
			if (trainer != null) trainer.OnGetScored -= onTrainerScored;
		}

		private static Vector3 randPos()
		{
			return Camera.main.RandomPos(3f, 2f);
		}

		/// <summary>Places, spawns and follows a drawn target as a member of the wave.</summary>
		private T add<T>(T target, TargetBase.Type targetType, Vector3 pos, float delay) where T : TargetBase
		{
			target.transform.position = pos;
			wave.AddMember(target);
			target.Spawn(targetType, delay);
			target.OnGetScored -= onTargetScored;
			target.OnMiss -= Miss;
			target.OnGetScored += onTargetScored;
			target.OnMiss += Miss;
			return target;
		}

		private void spawnStill(int nb)
		{
			for (int i = 0; i < nb; i++)
				add(stillPool.Draw(), TargetBase.Type.Still, randPos(), i * 0.25f);
			// A star now and then, hit for a star score.
			if (Maths.Rand < 0.3f)
				add(starPool.Draw(), TargetBase.Type.Star, randPos(), nb * 0.25f);
		}

		/// <summary>Thrown up from below the screen; lost (a miss) when it falls out again.</summary>
		private void spawnGravity(int nb)
		{
			Camera cam = Camera.main;
			for (int i = 0; i < nb; i++)
			{
				TargetGravity g = gravityPool.Draw();
				g.SetMove(new Vector2(Random.Range(-3f, 3f), Random.Range(14f, 18f)));
				add(g, TargetBase.Type.Gravity, new Vector3(Random.Range(cam.Left() + 3, cam.Right() - 3), cam.Bottom() - 1), i * 0.6f);
			}
		}

		private void spawnRing(int nb)
		{
			for (int i = 0; i < nb; i++)
			{
				TargetRing r = ringPool.Draw();
				r.transform.rotation = Quaternion.Euler(0, 0, Random.Range(0f, 180f));
				add(r, TargetBase.Type.Ring, randPos(), i * 0.25f);
			}
		}

		private void spawnFill(int nb)
		{
			for (int i = 0; i < nb; i++)
				add(fillPool.Draw(), TargetBase.Type.Fill, randPos(), i * 0.25f);
		}

		/// <summary>Still targets with a chaser crossing the screen: touching it kills the ball, letting it escape scores a star.</summary>
		private void spawnChaser()
		{
			spawnStill(3);
			Camera cam = Camera.main;
			bool fromLeft = Maths.FlipCoin;
			Vector3 pos = new Vector3(fromLeft ? cam.Left() + 0.5f : cam.Right() - 0.5f, Random.Range(cam.Bottom() + 2, cam.Top() - 2));
			add(chaserPool.Draw(), TargetBase.Type.Chaser, pos, 0).SetMove(Difficulty);
		}

		private void onTargetScored(TargetBase target, bool star, float starScale = 1)
		{
			Score(star, target.GetStarPos(), starScale);
			heroMagic.Ball.Renew();
			forget(target);
			wave.CheckWaveComplete();
		}

		private void onTrainerScored()
		{
			Score(true, trainer.transform.position);
			heroMagic.Ball.Renew();
			wave.Continue();
		}

		private void onBallDie()
		{
			if (enabled)
				Miss();
		}

		private void forget(TargetBase target)
		{
			wave.RemoveMember(target);
			target.OnGetScored -= onTargetScored;
			target.OnMiss -= Miss;
		}

		private void clear()
		{
			foreach (TargetBase target in wave.Members.ToArray())
			{
				target.ForceDisappear();
				forget(target);
			}
			trainer.gameObject.SetActive(false);
		}

		public override void Miss()
		{
			base.Miss();
			clear();
			wave.Start();
		}

		public override void start()
		{
			base.start();
			heroMagic.SetActive(true);
			wave.Pool.Rank = Rank;
			wave.Start();
		}

		public override void stop()
		{
			base.stop();
			if (heroMagic.Ball.Alive) heroMagic.Ball.Die(false);
			heroMagic.SetActive(false);
			wave.Stop();
			clear();
			stillPool.Clear();
			starPool.Clear();
			ringPool.Clear();
			fillPool.Clear();
			gravityPool.Clear();
			chaserPool.Clear();
		}

		protected override void Update()
		{
			base.Update();
			// A click casts the ball when none is alive.
			if (Input.GetMouseButtonDown(0) && !GlobalManager.GamePaused)
				heroMagic.TryCast();
		}
	}
}
