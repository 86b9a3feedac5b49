using TorsaRen;
using System.Collections.Generic;

namespace Museum
{
	public class MushyData
	{
		public readonly Dictionary<int, int> RarityChance = new Dictionary<int, int>
		{
			{ 1, 100 },
			{ 2, 35 },
			{ 3, 12 }
		};
		public const int StatsPointChance = 2;
		public const int ConsumableChance = 1;

		public readonly Dictionary<MushyReward, int> RewardChance = new Dictionary<MushyReward, int>
		{
			{ MushyReward.Xp, 2 },
			{ MushyReward.Money, 3 },
			{ MushyReward.StatsPoints, StatsPointChance },
			{ MushyReward.Consumable, ConsumableChance },
		};

		public Dictionary<int, string> ScriptedRewards = new Dictionary<int, string>
		{
			{ 3, SetId.RedPlate.Str() },
			{ 6, SetId.RedPlate.Str() },
			{ 9, SetId.RedPlate.Str() },
			{ 12, SetId.RedPlate.Str() },
		};

		private int[] statsWeight = new int[] { 10, 7, 4, 2, 1 };

		public Dictionary<string, int> StatsChance(Training.TrainingState trainingState)
		{
			Dictionary<string, int> chance = new Dictionary<string, int>();
			int i = 0;

			foreach(string id in Hero.HeroState.Instance.SortFromLowest().Keys)
			{
				if(trainingState.IsUnlocked(id.ToEnum<Hero.MainStats>()))
				{
					chance.Add(id, statsWeight[i]);
					i++;
				}
			}

			return chance;
		}
	}
}
