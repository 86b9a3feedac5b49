/*
 * Tracks unlocked town NPC dialog lines and the ones waiting to be spoken. The Check methods test
 * progress and call AddLine, which records the line in Said and appends it to the NPC's numbered
 * slots in Queued; SayLine pops slot 0. Said and Queued must be assigned before use, and
 * DefaultSaid and DefaultQueued return fresh empty ones.
 */
using System.Collections.Generic;
using TorsaRen;

public class DialogState {
	private DialogState() {
		Instance = this;
	}
	public static DialogState Instance { get; private set;}

	public event System.Action LineAdded;
	public Dictionary<string, string> Queued { get; set; }
	public Dictionary<string, string> DefaultQueued { get { return new Dictionary<string, string>(); } }
	public List<string> Said { get; set; }
	public List<string> DefaultSaid { get { return new List<string>(); } }


	/// <summary>
	/// Said joins NPC and dialog id, so a line is added once only; the queue key is the NPC plus
	/// its queue count, so with Barman0 and Barman1 queued the next line lands at Barman2.
	/// </summary>
	public void AddLine(NpcTownId npc, string dialogId) {
		if(!Said.Contains(npc + dialogId)) {
			Said.Add(npc + dialogId);
			Queued.Add(npc.Str() + nbLineQueued(npc), dialogId);
			if(LineAdded != null) {
				LineAdded();
			}
		}
	}

	void addLineForKill(NpcTownId npcTown, NpcId npcKilled) {
		string id = npcKilled.Str() + GameStatsId.Killed.Str();
		// The kill stat must equal exactly 1, so the line follows the first kill.
		if(GameStats.Get(id) == 1) {
			AddLine(npcTown, id);
		}
	}

	public void CheckNewAfterRankup() {
		AddLine(NpcTownId.Trainer, "RankUpFirst");
		if(Hero.StatsRankHelper.NbRankMax == 1) {
			AddLine(NpcTownId.Trainer, "RankSoulMaster");
		} else if(Hero.StatsRankHelper.NbRankMax == 5) {
			AddLine(NpcTownId.Trainer, "RankSoulMasterAll");
		}

	}

	public void CheckNewAfterCombat(Map.StageDataStru currStageData) {
		
		if(currStageData.CombatNum == 0) {
			AddLine(NpcTownId.Barman, "Chapter" + 1);
		}

		if(currStageData.GetEnemies(0)[0] == NpcId.SoulBoneStaff) {
			AddLine(NpcTownId.Trainer, "HunterTrioKilled");
		}

		else if(currStageData.StoryBoss) {
			// Beating the chapter 3 story boss queues Chapter4; chapter 6 queues Chat1 instead.
			if(currStageData.ChapterNum < 6) {
				AddLine(NpcTownId.Barman, "Chapter" + (currStageData.ChapterNum + 1));
			} else if(currStageData.ChapterNum == 6) {
				AddLine(NpcTownId.Barman, "Chat" + 1);
			}
		}
	}

	public void CheckNewInTown(int totalCombatCompleted, float museumCompletion) {

		if(museumCompletion >= 1) {
			AddLine(NpcTownId.Historian, "Complete");
			SteamAPI.UnlockAchievement(AchievementId.Museum100);
		}

		if(totalCombatCompleted >= TownData.BuildingUnlockStep[ScenesId.Tavern]) {
			AddLine(NpcTownId.Barman, "Chapter" + 1);
		}

		foreach(NpcTownId npc in SGUtils.EnumToArray<NpcTownId>()) {
			int nbLineAlreadySaid = getNbLineSaidBy(npc);

			if(nbLineAlreadySaid >= DialogData.GetStagesChat(npc).Count) {
				continue;
			}

			// Thresholds are indexed by chat lines already in Said: with two said, index 2 is read
			// and Chat3 is queued once enough combats are done, so at most one chat per NPC is
			// added per call.
			int stepWhenToSpeak = DialogData.GetStagesChat(npc)[nbLineAlreadySaid];
			if(totalCombatCompleted >= stepWhenToSpeak) {
				string chat = "Chat" + (1 + nbLineAlreadySaid);
				AddLine(npc, chat);
			}
		}

		addLineForKill(NpcTownId.Blacksmith, NpcId.MoleMama);
		addLineForKill(NpcTownId.Trainer, NpcId.SoulScarletSword);
		addLineForKill(NpcTownId.Trainer, NpcId.Trainer);
	}

	public bool HasGivenQuest(int chapterNum) {
		return Said.Contains(NpcTownId.Barman + "Chapter" + chapterNum) && ! HasThisLineToSay(NpcTownId.Barman, "Chapter" +chapterNum);
	}

	public bool HasAnyLineToSay(NpcTownId npc) {
		return Queued.ContainsKey(npc + "0");
	}

	public bool HasThisLineToSay(NpcTownId npc, string dialogId) {
		foreach(var kv in Queued) {
			if(kv.Key.StartsWith(npc.Str()) && kv.Value == dialogId) {
				return true;
			}
		}
		return false;
	}

	int getNbLineSaidBy(NpcTownId npc) {
		int i = 0;
		foreach(var said in Said) {
			if(said.Contains(npc + "Chat")) {
				i++;
			}
		}
		return i;
	}

	/// <summary>
	/// Returns slot 0, moves each later slot down one and drops the last, so A, B, C become B, C;
	/// an empty string means nothing was queued.
	/// </summary>
	public string SayLine(NpcTownId npc) {
		var line = string.Empty;
		var key = npc + "0";

		if(Queued.ContainsKey(key)) {
			line = Queued[key];

			for(int i = 0; i < nbLineQueued(npc) ; i++) {
				var nextKey = npc.Str() + (i + 1);
				if(Queued.ContainsKey(nextKey)) {
					Queued[npc.Str() + i] = Queued[nextKey];
				} else {
					break;
				}
			}
			
			Queued.Remove(npc.Str() + (nbLineQueued(npc) - 1));
		}

		return line;
	}

	int nbLineQueued(NpcTownId npc) {
		int i = 0;
		foreach(var key in Queued.Keys) {
			if(key.StartsWith(npc.Str())) {
				i++;
			}
		}
		return i;
	}

	public void DebugResetSaidFor(NpcTownId id) {
		// Iterates a copy since removing from Said while enumerating it would throw.
		var items = new List<string>(Said);
		foreach(var item in items) {
			if(item.StartsWith(id.Str())) {
				Said.Remove(item);
			}
		}
	}
}
