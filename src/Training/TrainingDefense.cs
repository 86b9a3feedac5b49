/*
 * Runs a defense training session in which projectiles are spawned around the hero's center, and
 * the hero either collects stars or gets hit by other projectiles. Init stores the injected
 * dependencies, places the displays, and builds the wave system and the projectile spawner. Start
 * registers the wave patterns, each pairing a spawn callback with interval, delay, length, loop
 * and angle settings. start subscribes onWaveCreated and starts the waves; stop reverses this. The
 * spiral patterns share angleCurr and angleInterval, which are set for each wave and advanced on
 * each spawn.
 */
using System;
using UnityEngine;
using Zenject;
using TorsaRen; using Maths = TorsaRen.Maths;

namespace Training
{
    public class TrainingDefense : TrainingManager
    {
        private const float ProjRadius = 9;

        [SerializeField]
        private AnimationCurve intervalCurve = null;

        private ProjectileDefenseSpawner<WaveType> projSpawner;
        private WaveSystem<WaveType> wave;

        private float angleCurr;
        private float angleInterval;

        private Hero.HeroDefense heroDefense;

        private Pool<Projectile> projPool;
        private Projectile.Factory projFactory;

        private bool justSpawnedStar;

        [Inject]
        private void Init(Hero.HeroDefense heroDefense, Pool<Projectile> projPool, [Inject (Id = "ProjectileTraining")] Projectile.Factory projFactory, Timer timer)
        {
            this.heroDefense = heroDefense;
            this.projPool = projPool;
            this.projFactory = projFactory;

            // type must be assigned first, because the next line looks up the hero position and
            // scale by it.
            this.type = Hero.MainStats.Defense;
            this.heroDefense.Display.Set(transform, TrainingData.HeroPos(this.type), Vector3.one * TrainingData.HeroScale(type), -999.9f);
            timer.Display.Set(transform, Vector3.zero, Vector3.zero, -999.9f);

            wave = new WaveSystem<WaveType>(this.progress, timer, intervalCurve);
            wave.SetupInterval(400, 0.35f, 0.13f);

            projSpawner = new ProjectileDefenseSpawner<WaveType>();
            projSpawner.Set(this, this.projPool, ProjRadius);
        }

        protected override void Start()
        {
            base.Start();

            addWaveData();

            this.projPool.Set(this.projFactory, "Projectiles Pool", transform);

            // Stars are placed relative to the hero's center.
            this.StarPosition = heroDefense.Center;
        }

        private void addWaveData()
        {
            // Random and RandomRifle both use spawnRandom and differ only in the last SetInterval
            // argument and their length ranges.
            this.wave.Pool.Add(WaveType.Random, new WaveData(0, () => spawnRandom(), ProjId.Apple).SetInterval(1, -1, -1, 1).SetLength(new Rand(10, 15, 40)));
            this.wave.Pool.Add(WaveType.RandomRifle, new WaveData(0, () => spawnRandom(), ProjId.Apple).SetInterval(1, -1, -1, 0).SetLength(new Rand(8, 15, 20)));

            // SpiralSmall, Fast90, Fast180 and SpiralLarge pass false, so these patterns never add
            // stars.
            this.wave.Pool.Add(WaveType.SpiralSmall, new WaveData(0, () => spawnSpirale(false), ProjId.Apple).SetInterval(0.5f, 0.13f, 0.5f, 0).SetDelay(0.15f, 0.3f, 0.05f).SetLength(new Rand(3, 4, 6)).SetLoop(new Rand(1, 2, 4)).SetAngle(true, 0, new Rand(30, 40, 50)));

            this.wave.Pool.Add(WaveType.Fast90, new WaveData(1, () => spawnSpirale(false), ProjId.Shuriken).SetInterval(0.8f, 0.13f, 0.23f, 0).SetDelay(0.3f, 0.6f, 0).SetLength(new Rand(3, 4, 6)).SetLoop(new Rand(1, 2, 4)).SetAngle(true, 0, new Rand(75, 75, 90)));
            this.wave.Pool.Add(WaveType.Fast180, new WaveData(1, () => spawnSpirale(false), ProjId.Shuriken).SetInterval(0.8f, 0.26f, 0.3f, 0).SetDelay(0.3f, 0.6f, 0).SetLength(new Rand(3, 3, 3)).SetLoop(new Rand(1, 2, 4)).SetAngle(true, 0, new Rand(180, 180, 180)));

            this.wave.Pool.Add(WaveType.Spirale, new WaveData(2, () => spawnSpirale(), ProjId.Apple).SetInterval(0.7f, 0f, 0.40f, 0).SetDelay(0f, 0.3f, 0.05f).SetLength(new Rand(10, 15, 50)).SetAngle(true, 0, new Rand(30, 35, 55)));
            this.wave.Pool.Add(WaveType.SpiraleBroken, new WaveData(2, () => spawnSpirale(), ProjId.Apple).SetInterval(0.75f, 0, 0.40f, 0).SetDelay(0, 0.3f, 0.2f).SetLength(new Rand(10, 20, 30)).SetLoop(new Rand(3, 4, 8)).SetAngle(false, -1, new Rand(30, 35, 55)));
            this.wave.Pool.Add(WaveType.SpiralLarge, new WaveData(3, () => spawnSpirale(false), ProjId.Apple).SetInterval(0.8f, 0.13f, 0.23f, 0).SetDelay(0, 0.3f, 0.16f).SetLength(new Rand(5, 8, 20)).SetLoop(new Rand(1, 2, 5)).SetAngle(false, -1, new Rand(55, 70, 80)));

            this.wave.Pool.Add(WaveType.SpiralFast, new WaveData(4, () => spawnSpirale(), ProjId.Apple).SetInterval(0.35f, 0f, 0.36f, 0).SetDelay(0.58f, 0.3f, 0.05f).SetLength(new Rand(10, 10, 10)).SetLoop(new Rand(0, 2, 5)).SetAngle(true, 0, new Rand(25, 25, 30)));
        }

        public override void Miss()
        {
            base.Miss();

            // A miss makes the hero take a hit and restarts the wave system through Reset.
            heroDefense.GetHit(false);
            wave.Reset();
        }

        public override void OnProjHitHero(Projectile proj)
        {
            // A star reaching the hero scores. Any other projectile that reaches the hero counts
            // as a miss.
            if (proj.Id == ProjId.Star)
            {
                Particles.Play(ParticleId.CollectStar, heroDefense.Center);
                this.Score(true, this.transform.position, 0.9f);
            }
            else this.Miss();
        }
        public override void OnProjDestroyed(Projectile proj)
        {
            // A star destroyed before reaching the hero breaks the star combo. Any other destroyed
            // projectile calls Score(false).
            if (proj.Id == ProjId.Star)
                this.BreakStarCombo();
            else this.Score(false);
        }

        public void onWaveCreated()
        {
            // For example, if the previous interval was -35, dirPrev is -1. With AngleDirection -1
            // and a new magnitude of 40, the result is 40 * (-1 * -1) = 40, so the spin reverses.
            // When either sign is zero, as on the first wave, when angleInterval is still 0, a
            // random sign is used instead.
            float dirPrev = Maths.GetSign(angleInterval);
            angleInterval = wave.Data.Angle.GetRand(Combo);
            angleInterval *= dirPrev != 0 && wave.Data.AngleDirection != 0 ? wave.Data.AngleDirection * dirPrev : Maths.RandSign;
            // Unless AngleInitRand is set, the new wave continues from the angle where the
            // previous wave stopped.
            angleCurr = wave.Data.AngleInitRand ? Maths.RandAngle : angleCurr;
        }

        public override void pauseForTuto()
        {
            base.pauseForTuto();

            wave.Stop();
        }

        private void spawnRandom(bool withStar = true)
        {
            // Each spawn has a 30% chance to be a star.
            bool isStar = withStar && Maths.Rand < 0.3f;
            // The first regular spawn after a star is skipped, and the flag is cleared. As a
            // result, a regular projectile never directly follows a star, although one star can
            // follow another.
            if (!isStar && justSpawnedStar)
            {
                justSpawnedStar = false;
                return;
            }

            var projData = isStar ? ProjectileData.Get(ProjId.Star) : wave.CurrProjData;

            var proj = projSpawner.Spawn(projData, heroDefense.Center, Maths.RandAngle, false);
            // Stars get a smaller collider than other projectiles.
            proj.Collider.radius = proj.Id == ProjId.Star ? 0.2f : 0.5f;

            // Setup star immunity after a star
            justSpawnedStar = isStar;
        }
        private void spawnSpirale(bool withStar = true)
        {

            // Each call spawns at angleCurr and then advances it. For example, with angleCurr 0
            // and interval 35, the projectile spawns at 0 and any star at 215.
            projSpawner.Spawn(wave.CurrProjData, heroDefense.Center, angleCurr, true);
            angleCurr += angleInterval;

            // There is a 20% chance of a star opposite the next spiral angle.
            if (withStar && Maths.Rand < 0.2f)
                projSpawner.Spawn(ProjectileData.Get(ProjId.Star), heroDefense.Center, angleCurr + 180, true);
        }

        public override void start()
        {
            base.start();

            // The cursor stays hidden for the whole session and is shown again in stop.
            Cursor.visible = false;

            // Rank is assigned to the pool before the wave system starts.
            this.wave.Pool.Rank = Rank;
            // The handler is subscribed here and removed in stop, so repeated start and stop calls
            // do not stack handlers.
            this.wave.WaveCreated += onWaveCreated;

            this.heroDefense.SetActive(true);

            this.wave.Start();
        }
        public override void stop()
        {
            base.stop();

            Cursor.visible = true;

            // Projectiles still in flight are cleared when the session ends.
            this.projSpawner.Clear();

            this.heroDefense.SetActive(false);

            this.wave.WaveCreated -= onWaveCreated;
            this.wave.Stop();
        }

        /// <summary>
        /// These values are the keys under which addWaveData registers each pattern in wave.Pool.
        /// </summary>
        private enum WaveType
        {
            Random,
            RandomRifle,
            Fast90, Fast180,
            Spirale, SpiraleBroken, SpiralLarge, SpiralSmall, SpiralFast,
        }
    }
}
