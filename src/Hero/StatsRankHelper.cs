namespace Hero
{
	/// <summary>
	/// Rank of a main stat from its points, along HeroStats.StatsRankSteps: 0 to 349 points is
	/// rank 0, 350 rank 1, ... 50000 and more rank 5 (platinum, HeroStats.NbRank). Past the last
	/// rank the bar keeps filling by InfiniteRankNeededPoint steps.
	/// </summary>
	public static class StatsRankHelper
	{
		/// <summary>The rank the last Rank call gave.</summary>
		public static int LastRankComputed { get; private set; }

		public static int Rank(this MainStats stats)
		{
			return Rank(stats, HeroState.Instance.GetStats(stats));
		}

		public static int Rank(MainStats stats, int points)
		{
			int rank = 0;
			while (rank < HeroStats.NbRank && points >= HeroStats.StatsRankSteps[rank + 1])
				rank++;
			if (TrainingSettings.DebugAllRank)
				rank = HeroStats.NbRank;
			LastRankComputed = rank;
			return rank;
		}

		/// <summary>Points gathered since the current rank began (since the last full step past the last rank).</summary>
		public static int CurrPoint(MainStats stats, int points)
		{
			int rank = Rank(stats, points);
			int inRank = points - HeroStats.StatsRankSteps[rank];
			return rank < HeroStats.NbRank ? inRank : inRank % HeroStats.InfiniteRankNeededPoint;
		}

		/// <summary>Points the current rank spans.</summary>
		public static int NeededPoint(MainStats stats, int points)
		{
			int rank = Rank(stats, points);
			return rank < HeroStats.NbRank
				? HeroStats.StatsRankSteps[rank + 1] - HeroStats.StatsRankSteps[rank]
				: HeroStats.InfiniteRankNeededPoint;
		}

		public static bool WouldRankUp(MainStats stats, int points, int gain)
		{
			return Rank(stats, points + gain) > Rank(stats, points);
		}

		/// <summary>Number of main stats at the last rank.</summary>
		public static int NbRankMax
		{
			get
			{
				int n = 0;
				foreach (MainStats s in all)
					if (s.Rank() == HeroStats.NbRank)
						n++;
				return n;
			}
		}

		public static bool HasOnePlatinum { get { return NbRankMax > 0; } }

		/// <summary>Sum of the ranks of the main stats (25 when all are platinum).</summary>
		public static int TotalRankLevel
		{
			get
			{
				int sum = 0;
				foreach (MainStats s in all)
					sum += s.Rank();
				return sum;
			}
		}

		private static readonly MainStats[] all = { MainStats.Melee, MainStats.Range, MainStats.Magic, MainStats.Defense, MainStats.Agility };
	}
}
