/*
 * Counts up to an interval, wraps back to zero, and stops and raises Complete once a finite loop
 * total is reached. Set configures the counter and resets it, Start activates it, and Increase or
 * Push advance the count. Changed fires on every loop, start and stop so listeners can refresh. A
 * LoopTotal of -1 means it loops forever.
 */
using UnityEngine;

namespace TorsaRen
{
    public class Counter
    {
        // Event

        public event System.Action Complete;
        /// <summary>
        /// Raised on each loop, before Changed.
        /// </summary>
        public event System.Action Increased;
        public event System.Action Changed;

        // Property

        public bool Active { get; set; }

        public int Count { get; set; }

        public string DebugId { get; set; }

        public int Interval { get; set; }

        /// <summary>
        /// Set true only after the final loop; Stop and Reset clear it.
        /// </summary>
        public bool IsComplete { get; private set; }

        public bool IsLastIncrease => LoopCurrent >= LoopTotal;

        public int LoopTotal { get; set; }

        public int LoopCurrent { get; set; }
        
        public int LoopLeft => LoopTotal - LoopCurrent;

        /// <summary>
        /// Share of the current interval, running from 0 up to just under 1, because a loop resets
        /// Count.
        /// </summary>
        public float Progress => Count / (float)Interval;

        public float ProgressTotal => LoopCurrent / (float)LoopTotal;

        /// <summary>
        /// A single call loops at most once and drops any excess. For example, with Interval 3 and
        /// Count 2, Increase(2) makes Count 4, which resets to 0 and adds one loop instead of
        /// keeping 1.
        /// </summary>
        public void Increase(int value = 1)
        {
            Count += value;
            if (DebugId != null) Debug.Log(DebugId + " increased by " + value);

            if (Count >= Interval)
            {
                Count = 0;
                LoopCurrent++;
                if (DebugId != null) Debug.Log(DebugId + " looped (curr loop = " + LoopCurrent + ")");
                
                Increased?.Invoke();
                Changed?.Invoke();

                // Stop runs first because it clears IsComplete and LoopCurrent. IsComplete is then
                // set, so Complete handlers see it as true while LoopCurrent already reads 0.
                if (LoopTotal != -1 && LoopCurrent >= LoopTotal)
                {
                    if (DebugId != null) Debug.Log(DebugId + " COMPLETE");
                    Stop();
                    IsComplete = true;

                    Complete?.Invoke();
                }
            }
        }

        public void GotToRandom()
        {
            Count = Interval;
            Count = Random.Range(0, Interval);
        }

        /// <summary>
        /// Adding a whole interval forces a loop whenever Count is not negative.
        /// </summary>
        public void Push()
        {
            Increase(Interval);
        }

        public void Reset()
        {
            Count = 0;
            LoopCurrent = 0;
            IsComplete = false;
        }

        //Return itself
        public Counter Set(int interval, int nbLoop = -1)
        {
            Interval = interval;
            LoopTotal = nbLoop;
            // Stop zeroes progress, deactivates the counter and raises Changed, so a reconfigured
            // counter needs Start, which can be chained on the returned instance.
            Stop();
            return this;
        }

        /// <summary>
        /// Does the same reset as Stop but leaves the counter active.
        /// </summary>
        public void Start()
        {
            if(DebugId != null) Debug.Log(DebugId + " Start");
            Reset();
            Active = true;
            Changed?.Invoke();
        }

        public void Stop()
        {
            if(DebugId != null) Debug.Log(DebugId + " Stop");
            Active = false;
            Count = 0;
            LoopCurrent = 0;
            IsComplete = false;
            Changed?.Invoke();
        }

        // Override

        public override string ToString()
        {
            return "Counter " + Count + "/" + Interval + ", Loop "
                   + (LoopTotal == -1 ? "Infinite" : LoopCurrent + "/" + LoopTotal);
        }
    }
}
