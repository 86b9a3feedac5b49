using System;
using UnityEngine;

namespace TorsaRen
{
	/// <summary>
	/// Counts a total up in ticks that speed up: after the start delay, each tick adds Pitch and
	/// raises OnCount, and the wait before the next shrinks from interval.Max to interval.Min
	/// while Pitch grows from pitch.Min to pitch.Max as ProgressRatio goes from 0 to 1. The last
	/// tick is cut to land exactly on the total, then OnCountEnd is raised once. SpeedUp jumps to
	/// the fastest wait and largest step. Disabling the component pauses the count.
	/// </summary>
	public class SmoothCounter : MonoBehaviour
	{
		public event Action OnCount;
		public event Action OnCountEnd;

		private int total, counted;
		private float wait;
		private Couple interval, pitch;
		private bool counting;

		/// <summary>The amount added by the current tick.</summary>
		public int Pitch { get; private set; }

		public float ProgressRatio => total <= 0 ? 1f : counted / (float)total;

		public bool SpeedUp { get; set; }

		public void Setup(int total, float delay, Couple interval, Couple pitch)
		{
			this.total = total;
			this.interval = interval;
			this.pitch = pitch;
			counted = 0;
			wait = delay;
			counting = true;
		}

		private void Update()
		{
			if (!counting) return;
			wait -= Time.deltaTime;
			if (wait > 0f) return;

			float ratio = SpeedUp ? 1f : ProgressRatio;
			Pitch = Mathf.Min(Mathf.Max(1, Mathf.RoundToInt(pitch.ByRatio(ratio))), total - counted);
			wait += interval.ByRatio(1f - ratio);
			if (Pitch > 0)
			{
				counted += Pitch;
				OnCount?.Invoke();
			}
			if (counted >= total)
			{
				counting = false;
				OnCountEnd?.Invoke();
			}
		}
	}
}
