using System;
using UnityEngine;
using Zenject;

namespace TorsaRen
{
	/// <summary>
	/// Counts seconds (Time.deltaTime) up to Interval, then raises OnIncrease and begins the next
	/// interval; loops follow Counter: -1 repeats forever, otherwise after that many intervals
	/// (at least one) the timer stops and raises OnComplete. The delay holds the count after
	/// start; BlockCounter freezes it. Overflow past Interval is dropped.
	/// </summary>
	public class Timer : SGBehaviour
	{
		public class Factory : PlaceholderFactory<Timer> { }

		public event Action OnComplete;
		public event Action OnIncrease;

		private readonly TorsaRen.Counter loops = new TorsaRen.Counter();
		private float delay, delayLeft;

		public Timer()
		{
			loops.Increased += () => OnIncrease?.Invoke();
			loops.Complete += () => OnComplete?.Invoke();
		}

		public float Interval { get; set; }

		/// <summary>Seconds counted in the current interval; 0 after Stop.</summary>
		public float Counter { get; private set; }

		public float Progress => Counter / Interval;

		/// <summary>Started and not yet stopped or complete.</summary>
		public bool Active => loops.Active;

		/// <summary>Active and past its delay.</summary>
		public bool Running => Active && delayLeft <= 0f;

		public bool BlockCounter { get; set; }

		/// <summary>Parents the timer (its own transform leaves it in place) and sets it up stopped: one interval by default.</summary>
		public void Set(Transform parent, float interval = 1f, int nbLoop = 1, float delay = 0f)
		{
			if (parent != transform) transform.SetParent(parent, false);
			Interval = interval;
			this.delay = delay;
			loops.Set(1, nbLoop);
			Counter = 0f;
		}

		/// <summary>The priority orders the timer's drawing; nothing is drawn here.</summary>
		public void Set(Transform parent, float interval, SGDrawer.Priority priority) => Set(parent, interval);

		/// <summary>Restarts from zero, after the delay given to Set.</summary>
		public void start() => start(delay);

		public void start(float delay)
		{
			delayLeft = delay;
			Counter = 0f;
			loops.Start();
		}

		public void Stop()
		{
			Counter = 0f;
			loops.Stop();
		}

		/// <summary>Back to the first interval, without starting or stopping.</summary>
		public void Reset()
		{
			Counter = 0f;
			loops.Reset();
		}

		/// <summary>Ends the current interval now, if the timer is active.</summary>
		public void Push()
		{
			if (Active) tick();
		}

		private void tick()
		{
			Counter = 0f;
			delayLeft = 0f;
			loops.Increase();
		}

		private void Update()
		{
			if (!Active || BlockCounter) return;
			if (delayLeft > 0f)
			{
				delayLeft -= Time.deltaTime;
				return;
			}
			Counter += Time.deltaTime;
			if (Counter >= Interval) tick();
		}
	}
}
