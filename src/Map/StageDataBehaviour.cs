/*
 * Inspector-edited data attached to each stage object. StageData reads it through StageDataStru
 * when the map starts. Each property wraps one serialized field, and CopyInEditor duplicates
 * another stage's settings.
 */
using TorsaRen;
using UnityEngine;

namespace Map
{
	public class StageDataBehaviour : SGBehaviour
	{
		[SerializeField] private bool boss;
		[SerializeField] private bool bossTrio;
		[SerializeField] private bool combat;
		[SerializeField] private int combatTest;
		[SerializeField] private string dialogId = string.Empty;
		[SerializeField] private bool flagCut;
		[SerializeField] private bool flipBackground;
		[SerializeField] private EnvironmentId environment;
		[SerializeField] private SetId loodId; // filler
		[SerializeField] private EquipmentLoot lootType;
		[SerializeField] private bool storyBoss;
		[SerializeField] private ScenesId targetScene;

		[SerializeField] private int lootNb;

		/// <summary>
		/// Starts as an empty array, so Length is 0 on a new component rather than null.
		/// </summary>
		[HideInInspector] public CombatWave[] waves = new CombatWave[0];

		// properties
		public bool Boss { get { return boss; } set { boss = value; } }
		public bool BossTrio { get { return bossTrio; } set { bossTrio = value; } }
		public bool Combat { get { return combat; } set { combat = value; } }
		public int CombatTest { get { return combatTest; } set { combatTest = value; } }
		public string DialogId { get { return dialogId; } set { dialogId = value; } }
		public bool FlagCut { get { return flagCut; } set { flagCut = value; } }
		public bool FlipEnvironment { get { return flipBackground; } set { flipBackground = value; } }
		public EnvironmentId Environment { get { return environment; } set { environment = value; } }
		public SetId LootId { get { return loodId; } set { loodId = value; } }
		public EquipmentLoot LootType { get { return lootType; } set { lootType = value; } }
		public int LootNb { get { return lootNb; } set { lootNb = value; } }
		public bool StoryBoss { get { return storyBoss; } set { storyBoss = value; } }
		public ScenesId TargetScene { get { return targetScene; } set { targetScene = value; } }

		/// <summary>
		/// Copies every setting. Waves gets new arrays, and each wave's enemy strings are copied
		/// element by element into them.
		/// </summary>
		public void CopyInEditor(StageDataBehaviour source)
		{
			boss = source.boss;
			bossTrio = source.BossTrio;
			combat = source.Combat;
			combatTest = source.CombatTest;
			dialogId = source.DialogId;
			flagCut = source.FlagCut;
			environment = source.Environment;
			loodId = source.LootId;
			lootType = source.LootType;
			lootNb = source.LootNb;
			flipBackground = source.flipBackground;
			storyBoss = source.StoryBoss;
			targetScene = source.TargetScene;
			waves = new CombatWave[source.waves.Length];
			for(int wi = 0; wi < source.waves.Length; ++wi){
				waves[wi].EnemiesString = new string[source.waves[wi].EnemiesString.Length];
				for(int ei = 0; ei < source.waves[wi].EnemiesString.Length; ++ei){
					waves[wi].EnemiesString[ei] = source.waves[wi].EnemiesString[ei];
				}
			}
		}

		/// <summary>
		/// Joins each wave's Str() with " // ", which also follows the last wave.
		/// </summary>
		public override string ToString()
		{
			string s = string.Empty;
			foreach(var w in waves)
				s += w.Str() + " // ";
			return s;
		}
	}
}
