/*
 * Tracks each stage's progress as Locked, Unlocked or Complete in a dictionary keyed by stage id,
 * and answers progress questions by combining it with the injected StageData. Combat stages are
 * keyed "Combat" plus an index, and several methods rebuild keys that way. Writes go through
 * SetState, which never downgrades a Complete stage, and reads go through GetState, which adds
 * unknown ids as Locked.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Map
{
	public class StagesState
	{
		public Dictionary<string, StageStateStru> State { get; set; }
		private Dictionary<string, StageStateStru> defaultStateOpti;
		/// <summary>
		/// Built once on first read; later reads return that same dictionary.
		/// </summary>
		public Dictionary<string, StageStateStru> DefaultStateOpti      // Optimize version that doesn't go thru all combats
		{
			get
			{
				if (defaultStateOpti == null)
				{
					defaultStateOpti = DefaultStateClean;
				}
				return defaultStateOpti;
			}
		}
		/// <summary>
		/// Builds a new dictionary on each read: Town complete, CombatTest unlocked, Fishing0-9 and
		/// Combat0-199 locked, 212 entries.
		/// </summary>
		public Dictionary<string, StageStateStru> DefaultStateClean
		{
			get
			{
				Dictionary<string, StageStateStru> defaultState = new Dictionary<string, StageStateStru>();

				defaultState.Add("Town", new StageStateStru(StageState.Complete));
				defaultState.Add("CombatTest", new StageStateStru(StageState.Unlocked));
				for (int i = 0; i < 10; i++)
				{
					defaultState.Add("Fishing" + i, new StageStateStru(StageState.Locked));
				}
				for (int i = 0; i < 200; i++)
				{
					defaultState.Add("Combat" + i, new StageStateStru(StageState.Locked));
				}
				return defaultState;
			}
		}
		public string Location { get; set; }
		public string DefaultLocation
		{
			get { return "Town"; }
		}

		public string NewlyCompletetedStage { get; set; }

		private StageData stagesData;
		[Inject]
		private void Init(StageData stagesData)
		{
			this.stagesData = stagesData;
		}

		public void CompleteStage(string stageId)
		{
			SetState(stageId, StageState.Complete);
			NewlyCompletetedStage = stageId;
		}

		public int LatestChapter
		{
			get
			{
				// Chapter of the highest combat whose state is at least Unlocked.
				return stagesData.Get(GetHighestStage(StageState.Unlocked)).ChapterNum;
			}
		}
		public int LastChapterVisited
		{
			get
			{
				return stagesData.Get(Location).ChapterNum;
			}
		}

		public int GetEnemyLevel(string id)
		{
			if (id == string.Empty || !stagesData.Get(id).Combat)
			{
				return 0;
			}

			// Adds the waves of every earlier combat to 1; e.g. CombatNum 2 with Combat0 at 3
			// waves and Combat1 at 2 gives 1+3+2 = 6.
			int enemyLevel = 1;
			for(int i = 0; i < stagesData.Get(id).CombatNum; i++)
			{
				enemyLevel += stagesData.Get("Combat"+i).NbWaves;
			}

			return enemyLevel;
		}

		public int GetStageSkull(string id, string highestStageCompleted)
		{
			if (!stagesData.Get(id).Combat)
			{
				return 0;
			}

			int skulls = stagesData.Get(id).CombatNum;
			int highestCompleted = highestStageCompleted != string.Empty ? stagesData.Get(highestStageCompleted).CombatNum : 0;

			// E.g. CombatNum 5 against a highest completed CombatNum 2 gives 5-1-2 = 2 skulls,
			// held within 0..3; an empty highest id counts as 0.
			return Mathf.Clamp(skulls - 1 - highestCompleted, 0, 3);
		}

		public void SetState(string id, StageState state)
		{
			// GetState first adds a missing id, so the indexer below finds it.
			if (GetState(id) != StageState.Complete)
				State[id].State = state;
		}

		public StageState GetState(string id)
		{
			// Debug
			foreach (string key in stagesData.Data.Keys)
			{
				// Only logs StageData ids missing from either dictionary, and does so on every
				// GetState call.
				if (!DefaultStateOpti.ContainsKey(key))
				{
					Debug.LogError("DefaultState doesn't contains " + key);
				}
				if (!State.ContainsKey(key))
				{
					Debug.LogError("State doesn't contains " + key);
				}
			}

			if (!State.ContainsKey(id))
			{
				State.Add(id, new StageStateStru(StageState.Locked));
			}
			return State[id].State;
		}
		public string GetHighestStage(StageState state)
		{
			// Scans from the highest combat down and returns the first whose state compares at
			// least the asked one; empty when none does.
			for (int i = stagesData.TotalNbCombat - 1; i >= 0; i--)
			{
				string key = "Combat" + i;
				if (State[key].State >= state)
				{
					return key;
				}
			}

			return string.Empty;
		}
		public bool IsCompletedCombat(string id)
		{
			return stagesData.Data[id].Combat && GetState(id) == StageState.Complete;
		}

		public int TotalCombatCompleted
		{
			get
			{
				int total = 0;
				foreach (string key in stagesData.Data.Keys)
				{
					if (IsCompletedCombat(key))
					{
						total++;
					}
				}

				return total;
			}
		}
		public int TotalCombatCompletedInChapter(int chapterNum)
		{
			int total = 0;
			foreach (KeyValuePair<string, StageDataStru> stageData in stagesData.Chapters["Chapter" + chapterNum])
			{
				if (IsCompletedCombat(stageData.Key))
				{
					total++;
				}
			}

			return total;
		}

		public void DebugResetAll()
		{
			State = new Dictionary<string, StageStateStru>(DefaultStateClean);
		}
		public void DebugUnlockAll()
		{
			// SetState leaves Complete stages as they are.
			Dictionary<string, StageStateStru> newState = new Dictionary<string, StageStateStru>(State);
			foreach (KeyValuePair<string, StageStateStru> state in newState)
			{
				SetState(state.Key, StageState.Unlocked);
			}
		}
		public void DebugUnlockNextChapter()
		{
			for(int i = 0; i <= 61; i++)
			{
				SetState("Combat"+i, StageState.Unlocked);
			}
		}
	}

	/// <summary>
	/// A class, so a stage's state can be changed in place through its dictionary entry.
	/// </summary>
	[System.Serializable]
	public class StageStateStru
	{
		public StageState State;

		public StageStateStru(StageState state = StageState.Locked)
		{
			State = state;
		}
	}

}
