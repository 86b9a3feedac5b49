/*
 * Loads and saves the game's persistent state through SaveSystem, using one SaveId key for each
 * piece of state. The state objects arrive through the constructor, which Zenject fills, with the
 * hero skin taken from the binding with the SkinHero id. Load reads each key into its state object
 * and passes that object's default as the fallback. Save writes the same values back under the
 * same keys, calls Push, shows the save popup and raises OnGameSaved. CheckMockUpLoad runs Load
 * only if no load has happened yet.
 */
using System;
using TorsaRen;
using TorsaRen.Animation;
using Zenject;

namespace system
{
	public class SaveManager
	{
		public SaveManager(resources.XpHero xpHero, resources.Money money, Hero.ItemState itemState, Town.TownState townState, Merc.MercState mercState, DialogState dialogState, SavePopup saveAlert, Hero.HeroState heroState, Hero.SkillState skillState, Hero.EquipmentState equipmentState, [Zenject.Inject(Id = "SkinHero")] AnimationSpine.SoulSkin heroSkin, EndlessState endlessState, Pet.PetState petState, Map.StagesState stagesState, Home.HomeState homeState, Museum.MuseumStashState museumStash, Training.MissionState missionState, Training.TrainingState trainingState)
		{
			this.endlessState = endlessState;
			this.equipmentState = equipmentState;
			this.heroSkin = heroSkin;
			this.heroState = heroState;
			this.homeState = homeState;
			this.itemState = itemState;
			this.mercState = mercState;
			this.missionState = missionState;
			this.money = money;
			this.museumStash = museumStash;
			this.dialogState = dialogState;
			this.saveAlert = saveAlert;
			this.petState = petState;
			this.skillState = skillState;
			this.stagesState = stagesState;
			this.townState = townState;
			this.trainingState = trainingState;
			this.xpHero = xpHero;
			// Configures SaveSystem when the manager is built, so setup is done before this
			// instance's Load or Save can run.
			SaveSystem.Setup(4U, true);
		}

		/// <summary>
		/// Raised after a Save that wrote data; skipped saves don't raise it.
		/// </summary>
		public event Action OnGameSaved;

		/// <summary>
		/// Lets a scene make sure state is loaded without loading it twice; an explicit Load call
		/// still reloads everything.
		/// </summary>
		public void CheckMockUpLoad()
		{
			if (!this.loaded)
			{
				this.Load();
			}
		}

		public void Load()
		{
			// Set first, so CheckMockUpLoad won't start a second load even if a later read throws.
			this.loaded = true;

			{ // Endless: Max stage
				// Each block replaces a state object's values with the saved ones, passing the
				// object's default as the fallback.
				endlessState.StageIndex = SaveSystem.Load<int>(SaveId.endlessStageIndex, endlessState.DefaultStageIndex);
				endlessState.StageIndexNew = SaveSystem.Load<int>(SaveId.endlessStageIndexNew, endlessState.DefaultStageIndexSeen);
			}

			{ // Equipment
				this.equipmentState.State = SaveSystem.LoadDictionary<string, Hero.EquipmentPieceState>(SaveId.equipmentState, this.equipmentState.DefaultState, true);
			}

			{ // GameStats
				// GameStats is static, so this replaces the stats dictionary for the whole
				// program, including the trophy unlock flags.
				GameStats.State = SaveSystem.LoadDictionary<string, float>(SaveId.gameStats, GameStatsDefault.Default, true);
			}

			{ // Hero
				// The hero name lives in a static property on HeroState, not on the injected
				// instance.
				Hero.HeroState.Name = SaveSystem.Load<string>(SaveId.heroName, this.heroState.DefaultName);
				this.heroState.StatsPoints = SaveSystem.Load<int>(SaveId.heroStatsPoints, this.heroState.DefaultStatsPoints);
				this.heroState.Stats = SaveSystem.LoadDictionary<string, int>(SaveId.heroStats, this.heroState.DefaultStats, true);
				// Hero skin slots go to the injected SkinHero object, with HeroSkinDefault.Default
				// as the fallback.
				this.heroSkin.SlotState = SaveSystem.LoadDictionary<string, SlotState>(SaveId.heroSkin, Hero.HeroSkinDefault.Default, true);
			}

			{ // Home
				this.homeState.State = SaveSystem.LoadDictionary<string, bool>(SaveId.homeState, this.homeState.DefaultState, true);
			}

			{ // Item
				this.itemState.State = SaveSystem.LoadDictionary<string, int>(SaveId.itemState, this.itemState.DefaultState, true);
				this.itemState.New = SaveSystem.LoadList<Hero.ItemId>(SaveId.itemNew, this.itemState.DefaultNew);
			}

			{ // Merc
				this.mercState.State = SaveSystem.LoadDictionary<string, Merc.MercStateStru>(SaveId.mercState, this.mercState.DefaultState, true);
			}

			{ // Training Mission
				this.missionState.State = SaveSystem.LoadDictionary<string, Training.MissionStateStru>(SaveId.missionState, this.missionState.Default, true);
			}

			{ // Money
				this.money.Value = SaveSystem.Load<float>(SaveId.moneyValue, this.money.DefaultValue);
			}

			{ // Museum Stash
				// The loaded stash is copied into the injected instance instead of replacing the
				// field, so the object passed to the constructor stays the one in use.
				this.museumStash.Copy(SaveSystem.Load<Museum.MuseumStashState>(SaveId.museumStash, this.museumStash.Default));
			}

			{ // Npc Dialog
				// Unlike the other dictionaries, queued dialogs are loaded with false as the last
				// argument.
				this.dialogState.Queued = SaveSystem.LoadDictionary<string, string>(SaveId.npcDialogQueued, this.dialogState.DefaultQueued, false);
				this.dialogState.Said = SaveSystem.LoadList<string>(SaveId.npcDialogSaid, this.dialogState.DefaultSaid);
			}

			{ // Pet
				this.petState.State = SaveSystem.LoadDictionary<string, Pet.PetStateStru>(SaveId.petState, this.petState.DefaultState, true);
				this.petState.Equipped = SaveSystem.Load<NpcId>(SaveId.petEquipped, this.petState.DefaultEquipped);
			}

			{ // Skill
				this.skillState.SkillPoints = SaveSystem.Load<int>(SaveId.skillPoints, this.skillState.DefaultPoints);
				this.skillState.State = SaveSystem.LoadDictionary<string, Hero.SkillStateStru>(SaveId.skillState, this.skillState.DefaultState, true);
			}

			{ // Stages
				this.stagesState.Location = SaveSystem.Load<string>(SaveId.mapLocation, this.stagesState.DefaultLocation);
				// Stages use DefaultStateClean as the fallback, while mapLocation holds the map
				// position separately.
				this.stagesState.State = SaveSystem.LoadDictionary<string, Map.StageStateStru>(SaveId.stagesState, this.stagesState.DefaultStateClean, true);
			}

			{ // Town
				this.townState.State = SaveSystem.LoadDictionary<string, bool>(SaveId.townState, this.townState.DefaultState, true);
			}

			{ // Training
				this.trainingState.CampLevel = SaveSystem.Load<int>(SaveId.trainingCampLevel, this.trainingState.DefaultCampLevel);
				this.trainingState.Unlocked = SaveSystem.LoadDictionary<string, bool>(SaveId.trainingUnlocked, this.trainingState.DefaultUnlocked, true);
			}

			{ // XpHero
				this.xpHero.Value = SaveSystem.Load<float>(SaveId.xpValue, this.xpHero.DefaultValue);
			}
			
			// Cleared on every load and never written by Save, so a newly completed stage doesn't
			// carry over across a load.
			this.stagesState.NewlyCompletetedStage = string.Empty;
		}

		public void Save()
		{

			// Nothing is written, shown or raised while the tutorial runs or while the main title
			// scene is active.
			if (Tutorial.Running || ScenesManager.ActiveScene == ScenesId.MainTitle)
			{
				return;
			}

			{
				// Each save records the build version that wrote it.
				SaveSystem.Write<float>(SaveId.version, BuildSettings.Version);
				
				// These writes mirror the Load blocks key for key. A state added to one method
				// needs the same key in the other, or it won't survive a restart.
				SaveSystem.Write<int>(SaveId.endlessStageIndex, endlessState.StageIndex);
				SaveSystem.Write<int>(SaveId.endlessStageIndexNew, endlessState.StageIndexNew);
				SaveSystem.WriteDictionary<string, Hero.EquipmentPieceState>(SaveId.equipmentState, this.equipmentState.State);
				SaveSystem.WriteDictionary<string, float>(SaveId.gameStats, GameStats.State);
				SaveSystem.Write<string>(SaveId.heroName, Hero.HeroState.Name);
				SaveSystem.Write<int>(SaveId.heroStatsPoints, this.heroState.StatsPoints);
				SaveSystem.WriteDictionary<string, int>(SaveId.heroStats, this.heroState.Stats);
				
				SaveSystem.WriteDictionary<string, SlotState>(SaveId.heroSkin, this.heroSkin.SlotState);
				
				SaveSystem.WriteDictionary<string, bool>(SaveId.homeState, this.homeState.State);
				SaveSystem.WriteDictionary<string, int>(SaveId.itemState, this.itemState.State);
				SaveSystem.WriteList<Hero.ItemId>(SaveId.itemNew, this.itemState.New);
				SaveSystem.WriteDictionary<string, Merc.MercStateStru>(SaveId.mercState, this.mercState.State);
				SaveSystem.WriteDictionary<string, Training.MissionStateStru>(SaveId.missionState, this.missionState.State);
				SaveSystem.Write<float>(SaveId.moneyValue, this.money.Value);
				// The whole stash object is written as one value, matching the single Load and
				// Copy of it.
				SaveSystem.Write<Museum.MuseumStashState>(SaveId.museumStash, this.museumStash);
				SaveSystem.WriteDictionary<string, string>(SaveId.npcDialogQueued, this.dialogState.Queued);
				SaveSystem.WriteList<string>(SaveId.npcDialogSaid, this.dialogState.Said);
				SaveSystem.WriteDictionary<string, Pet.PetStateStru>(SaveId.petState, this.petState.State);
				SaveSystem.Write<NpcId>(SaveId.petEquipped, this.petState.Equipped);
				SaveSystem.Write<int>(SaveId.skillPoints, this.skillState.SkillPoints);
				SaveSystem.WriteDictionary<string, Hero.SkillStateStru>(SaveId.skillState, this.skillState.State);
				
				SaveSystem.Write<string>(SaveId.mapLocation, this.stagesState.Location);
				SaveSystem.WriteDictionary<string, Map.StageStateStru>(SaveId.stagesState, this.stagesState.State);
				SaveSystem.WriteDictionary<string, bool>(SaveId.townState, this.townState.State);
				SaveSystem.Write<int>(SaveId.trainingCampLevel, this.trainingState.CampLevel);
				SaveSystem.WriteDictionary<string, bool>(SaveId.trainingUnlocked, this.trainingState.Unlocked);
				SaveSystem.Write<float>(SaveId.xpValue, this.xpHero.Value);
				// Called once, after all the Writes of this save.
				SaveSystem.Push(-1);

				// The popup appears only for saves that passed the check above.
				this.saveAlert.Appear();
			}

			// The event is null when nothing has subscribed, and the check avoids invoking a null
			// delegate.
			if (this.OnGameSaved != null)
			{
				this.OnGameSaved();
			}
		}

		/// <summary>
		/// Set by Load and read only by CheckMockUpLoad.
		/// </summary>
		private bool loaded;
		private EndlessState endlessState;
		private Hero.EquipmentState equipmentState;
		private Home.HomeState homeState;
		private Hero.HeroState heroState;
		private Hero.ItemState itemState;
		private Training.MissionState missionState;
		private resources.Money money;
		private Museum.MuseumStashState museumStash;
		private Merc.MercState mercState;
		private DialogState dialogState;
		private Pet.PetState petState;
		private Hero.SkillState skillState;
		private AnimationSpine.SoulSkin heroSkin;
		private Map.StagesState stagesState;
		private Town.TownState townState;
		private Training.TrainingState trainingState;
		private resources.XpHero xpHero;
		private SavePopup saveAlert;
	}

	/// <summary>
	/// Holds the key strings that Load and Save share; because it is abstract, it is never
	/// instantiated directly.
	/// </summary>
	internal abstract class SaveId
	{
		protected SaveId()
		{
		}

		public const string version = "version";
		public const string endlessStageIndex = "endlessStageIndex";
		public const string endlessStageIndexNew = "endlessStageIndexNew";
		public const string equipmentState = "equipmentState"; 
		public const string gameStats = "gameStats";
		public const string heroName = "heroName";
		public const string heroStatsPoints = "heroStatsPoints";
		public const string heroStats = "heroStats"; 
		public const string heroSkin = "heroSkin"; 
		public const string homeState = "homeState"; 
		public const string itemState = "itemState"; 
		public const string itemNew = "itemNew";
		public const string mapLocation = "mapLocation";
		public const string mercState = "mercState"; 
		public const string missionState = "missionState"; 
		public const string moneyValue = "moneyValue";
		public const string museumStash = "museumStash";
		public const string npcDialogQueued = "npcDialogQueued";
		public const string npcDialogSaid = "npcDialogSaid";
		public const string petState = "petState";
		public const string petEquipped = "petEquipped";

		public const string abilityPoints = "abilityPoints";
		public const string skillPoints = "skillPoints"; 
		/// <summary>
		/// This key string differs from the constant's name. Changing any key string makes Load
		/// read a key that existing saves don't have.
		/// </summary>
		public const string skillState = "skillState_v0.8"; 

		public const string stagesState = "stagesState";
		public const string townState = "townState"; 
		public const string trainingCampLevel = "trainingCampLevel";
		public const string trainingUnlocked = "trainingUnlocked"; 
		public const string xpValue = "xpValue"; 
	}
}
