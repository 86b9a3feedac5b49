/*
 * Builds a fresh dictionary of every game stat key with its starting value each time Default is
 * read. Each GameStatsId is expanded over the enum or list it is tracked per: catches, main stats,
 * NPCs, active skills, scenes, chapters 0 to 6 or trophies. Other ids get a single key.
 * Dictionary.Add throws on a repeated key, so every generated key must be distinct.
 */
using System.Collections.Generic;
using Fishing;
using TorsaRen;
using CatchId = Fishing.CatchId;
using GameStats = TorsaRen.GameStats;
public static class GameStatsDefault {
	
	public static Dictionary<string, float> Default {
		get {
			var retVal = new Dictionary<string, float>();
	
			// Per-entity keys put the entity name first, for example an NPC name followed by the
			// Killed suffix. TraveledChapter and Trophy put the stat name first instead.
			foreach (GameStatsId value in SGUtils.EnumToArray<GameStatsId>()) {
				if (value == GameStatsId.Caught) {
					foreach (CatchId cId in SGUtils.EnumToArray<CatchId>())
						retVal.Add(cId + value.str(), 0);
				} else if (value == GameStatsId.Combo) {
					foreach (Hero.MainStats ms in SGUtils.EnumToArray<Hero.MainStats>())
						retVal.Add(ms + value.str(), 0);
				} else if (value == GameStatsId.ComboStar) {
					foreach (Hero.MainStats ms in SGUtils.EnumToArray<Hero.MainStats>())
						retVal.Add(ms + value.str(), 0);
				} else if (value == GameStatsId.InstructionDone) {
					foreach (Hero.MainStats ms in SGUtils.EnumToArray<Hero.MainStats>())
						retVal.Add(ms + value.str(), 0);
				} else if (value == GameStatsId.Killed) {
					foreach (NpcId npcId in SGUtils.EnumToArray<NpcId>())
						retVal.Add(npcId + value.str(), 0);
				} else if (value == GameStatsId.SkillUsed) {
					foreach (Hero.SkillId skill in Hero.SkillData.ActiveSkills)
						retVal.Add(skill + value.str(), 0);
				} else if (value == GameStatsId.Visited) {
					foreach (ScenesId sceneId in SGUtils.EnumToArray<ScenesId>())
						retVal.Add(sceneId + value.str(), 0);
				} else if (value == GameStatsId.TraveledChapter) {
					// Seven keys, the stat name followed by 0 through 6.
					for (int i = 0;i <= 6; ++i)
						retVal.Add(value.str()+i, 0);
				} else if (value == GameStatsId.Trophy) {
					foreach (TrophyId trId in SGUtils.EnumToArray<TrophyId>())
						retVal.Add(value.str()+trId, 0);
				}
				else if (value == GameStatsId.FastestFishingBiteReaction)
					retVal.Add(value.str(), -1);
				else
					retVal.Add(value.str(), 0);
			}
			
			return retVal;
		}
	}
}
