/*
 * Schedules waves that wait for the previous wave to be cleared instead of running on a timer.
 * callWave delays createWave by waitingTime. createWave empties Members, draws a type and runs its
 * spawn method. CheckWaveComplete schedules the next wave once RemoveMember has emptied the list.
 */
using DG.Tweening;
using System.Collections.Generic;

namespace Training
{
    public class WaveSystemWait<T, U>
    {
        private readonly float waitingTime;
        private ProgressManager progress;

        public WaveSystemWait(ProgressManager progress, float waitingTime)
        {
            this.progress = progress;
            this.waitingTime = waitingTime;

            Members = new List<U>();
            Pool = new WavePool<T>();
        }

        public event System.Action CreatedWave;

        public List<U> Members { get; private set; }

        public T WaveType { get; private set; }

        public WavePool<T> Pool { get; private set; }

        // ---------------------------------------------------------
        public void AddMember(U go) => Members.Add(go);

        private void callWave(bool init)
        {
            // The fixed tween id keeps only one spawn pending, and the kill also ends any other
            // tween sharing that id.
            DOTween.Kill("TweenDelayedCallSpawn");

            Pool.SetEligible(false);

            // The first wave also waits InitDelayByComboReached.
            float waitingTimeLocal = waitingTime + (init ? progress.InitDelayByComboReached : 0f);
            DOVirtual.DelayedCall(waitingTimeLocal, createWave).SetId("TweenDelayedCallSpawn");
        }

        public bool CheckWaveComplete()
        {
            if (Members.Count == 0)
            {
                // Returns true only when the list is empty, and by then the next wave has already
                // been scheduled.
                callWave(false);
                return true;
            }

            return false;
        }

        public void Continue() => callWave(false);

        private void createWave()
        {
            Members.Clear();

            WaveType = Pool.DrawNext();
            ((WaveDataWait)Pool.Data[WaveType]).SpawnMethod();

            if (CreatedWave != null)
                CreatedWave();
        }

        public void ForceNextWave() => callWave(false);

        public void RemoveMember(U member)
        {
            // it may have already been removed for the combo count...
            if (Members.Contains(member))
                Members.Remove(member);
        }

        // Public
        public void Start() => callWave(true);

        public void Stop() => DOTween.Kill("TweenDelayedCallSpawn");
    }
}
