/*
 * Runs timer-driven waves of projectiles. Start hooks the timer's OnIncrease, which spawns once
 * per interval, and OnComplete, which calls createWave for the next loop or wave. Each wave draws
 * a type from the WavePool and repeats for a random loop count. For each run it sets the timer
 * with an interval from the combo curve, a random length and a start delay. SetupInterval must run
 * before Start, since every interval is computed from its values.
 */
using TorsaRen;
using UnityEngine;

namespace Training
{
    public class WaveSystem<T>
    {
        // Wave info
        private float interval;
        /// <summary>
        /// Repeats left for the current wave type; at 0 the next createWave draws a new type.
        /// </summary>
        private int loopLeft;

        // Wave interval
        private int endCombo;
        private float baseInterval;
        private float minInterval;

        // Pool / holder, representing the update/create of the wave
        private Timer timer;
        private ProgressManager progress;
        private AnimationCurve intervalCurve;

        public event System.Action NewWaveCreated, WaveCreated;

        public WaveSystem(ProgressManager progress, Timer timer, AnimationCurve intervalCurve)
        {
            this.progress = progress;
            this.timer = timer;
            this.intervalCurve = intervalCurve;

            Pool = new WavePool<T>();
        }

        public WaveData Data { get; private set; }

        public ProjDataStru CurrProjData { get; private set; }

        public T WaveType { get; private set; }

        public WavePool<T> Pool { get; private set; }

        // ---------------------------------------------------------
        private void computeInterval()
        {
            // Takes the curve value for the current combo between baseInterval and minInterval and
            // scales it by IntervalCoef. It is then lengthened by up to IntervalRandRatio of
            // itself, and -1 disables either bound. Example: 1.0 with ratio 0.5 lands between 1.0
            // and 1.5, and IntervalMax 1.2 caps it.
            interval = SGExtAnimationCurve.Get(intervalCurve, progress.Combo, endCombo, baseInterval, minInterval) * Data.IntervalCoef;
            interval += Random.Range(0, interval * Data.IntervalRandRatio);
            if (Data.IntervalMin != -1f && interval < Data.IntervalMin) interval = Data.IntervalMin;
            if (Data.IntervalMax != -1f && interval > Data.IntervalMax) interval = Data.IntervalMax;
        }

        private void createWave(bool init = false, bool redoSameWave = false)
        {
            float delay = 0f;
            if (init)
                Pool.SetEligible();

            if (loopLeft == 0)
            {
                // Data is null only before the first wave, so no previous DelayEnd is added then.
                if (Data != null)
                    delay += Data.DelayEnd;

                // With redoSameWave the current type is kept, but its data and loop count are
                // reloaded.
                WaveType = redoSameWave ? WaveType : Pool.DrawNext();
                Data = (WaveData)Pool.Data[WaveType];
                loopLeft = Data.Loop.GetRand(progress.Combo);

                delay += Data.DelayStart;
                NewWaveCreated?.Invoke();

                playSound(Data.SfxNewWaveCreated, init);
            }
            else
            {
                if (Data != null)
                    delay += Data.DelayOnLoop;

                loopLeft--;
            }

            computeInterval();
            CurrProjData = Data.getRandProj();

            if (WaveCreated != null)
                WaveCreated();

            playSound(Data.SfxWaveCreated, init);

            // The opening wave waits extra by combo reached, and playSound delays its sounds by
            // the same amount so they line up.
            if (init)
                delay += progress.InitDelayByComboReached;

            timer.Set(timer.transform, interval, Data.Length.GetRand(progress.Combo), delay);
            timer.start();
        }

        // Callbacks
        private void onTimerComplete() => createWave();

        private void onTimerIncrease()
        {
            computeInterval();

            timer.Interval = interval;
            Data.SpawnMethod();

            playSound(Data.SfxSpawn);
        }

        // Audio
        private void playSound(string sfx, bool init = false)
        {
            if (sfx != null)
                Sfx.Play(sfx, delay: init ? progress.InitDelayByComboReached : 0f);
        }

        // Public
        public void Reset(bool redoSameWave = false)
        {
            timer.Stop();
            // loopLeft is not cleared here, so a reset with loops left continues the current type
            // instead of drawing a new one.
            createWave(true, redoSameWave);
        }

        public void SetupInterval(int endCombo, float baseInterval, float minInterval)
        {
            this.endCombo = endCombo;
            this.baseInterval = baseInterval;
            this.minInterval = minInterval;
        }

        public void Start()
        {
            // Calling Start twice without Stop subscribes these handlers twice.
            timer.OnIncrease += onTimerIncrease;
            timer.OnComplete += onTimerComplete;

            createWave(true);
        }

        public void Stop()
        {
            timer.Stop();

            timer.OnIncrease -= onTimerIncrease;
            timer.OnComplete -= onTimerComplete;
        }
    }
}
