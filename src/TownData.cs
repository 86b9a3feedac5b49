/*
 * Static table giving the Tavern, Museum, Home and Market an unlock step number; any other scene
 * has no entry, so indexing it with one throws.
 */
using System.Collections.Generic;

public static class TownData
{
    public static readonly Dictionary<ScenesId, int> BuildingUnlockStep = new Dictionary<ScenesId, int>
	{
		{ ScenesId.Tavern, 1 },
		{ ScenesId.Museum, 5 },
		{ ScenesId.Home, 12 },
		{ ScenesId.Market, 18 }
	};
}
