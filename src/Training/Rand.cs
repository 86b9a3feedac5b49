/*
 * Returns a random integer whose upper bound grows from maxStart toward maxFinal as the combo
 * rises from 0 to 400.
 */
using UnityEngine;

namespace Training
{
	public class Rand
	{
		public float min;
		public float maxStart;
		public float maxFinal;

		public Rand(float min = 0, float maxStart = 0, float maxFinal = 0)
		{
			this.min = min;
			this.maxStart = maxStart;
			this.maxFinal = maxFinal;
			
			// Only logs the problem; construction still completes with the given values.
			if (this.maxStart > this.maxFinal)
			{
				Debug.LogError("maxStart (" + this.maxStart + ") should never be inferior to maxFinal (" + maxFinal + ")");
			}
		}

		public int GetRand(int combo)
		{
			var stepSize = 400f;
			var maxComboRatio = combo / stepSize;

			// For example, min 0, maxStart 2, maxFinal 10 and combo 200 give a ratio of 0.5 and
			// currMax 6. Any combo of 400 or more is clamped to maxFinal, and Random.Range picks a
			// float in [0, 6] that is then rounded.
			var currMax = Mathf.Clamp(maxStart + (maxFinal - maxStart) * maxComboRatio, maxStart, maxFinal);
			return Mathf.RoundToInt(Random.Range(min, currMax));
		}
	}
}
