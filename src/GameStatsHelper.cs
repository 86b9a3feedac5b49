/*
 * Returns true once the kill count stored for the given NPC is at least 1.
 */
using TorsaRen;
using GameStats = TorsaRen.GameStats;
public static class GameStatsHelper {
	
	public static bool HasKilled(NpcId npc) {
		return GameStats.Get(npc.str() + GameStatsId.Killed) >= 1;
	}
}
