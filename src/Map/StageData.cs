/*
 * Builds the runtime stage table from the scene's StageDataBehaviour components. Data is keyed by
 * stage id, and Chapters by chapter parent name, then by behaviour name. From these it derives the
 * story-lock chain, each chapter's first fight and totals. It also holds a static reverb preset
 * for each environment.
 */
using System.Collections.Generic;
using TorsaRen;
using UnityEngine;

namespace Map
{
	using Data = Dictionary<string, StageDataStru>;
	using ChapterData = Dictionary<string, Dictionary<string, StageDataStru>>;

	public class StageData
	{
		public Data Data { get; private set; }
		public ChapterData Chapters { get; private set; }

		public StageDataStru Get(string id)
		{
			// Returns null when the table has not been built yet or when DebugCheckKey rejects the
			// id.
			return Data != null && Data.DebugCheckKey(id) ? Data[id] : null;
		}

		public void StoreBehaviourData(StageDataBehaviour[] allStagesBehaviour)
		{
			Chapters = new ChapterData();

			Data = new Data();
			foreach (var d in allStagesBehaviour)
			{
				var stage = new StageDataStru(d);

				// A duplicate stage id makes Add throw.
				Data.Add(stage.Id, stage);
				if (!Chapters.ContainsKey(stage.Chapter))
					Chapters.Add(stage.Chapter, new Dictionary<string, StageDataStru>());
				Chapters[stage.Chapter].Add(d.name, stage); // 1_1
			}

			// Each combat is story-locked when the previous combat is a story boss; for example,
			// if Combat3 is a story boss, Combat4 becomes StoryLocked. The loop stops at the first
			// missing number. With i = 1 it reads Combat0, which must exist whenever Combat1 does.
			for (int i = 1; i < TotalNbCombat; ++i)
			{
				if (!Data.ContainsKey("Combat" + i))
					break;
				Data["Combat" + i].StoryLocked = Data["Combat" + (i - 1)].StoryBoss;
			}
		}

		/// <summary>
		/// Returns the combat with the lowest number in the chapter; for example, combats 5, 6 and
		/// 7 give "Combat5". A chapter without any combat gives "Combat1000". An unknown chapter
		/// key throws.
		/// </summary>
		public string GetFirstFightFromChapter(int chapterNum)
		{
			var list = Chapters["Chapter" + chapterNum];
			int lowest = 1000;
			foreach (var il in list)
			{
				if (il.Value.Combat)
					lowest = Mathf.Min(lowest, il.Value.CombatNum);
			}
			return "Combat" + lowest;
		}

		/// <summary>
		/// Counts the distinct chapter parent names.
		/// </summary>
		public int TotalNbChapter { get { return Chapters.Count; } }

		/// <summary>
		/// Recounted on every access by scanning all stages.
		/// </summary>
		public int TotalNbCombat
		{
			get {
				int count = 0;
				foreach (var d in Data)
				{
					if (d.Value.Combat)
						count++;
				}
				return count;
			}
		}
		public int TotalNbWave
		{
			get {
				int count = 0;
				foreach (var d in Data)
				{
					if (d.Value.Combat)
						count += d.Value.Waves.Length;
				}
				return count;
			}
		}

		/// <summary>
		/// Maps each environment to an audio reverb preset.
		/// </summary>
		public static readonly Dictionary<EnvironmentId, UnityEngine.AudioReverbPreset> Reverberation = new Dictionary<EnvironmentId, AudioReverbPreset>()
		{
			{ EnvironmentId.Beach,			AudioReverbPreset.Plain },
			{ EnvironmentId.Cave,			AudioReverbPreset.Cave },
			{ EnvironmentId.Cliff,			AudioReverbPreset.Plain },
			{ EnvironmentId.Forest,			AudioReverbPreset.Forest },
			{ EnvironmentId.ForestMagic,	AudioReverbPreset.Forest },
			{ EnvironmentId.Grotto,			AudioReverbPreset.Quarry },
			{ EnvironmentId.Hill,			AudioReverbPreset.Plain },
			{ EnvironmentId.HillTop,		AudioReverbPreset.Plain },
			{ EnvironmentId.MountainHigh,	AudioReverbPreset.Mountains },
			{ EnvironmentId.MountainLow,	AudioReverbPreset.Mountains },
			{ EnvironmentId.MountainTop,	AudioReverbPreset.Mountains },
			{ EnvironmentId.Plain,			AudioReverbPreset.Plain },
			{ EnvironmentId.PlainMeteor,	AudioReverbPreset.Plain },
			{ EnvironmentId.Ship,			AudioReverbPreset.Plain },
			{ EnvironmentId.Swamp,			AudioReverbPreset.Forest },
			{ EnvironmentId.Tower,			AudioReverbPreset.Room },
			{ EnvironmentId.Volcano,		AudioReverbPreset.Plain },
		};
	}
}
