/*
 * Holds a snapshot of one stage's data, built either from a StageDataBehaviour or from explicit
 * values. StoryLocked is the only property with a public setter, and StageData sets it. Derived
 * members turn the id into a combat number, the chapter name into a chapter number, and the id
 * into a title term, and they read enemies from the waves.
 */
using UnityEngine;
using TorsaRen;

namespace Map
{
	public class StageDataStru
	{
		public StageDataStru(StageDataBehaviour data)
		{
			// The parent's name becomes the chapter key; its last character must be a digit for
			// ChapterNum to work.
			Chapter = data.transform.parent.name;
			Boss = data.Boss;
			BossTrio = data.BossTrio;
			Combat = data.Combat;
			CombatTest = data.CombatTest;
			DialogId = data.DialogId;
			Environment = data.Environment;
			LootId = data.LootId;
			LootType = data.LootType;
			LootNb = data.LootNb;
			FlipEnvironment = data.FlipEnvironment;
			Id = data.name;
			StoryBoss = data.StoryBoss;
			TargetScene = data.TargetScene;
			// Holds the same array object as the behaviour.
			Waves = data.waves;

			// Only logs a warning; construction still succeeds.
			checkData();
		}
		public StageDataStru(string chapter, bool boss, bool bossTrio, bool combat, int combatTest, string dialogId, EnvironmentId env, SetId lootId, EquipmentLoot lootType, int lootNb, bool flip, string id, bool storyBoss, ScenesId targetScene, CombatWave[] waves)
		{
			Chapter = chapter;
			Boss = boss;
			BossTrio = bossTrio;
			Combat = combat;
			CombatTest = combatTest;
			DialogId = dialogId;
			Environment = env;
			LootId = lootId;
			LootType = lootType;
			LootNb = lootNb;
			FlipEnvironment = flip;
			Id = id;
			StoryBoss = storyBoss;
			TargetScene = targetScene;
			Waves = waves;

			checkData();
		}
		// properties
		public string Chapter { get; private set; }
		public bool Boss { get; private set; }
		public bool BossTrio { get; private set; }
		public bool Combat { get; private set; }
		public int CombatTest { get; private set; }
		public string DialogId { get; private set; }
		public EnvironmentId Environment { get; private set; }
		public SetId LootId { get; private set; } // filler
		public EquipmentLoot LootType { get; private set; }
		public int LootNb { get; private set; }
		public bool FlipEnvironment { get; private set; }
		public string Id { get; private set; }
		public bool StoryBoss { get; private set; }
		public ScenesId TargetScene { get; private set; }
		public CombatWave[] Waves { get; private set; }

		// computed
		public int CombatNum { get { return Id == "CombatTest" ? CombatTest : int.Parse(Id.Substring("Combat".Length, Id.Length - "Combat".Length)); } }
		/// <summary>
		/// Reads only the final character, so "Chapter3" gives 3.
		/// </summary>
		public int ChapterNum { get { return int.Parse(Chapter.GetLastChars(1)); } }
		public int NbWaves { get { return Waves.Length; } }
		public bool StoryLocked { get; set; }
		public string TitleLocalized { get { return Loc.Get(TitleTerm); } }
		public string TitleTerm { get { return "Stage/" + Id; } }
		public NpcId[] GetEnemies(int waveNum) { return Waves[waveNum].Enemies; }
		/// <summary>
		/// Returns the second enemy of the last wave when that wave has more than one enemy,
		/// otherwise the first; for example, [A, B, C] gives B.
		/// </summary>
		public NpcId LastEnemyInCenter {
			get {
				var enemies = Waves[Waves.Length-1].Enemies;
				return enemies[enemies.Length > 1 ? 1 : 0];
			}
		}
		private void checkData()
		{
			if (Combat)
			{
				if (Waves.Length == 0)
					UnityEngine.Debug.LogWarning(Id + " => has no waves.");
			}
		}

		/// <summary>
		/// Combat stages list their environment and bracketed waves; other stages show their target
		/// scene.
		/// </summary>
		public override string ToString()
		{
			string s = " ";
			if (Combat)
			{
				s += " " + Environment +", ";
				foreach(var w in Waves)
					s += "[" + w.Str() + "] ";
			}
			else
				s += " => " + TargetScene;
			return s;
		}
	}
}
