/*
 * Drives a hooked fish's pull: a repeating timer picks a new target speed and interval on each
 * tick, FixedUpdate eases CurrSpeed toward that target, and a growing random chance sometimes
 * makes the fish force at full Power. Set must be called before StartStruggle to load the data,
 * animation and first speed; Stop resets the struggle state and disables the component.
 */
using System;
using DG.Tweening;
using TorsaRen;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Fishing
{
    #region Catch

    public class Catch : SGBehaviour
    {
        private float speedVariationRate, speedMalus;
        private int timeForced;
        /// <summary>
        /// Chance of a forcing burst; Set resets it and raises it by 30, and CheckHasForced raises
        /// it by 100.
        /// </summary>
        private readonly ComplexRandom forcingChance = new ComplexRandom(10, 20, 100);
        private Timer timer;

        public CatchDataStru Data { get; private set; }

        public float Power => Data.Power;

        public CatchId Id { get; private set; }

        public float CurrSpeed { get; private set; }

        public float NextSpeed { get; private set; }

        public SGAnimation Anim { get; private set; }

        public bool Forcing { get; private set; }

        protected override void Awake () {
            base.Awake();

            Display.Set(null, default(Vector3), default(Vector3), -999.9f, true);
        }

        #region Init

        [Zenject.Inject]
        private void Init (Timer timer, SGAnimation anim) {
            this.timer = timer;
            Anim = anim;
            timer.Set(transform, 2, -1, 0);
        }

        #endregion Init

        protected override void Start () {
            base.Start();

            timer.OnIncrease += computeSpeed;
        }

        public void Appear () {
            Anim.SetAlpha(1);
            Anim.Play("swim", false, idle);
            transform.localRotation = Maths.Angle2D(-90);

            transform.DOPunchRotation(new Vector3(0, 0, 40), 1.35f);
        }

        public void CheckHasForced (float hookPos) {
            // Boosts forcing only when the hook is nearer than the Close depth position (1.8), the
            // fish is not already forcing and fewer than two forcings have been counted.
            if (Forcing || timeForced >= 2 || !(hookPos < FishingData.DepthPos[Depth.Close])) return;

            forcingChance.IncreaseChance(100);
            // Recomputing at once applies the boosted chance without waiting for the next timer
            // tick.
            computeSpeed();
        }

        private void computeSpeed () {
            Forcing = forcingChance.Try();
            if (Forcing) timeForced++;

            // Forcing ticks are shorter and target full Power; otherwise the target is at most 20
            // percent of Power scaled by speedMalus, so Power 2 with malus 0.88 gives a target
            // within ±0.352.
            timer.Interval = Forcing ? Random.Range(0.65f, 0.9f) : Random.Range(1.1f, 2.3f);
            NextSpeed = Forcing ? Power : Random.Range(-Power, Power)*0.2f*speedMalus;

            // Per-step change used by FixedUpdate: going from 0 to 2 over a 0.8 s interval gives
            // 2.5 * 2 / 48 ≈ 0.104.
            speedVariationRate = 2.5f*Mathf.Abs(NextSpeed - CurrSpeed)/(timer.Interval*60);
        }

        public void Disappear () {
            Stop();
            transform.DOScale(0.05f, 0.3f).OnComplete(() => { Anim.SetAlpha(0); });
        }

        private void FixedUpdate () {
            // Skipped until the timer exists, its interval is set and a rate has been computed.
            if (timer != null && timer.Interval != 0 && speedVariationRate > 0)
                CurrSpeed = Maths.TargetValue(CurrSpeed, NextSpeed, speedVariationRate);
        }

        private void idle () {
            Anim.Play("idle", true);
        }

        protected override void OnDestroy () {
            if (timer != null) {
                timer.Stop();
                // Removes the handler added in Start.
                timer.OnIncrease -= computeSpeed;
            }
        }

        public void Set (CatchId id, CatchDataStru data, float speedMalus) {
            this.speedMalus = speedMalus;

            //takes data
            Id = id;
            Data = data;
            //sets values
            forcingChance.Reset();
            forcingChance.IncreaseChance(30);

            Display.ResetScale();
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));

            Anim.SetFromResources("Fish " + id,
                                  "agent top",
                                  "Animation/Fish/" + Id + "/" + Id + "_SkeletonData",
                                  transform);
            Anim.SetAlpha(0);
            Anim.transform.localRotation = Maths.Angle2D(0);
            Anim.transform.SetScale(0.42f);
            enabled = true;
            computeSpeed();
        }

        public void StartStruggle () {
            timer.start();
        }

        public void Stop () {
            timer.Stop();
            enabled = false;
            Forcing = false;
            NextSpeed = 0;
            CurrSpeed = 0;
            timeForced = 0;
            speedMalus = 1;
        }
    }

    #endregion Catch
}
