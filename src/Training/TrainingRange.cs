/*
 * Runs the ranged training. Targets are drawn from pools, grouped into waves, shot with the hero's
 * bow and scored through the base TrainingManager. Init sets up the pools and the static screen
 * limits used by every TargetBase. Start wires the parallax and the bow, then builds the wave
 * table. On start the wave system begins at the manager's rank and calls createWave, which spawns
 * either a coin burst or a wave of one target type. Targets report hits and misses through events.
 * A miss clears all targets and restarts the wave, and stop returns everything to the pools.
 */
using System;
using UnityEngine;
using TorsaRen;
using TorsaRen.UI;
using DG.Tweening;
using Zenject;
using Hero;

namespace Training
{
    public class TrainingRange : TrainingManager
    {
        [SerializeField] private AnimationCurve sizeByDepth;
        [SerializeField] private AnimationCurve intervalCurve;
        [SerializeField] private Transform limitBotR;
        [SerializeField] private Transform limitBotL;
        [SerializeField] private Transform limitTopL;
        [SerializeField] private Transform limitTopR;
        [SerializeField] private SGBehaviour arrowContainer;
        [SerializeField] private SGBehaviour targetContainer;

        private ComplexRandom coinChance = new ComplexRandom(20, 10, 100);
        private WaveSystemWait<WaveType, TargetBase> wave;
        private HeroBow heroBow;
        private FollowMouse crosshair;
        private Pool<TargetCoin> coinPool;
        private Pool<TargetDummy> dummyPool;
        private Pool<TargetGround> groundPool;
        private Pool<TargetExtent> extentPool;
        private Pool<TargetRotate> rotatePool;
        private Pool<TargetRoll> rollPool;
        /// <summary>
        /// Member names must match TargetBase.Type members, because createWave converts the wave
        /// type by its string.
        /// </summary>
        private enum WaveType { Ground, Dummy, Extent, Roll, Oscilate, Rotate, RotateOscilate }

        [Inject]
        private void Init(
            HeroBow heroBow,
            [Inject(Id = "crosshair")] FollowMouse crosshair,
            Pool<TargetGround> groundPool,
            Pool<TargetCoin> coinPool,
            Pool<TargetDummy> dummyPool,
            Pool<TargetExtent> extentPool,
            Pool<TargetRotate> rotatePool,
            Pool<TargetRoll> rollPool,
            TargetGround.Factory groundFact,
            TargetCoin.Factory coinFact,
            TargetDummy.Factory dummyFact,
            TargetExtent.Factory extentFact,
            TargetRotate.Factory rotateFact,
            TargetRoll.Factory rollFact)
        {
            this.heroBow = heroBow;
            this.crosshair = crosshair;

            this.coinPool = coinPool;
            this.dummyPool = dummyPool;
            this.groundPool = groundPool;
            this.extentPool = extentPool;
            this.rotatePool = rotatePool;
            this.rollPool = rollPool;

            // The TargetBase limits and scale curve are static, so setting them here applies to
            // every target.
            type = MainStats.Range;
            TargetBase.BotL = limitBotL;
            TargetBase.BotR = limitBotR;
            TargetBase.TopL = limitTopL;
            TargetBase.TopR = limitTopR;
            TargetBase.ScaleByDepth = sizeByDepth;
            coinPool.Set(coinFact, "TargetCoin Pool", targetContainer.transform);
            dummyPool.Set(dummyFact, "TargetDummy Pool", targetContainer.transform);
            groundPool.Set(groundFact, "TargetGround Pool", targetContainer.transform);
            extentPool.Set(extentFact, "Extent Pool", targetContainer.transform);
            rotatePool.Set(rotateFact, "Rotate Pool", targetContainer.transform);
            rollPool.Set(rollFact, "Roll Pool", targetContainer.transform);
        }

        protected override void Start()
        {
            base.Start();

            paralax.AddLayers(0.1f, targetContainer);
            paralax.AddLayers(0.1f, arrowContainer);

            heroBow.ArrowContainer = arrowContainer;
            heroBow.Display.Set(transform, Vector3.zero, Vector3.zero, -999.9f, true);

            crosshair.transform.SetParent(transform);

            addWaveData();
        }

        private void addWaveData()
        {
            wave = new WaveSystemWait<WaveType, TargetBase>(progress, 0.4f);

            // Each wave type gets a spawner that calls createWave with its minimum count and its
            // burst maximum.
            wave.Pool.Add(WaveType.Ground, new WaveDataWait(0, () => createWave(4, 5)));
            wave.Pool.Add(WaveType.Dummy, new WaveDataWait(1, () => createWave(7, 13)));
            wave.Pool.Add(WaveType.Extent, new WaveDataWait(2, () => createWave(3, 4)));
            wave.Pool.Add(WaveType.Roll, new WaveDataWait(2, () => createWave(4, 6)));
            wave.Pool.Add(WaveType.Oscilate, new WaveDataWait(3, () => createWave(3, 3)));
            wave.Pool.Add(WaveType.Rotate, new WaveDataWait(4, () => createWave(2, 4)));
            wave.Pool.Add(WaveType.RotateOscilate, new WaveDataWait(4, () => createWave(2, 3)));
        }

        private void createWave(int nbMin, int nbMaxInBurst)
        {
            float delayFromCoin;
            // When the flip is false, coinChance decides whether a coin burst replaces this wave.
            bool coin = Maths.FlipCoin;
            if (!coin && coinChance.Try())
            {
                // Burst size grows with pool rank. Example: at rank 3 the float bound is 1 + 2 =
                // 3, so truncation gives 1 or 2, and 3 only at the exact bound.
                int nb = (int)UnityEngine.Random.Range(1, 1 + wave.Pool.Rank / 1.5f);
                // The tagged tween is killed before a new one is scheduled, so at most one delayed
                // wave is pending.
                DOTween.Kill("TweenDelayedCallSpawn");
                for (int i = 0; i < nb; i++)
                {
                    createTarget(TargetBase.Type.Coin);
                }
                // After five seconds the same wave is retried with the same sizes.
                DOVirtual.DelayedCall(5, () => createWave(nbMin, nbMaxInBurst)).SetId("TweenDelayedCallSpawn");
                return;
            }
            TargetBase.Type wType = SGExtString.ToEnum<TargetBase.Type>(SGExtObject.Str(wave.WaveType));
            int nbTargetInWave;
            // Dummy waves, and any wave when the flip came up true, spawn an evenly spaced burst
            // sized by DifficultyHalf. Example: Dummy 7 to 13 at 0.5 gives 7 + 3 = 10 targets,
            // 0.12 s apart.
            if (coin || wType == TargetBase.Type.Dummy)
            {
                delayFromCoin = 0.12f;
                nbTargetInWave = nbMin + (int)((nbMaxInBurst - nbMin) * DifficultyHalf);
            }
            else
            {
                // Other waves use the type's initial spawn delay, cut by up to 0.4 s with
                // difficulty. The integer Random.Range excludes its maximum, so at difficulty 0
                // this gives 6 to 9 targets.
                delayFromCoin = TargetData.Get(wType).DelaySpawnInit - Difficulty * 0.4f;
                nbTargetInWave = UnityEngine.Random.Range(6, 10 + (int)(10 * Difficulty));
            }
            for (int i = 0; i < nbTargetInWave; i++)
            {
                createTarget(wType, i * delayFromCoin);
            }
        }


        private void createTarget(TargetBase.Type type, float delay = 0.0f)
        {
            TargetBase target = null;
            if (type == TargetBase.Type.Ground)
                target = groundPool.Draw();
            else if (type == TargetBase.Type.Dummy)
                target = dummyPool.Draw();
            else if (type == TargetBase.Type.Coin)
                target = coinPool.Draw();
            else if (type == TargetBase.Type.Extent || type == TargetBase.Type.Oscilate)
                target = extentPool.Draw().SetMove(type, Maths.Rand, Difficulty);
            else if (type == TargetBase.Type.Rotate || type == TargetBase.Type.RotateOscilate)
                target = rotatePool.Draw().SetMove(type, Difficulty);
            else if (type == TargetBase.Type.Roll)
                target = rollPool.Draw();
            // Coins are kept out of the wave members; Miss makes them disappear separately.
            if (type != TargetBase.Type.Coin)
                wave.AddMember(target);
            target.Spawn(type, delay);

            // Handlers are removed before being added, so a reused pooled target is never
            // subscribed twice.
            target.OnGetScored -= OnTargetGetScored;
            target.OnMiss -= Miss;
            target.OnGetScored += OnTargetGetScored;
            target.OnMiss += Miss;
        }

        private void forgetAllTarget()
        {
            foreach (var target in coinPool.Items)
            {
                forgetTarget(target);
            }
            foreach (var target in dummyPool.Items)
            {
                forgetTarget(target);
            }
            foreach (var target in groundPool.Items)
            {
                forgetTarget(target);
            }
            foreach (var target in extentPool.Items)
            {
                forgetTarget(target);
            }
            foreach (var target in rotatePool.Items)
            {
                forgetTarget(target);
            }
            foreach (var target in rollPool.Items)
            {
                forgetTarget(target);
            }
        }

        private void forgetTarget(TargetBase target)
        {
            wave.RemoveMember(target);
            target.OnGetScored -= OnTargetGetScored;
            target.OnMiss -= Miss;
        }

        public override void Miss()
        {
            base.Miss();
            // A miss makes every wave target and coin disappear, drops all subscriptions, cancels
            // a pending coin retry and restarts the wave.
            foreach (var target in wave.Members)
            {
                target.ForceDisappear();
            }
            foreach (var target in coinPool.Items)
            {
                target.ForceDisappear();
            }
            forgetAllTarget();
            DOTween.Kill("TweenDelayedCallSpawn");
            wave.Start();
        }

        private void OnTargetGetScored(TargetBase target, bool star, float starScale = 1)
        {
            Score(star, target.GetStarPos(), starScale);
            // Coins score but are not wave members, so only other targets are released and checked
            // for wave completion.
            if (target is not TargetCoin)
            {
                forgetTarget(target);
                wave.CheckWaveComplete();
            }
        }

        public override void Score(bool star, Vector3 starPos = default, float starScale = 1)
        {
            base.Score(star, starPos, starScale);
            // A hit without a star breaks the star combo.
            if (!star)
            {
                BreakStarCombo();
            }
        }

        public override void start()
        {
            base.start();
            // The system cursor is hidden while the crosshair is shown.
            Cursor.visible = false;
            heroBow.gameObject.SetActive(true);

            crosshair.gameObject.SetActive(true);
            // The wave pool follows the manager's rank, which also sets the size of coin bursts.
            wave.Pool.Rank = Rank;
            wave.Start();
        }

        public override void stop()
        {
            base.stop();

            Cursor.visible = true;
            heroBow.stop();
            heroBow.gameObject.SetActive(false);
            
            crosshair.gameObject.SetActive(false);
            // Targets are detached before the pools are cleared, and the pending delayed spawn is
            // killed, so no wave starts after stop.
            forgetAllTarget();
            coinPool.Clear();
            dummyPool.Clear();
            groundPool.Clear();
            extentPool.Clear();
            rotatePool.Clear();
            rollPool.Clear();
            DOTween.Kill("TweenDelayedCallSpawn");
            wave.Stop();
        }

        protected override void Update()
        {
            base.Update();
            // The crosshair is hidden while the game is paused.
            crosshair.gameObject.SetActive(!GlobalManager.GamePaused);
        }
    }
}
