using UnityEngine;

namespace TorsaRen
{
	/// <summary>
	/// Level from total xp. Going from level L to L + 1 costs
	/// neededBase + (neededMax - neededBase) * curve((L - 1) / (levelMax - 1)), so the first
	/// level-up costs neededBase with a curve starting at 0. Level starts at 1 with 0 xp, rises
	/// while Value covers the summed costs, and stops at levelMax.
	/// </summary>
	public class XpSystem
	{
		private int levelMax, neededBase, neededMax;
		private AnimationCurve curve;

		/// <summary>Total xp.</summary>
		public float Value { get; set; }

		public int Level
		{
			get
			{
				int level = 1;
				float rest = Value;
				while (level < levelMax && rest >= GetNeededForLevel(level))
				{
					rest -= GetNeededForLevel(level);
					level++;
				}
				return level;
			}
		}

		public void SetEvolution(int levelMax, int neededBase, int neededMax, AnimationCurve curve)
		{
			this.levelMax = levelMax;
			this.neededBase = neededBase;
			this.neededMax = neededMax;
			this.curve = curve;
		}

		/// <summary>Xp to go from level to the next.</summary>
		public float GetNeededForLevel(int level) => neededBase + (neededMax - neededBase) * curve.Evaluate((level - 1) / (float)(levelMax - 1));
	}
}
