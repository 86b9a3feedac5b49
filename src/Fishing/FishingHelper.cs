using TorsaRen;

namespace Fishing
{
	public static class FishingHelper
	{
		/// <summary>A catch that has a place in the aquarium.</summary>
		public static bool IsFish(this CatchId id)
		{
			return FishingData.GetCatch(id).AquariumSlot > 0;
		}

		/// <summary>Caught at least as many times as the aquarium has slots for it: more are sold.</summary>
		public static bool OwnAll(this CatchId id)
		{
			return GameStats.Get(id + GameStatsId.Caught.Str()) >= FishingData.GetCatch(id).AquariumSlot;
		}
	}
}
