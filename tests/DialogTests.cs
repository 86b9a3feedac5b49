// Hero creation, the tutorial, talking to a town NPC and the dialog box (J4, J5, J7, J30), and the rules they rest on.
using System.Collections.Generic;
using System.Linq;
using Hero;
using Host;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Game.Tests
{
	static class Play
	{
		public static T Get<T>() => ProjectContext.Instance.Container.Resolve<T>();

		/// <summary>A child of the scene's main object holding a T, its serialized fields set, as the scene file holds it.</summary>
		public static T Child<T>(string name, System.Type with = null, params (string field, object value)[] set) where T : Component
		{
			var go = new GameObject(name) { IsPlaceholder = true };
			go.SetActive(false);
			go.transform.SetParent(GameHost.Main[0].transform, false);
			if (with != null) go.AddComponent(with);
			var c = go.AddComponent<T>();
			foreach (var (f, v) in set) typeof(T).GetField(f, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(c, v);
			go.SetActive(true);
			return c;
		}

		/// <summary>Tutorial.Running and Dialog.Running are static: a tutorial left running would hold back every later test's saves.</summary>
		public static void StopTutorial() => Get<Tutorial>().Stop();

		/// <summary>A left click as the player gives it: down for a frame, then up.</summary>
		public static void ClickMouse() { Input.SimulateMouseButton(0, true); GameHost.Frames(); Input.SimulateMouseButton(0, false); GameHost.Frames(); }

		/// <summary>Clicks through the running dialog (first click completes the line, the next moves on) until it closes.</summary>
		public static void ClickThroughDialog() { for (int i = 0; i < 40 && Dialog.Running; i++) { GameHost.Seconds(0.3f); ClickMouse(); } GameHost.Seconds(1f); }

		/// <summary>Terms the localisation asset would hold (it is editor data, not here): numbered lines of one dialog.</summary>
		public static void Terms(string term, params string[] lines)
		{
			var src = new LanguageSourceData();
			src.AddLanguage("English", "en");
			for (int i = 0; i < lines.Length; i++) src.AddTerm(term + "-" + (i + 1)).Languages[0] = lines[i];
			LocalizationManager.AddSource(src);
		}
	}

	public class HeroCreationTests : GameTest
	{
		[Fact]
		public void RandomNameThenProceedStartsTheTutorial()
		{
			Play.Terms("DialogNpcTown/Sailor/Intro", "Land ahoy!");
			Assert.True(GameHost.Boot("HeroCreation"));
			try { Create(); } finally { Play.StopTutorial(); }
		}

		static void Create()
		{
			GameHost.Seconds(0.5f); // the screen's Start hooks its buttons
			Assert.True(GameHost.Click("ButtonProceed")); // an empty name refuses
			Assert.False(Tutorial.Running);

			var creation = GameHost.Main.OfType<MainHeroCreation>().Single();
			var skin = ((HeroDisplay)typeof(MainHeroCreation).GetField("hero", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(creation)).Skin;
			var hair = GameObject.Find("ColorPaletteHair").GetComponent<ColorPicker>();
			GameHost.Click("RandomizeSkin");
			GameHost.Seconds(0.5f);
			Assert.Equal(hair.Color, skin.GetColor("Hair")); // the picked hair colour dresses the hero
			Assert.Equal(hair.Color, skin.GetColor("HairTop"));

			GameHost.Click("RandomizeName");
			var input = GameObject.Find("NameInput").GetComponent<InputField>();
			Assert.False(string.IsNullOrEmpty(HeroState.Name));
			Assert.Equal(HeroState.Name.ToUpper(), input.text); // the field shows it in capitals
			input.text = "aria"; input.onEndEdit.Invoke(input.text); // typed, then editing ends
			GameHost.Frames();
			Assert.Equal("aria", HeroState.Name);

			GameHost.Click("ButtonProceed");
			Assert.True(Tutorial.Running);
			Assert.Equal(0, Tutorial.Step);
			GameHost.Seconds(3f); // the sailor's intro follows
			Assert.True(Dialog.Running);
			Assert.Equal("Intro", Play.Get<Dialog>().DialogId);
		}
	}

	public class TutorialTests : GameTest
	{
		/// <summary>A new hero named, the tutorial started as the player does.</summary>
		static void NewHero()
		{
			Assert.True(GameHost.Boot("HeroCreation"));
			TorsaRen.SaveSystem.CleanSlot(TorsaRen.SaveSystem.CurrentSlot); // a new game's empty slot
			GameHost.Seconds(0.5f); // the screen's Start hooks its buttons
			GameHost.Click("RandomizeName");
			GameHost.Click("ButtonProceed");
		}

		[Fact]
		public void IntroWrecksTheShip_TheFirstFightIsLostByScript_TheCampTrains_TheSmithForges_TheBossIsBeaten_TheTutorialEnds_NothingSavedUntilThen()
		{
			Play.Terms("DialogNpcTown/Sailor/Intro", "Land ahoy, [playerName]!", "Hold on.", "A reef!", "[shout]Brace!");
			Play.Terms("DialogNpcTown/Trainer/Tutorial1", "Welcome ashore.", "Go to the map.");
			Play.Terms("DialogNpcTown/Trainer/Tutorial2", "Fight it.");
			Play.Terms("DialogNpcTown/Trainer/Tutorial3", "Train first.");
			Play.Terms("DialogNpcTown/Trainer/Tutorial4", "Welcome to the camp.", "Here is some money.", "Unlock a discipline.");
			MapTests.Graph();
			var map = GameHost.BeforeAwake;
			TrainingTests.Scene();
			var camp = GameHost.BeforeAwake;
			GameHost.BeforeAwake = s => // what the scene files hold: the hero menu, the impact particles, the town's scenery and buildings, the map's town and stage graph, the battle screen, the camp, the smithy
			{
				if (s == "HeroMenu") MenuTests.HeroMenuScene();
				if (s == "HeroCreation") new GameObject("ParticlesImpact").AddComponent<ParticleSystem>();
				if (s == "Town") Play.Child<TorsaRen.ParalaxManager>("Paralax");
				if (s == "Town") foreach (var b in new[] { ScenesId.Map, ScenesId.Training, ScenesId.Blacksmith }) Field(Put<Town.ButtonBuilding>(GameHost.Main[0].transform, b.ToString()), "targetScene", b);
				if (s == "Map")
				{
					map(s);
					var first = GameHost.Main[0].GetComponentsInChildren<Map.StageDataBehaviour>(true).First(d => d.name == "Combat0"); // the first fight's ground and three waves, the third the tutorial's boss
					first.Environment = Map.EnvironmentId.Plain;
					first.waves = System.Array.ConvertAll(new int[3], _ => new Map.CombatWave { EnemiesString = new[] { NpcId.MoskitoRed.ToString() } });
				}
				if (s == "Combat") CombatTests.Battle(GameHost.Main[0]);
				if (s == "Training") camp(s);
				if (s == "Blacksmith") TownTests.Smithy(GameHost.Main[0]);
			};
			try
			{
				NewHero();
				GameHost.Seconds(3f);
				Play.ClickThroughDialog(); // the 4th line wrecks the ship, the white fill loads the town
				GameHost.Seconds(5f);
				Assert.Equal("Town", SceneManager.GetActiveScene().name);
				Assert.Equal(2, Tutorial.Step); // the town's load advanced the step
				Assert.False(TorsaRen.SaveSystem.SlotExists(TorsaRen.SaveSystem.CurrentSlot)); // the town's autosave is held back
				GameHost.Seconds(8f); // the camera pans over the wreck, then the trainer speaks
				Assert.Equal("Tutorial1", Play.Get<Dialog>().DialogId);
				Play.ClickThroughDialog();
				Assert.Equal(3, Tutorial.Step); // his dialog's end moved the tutorial on: the map opens
				Assert.True(Play.Get<Town.TownState>().Get(ScenesId.Map));
				GameHost.Seconds(2f); // its unlock effect
				GameHost.Click("Map"); // the building the pointer shows
				MapTests.Reach("Map");
				Assert.Equal("Map", SceneManager.GetActiveScene().name);
				Assert.Equal(4, Tutorial.Step); // the click moved it on: the pointer goes to the first fight
				GameHost.Seconds(3f);
				GameHost.Click("Combat0"); // the fight the pointer shows
				MapTests.Reach("Combat");
				GameHost.Seconds(4f);
				Assert.Equal(5, Tutorial.Step); // the fight's load: the trainer speaks
				Assert.Equal("Tutorial2", Play.Get<Dialog>().DialogId);
				Play.ClickThroughDialog();
				Assert.Equal(Tutorial.StepLoseFight, Tutorial.Step);

				// the scripted fight is lost (the enemy's blows, which its animation's events would land): the trainer speaks, then the map
				var cm = GameHost.Scene.Container.Resolve<Combat.CombatManager>();
				var hero = GameHost.Scene.Container.Resolve<Combat.FighterHero>();
				cm.Enemies[0].ActionManager.Do(Combat.ActionId.AtkMelee);
				for (int i = 0; i < 100 && !hero.State.Dead; i++) hero.GetHit(cm.Enemies[0]);
				GameHost.Seconds(6f);
				Assert.Equal("Tutorial3", Play.Get<Dialog>().DialogId);
				Play.ClickThroughDialog();
				GameHost.Seconds(3f);
				Assert.Equal("Map", SceneManager.GetActiveScene().name);
				Assert.Equal(Tutorial.StepLoseFight + 3, Tutorial.Step); // back on the map, the pointer goes to the town
				Assert.False(TorsaRen.SaveSystem.SlotExists(TorsaRen.SaveSystem.CurrentSlot));
				GameHost.Seconds(2f);
				Assert.True(GameHost.Click("Town")); // the stage the pointer shows: home
				MapTests.Reach("Town");
				GameHost.Seconds(3f);
				Assert.Equal("Town", SceneManager.GetActiveScene().name);
				Assert.True(Play.Get<Town.TownState>().Get(ScenesId.Training)); // the training camp opens, its building pointed at
				var money = Play.Get<resources.Money>();
				float cash = money.Value;
				GameHost.Click("Training");
				MapTests.Reach("Training");
				GameHost.Seconds(3f);
				Assert.Equal(Tutorial.StepMoneyTraining, Tutorial.Step); // the trainer speaks, and pays on his second line
				Play.ClickThroughDialog();
				GameHost.Seconds(3f);
				Assert.True(money.Value > cash);
				GameHost.Click("MainTraining/UI/Lobby/Melee/ButtonUnlock");
				Assert.True(Play.Get<Training.TrainingState>().IsUnlocked(MainStats.Melee)); // the first discipline, bought with it
				TrainingTests.Begin(MainStats.Melee); // the card, the instructions clicked away: the session starts
				var melee = GameHost.Scene.Container.Resolve<Training.TrainingMelee>();
				var skin = Play.Get<HeroDisplay>().Skin;
				TrainingTests.Parry(60 * 60, () => Dialog.Running); // the apples parried with the keys until five stats pause it
				Assert.True(melee.StatsGained >= Tutorial.MeleeStatsRequired);
				Assert.Equal("Tutorial5", Play.Get<Dialog>().DialogId);
				Play.ClickThroughDialog();
				GameHost.Click("MainTraining/UI/Common/ButtonBack"); // the back button it points at: the result counts the stats in
				for (int i = 0; i < 60 * 30 && Training.TrainingResult.Running; i++) GameHost.Frames();
				Assert.Equal(HeroSkinDefault.DefaultWeapon, skin.GetAttachment("Weapon")); // the stick back in hand
				TownTests.ClickAway(); // the new skill's popup, then the trainer
				Assert.Equal(Tutorial.StepUpgradeCamp[0], Tutorial.Step);
				GameHost.Click("MainTraining/UI/Common/TopMenu/ButtonOpen");
				GameHost.Seconds(1f);
				for (int i = 0; i < 3; i++) { GameHost.Click("MainTraining/UI/Common/TopMenu/ButtonUpgrade"); GameHost.Seconds(2f); } // each part built
				Assert.Equal(3, Play.Get<Training.TrainingState>().CampLevel);
				GameHost.Click("MainTraining/UI/Common/ButtonBack");
				GameHost.Seconds(2f);
				Assert.Equal(Tutorial.StepPauseTraining[1], Tutorial.Step); // the Defense card pointed at: bought and played
				GameHost.Click("MainTraining/UI/Lobby/Defense/ButtonUnlock");
				TrainingTests.Begin(MainStats.Defense);
				Assert.Equal(MainStats.Defense, Training.MainTraining.Current);
				TrainingTests.Block(60 * 90, () => Dialog.Running);
				Assert.True(GameHost.Scene.Container.Resolve<Training.TrainingDefense>().StatsGained >= Tutorial.DefenseStatsRequired);
				TownTests.ClickAway();
				GameHost.Click("MainTraining/UI/Common/ButtonBack");
				for (int i = 0; i < 60 * 30 && Training.TrainingResult.Running; i++) GameHost.Frames();
				GameHost.Click("ButtonHeroMenu"); // the avatar: the hero menu, its Melee stats card pointed at
				GameHost.Seconds(2f);
				Assert.Equal(Tutorial.StepSpendStats, Tutorial.Step);
				GameHost.Click("HeroMenu/STATS/Melee");
				TownTests.ClickAway();
				GameHost.Click("HeroMenu/ButtonBack");
				GameHost.Seconds(1f);
				GameHost.Click("MainTraining/UI/Common/ButtonBack"); // to the town, the smith pointed at
				MapTests.Reach("Town");
				GameHost.Seconds(3f); // its unlock effect
				GameHost.Click("Blacksmith");
				MapTests.Reach("Blacksmith");
				GameHost.Seconds(3f);
				GameHost.Click("MainBlacksmith/UI/ButtonBuyMelee"); // the first weapon, forged on the hammer's strike
				TownTests.Strike();
				GameHost.Seconds(3f);
				TownTests.ClickAway(); // the new set's popup, then the trainer
				GameHost.Click("ButtonHeroMenu");
				GameHost.Seconds(2f);
				GameHost.Click("TabINVENTORY");
				GameHost.Seconds(1f);
				Assert.Equal(Tutorial.StepChooseWeapon, Tutorial.Step);
				GameHost.Click("Sword" + EquipmentData.SetList[Play.Get<EquipmentState>().GetLastBought(EquipmentCategory.Melee)]);
				GameHost.Click("HeroMenu/ButtonBack");
				GameHost.Seconds(2f);
				Assert.Equal("Tutorial12Sword", Play.Get<Dialog>().DialogId); // the trainer on the sword taken
				Play.ClickThroughDialog();
				Assert.False(TorsaRen.SaveSystem.SlotExists(TorsaRen.SaveSystem.CurrentSlot));
				GameHost.Click("MainBlacksmith/UI/ButtonBack"); // the back button it points at: the town, the trainer's next words, the map pointed at
				MapTests.Reach("Town");
				GameHost.Seconds(3f);
				Assert.Equal(Tutorial.StepClickMap[1], Tutorial.Step);
				GameHost.Click("Map");
				MapTests.Reach("Map");
				GameHost.Seconds(3f);
				GameHost.Click("Combat0"); // the first fight again, its third wave the boss
				MapTests.Reach("Combat");
				Assert.Equal(Tutorial.StepBoss, Tutorial.Step);
				Assert.Empty(CombatTests.PlayOut(GameHost.Scene.Container.Resolve<Combat.CombatManager>()).Enemies); // won with the new sword
				GameHost.Seconds(6f); // the trainer speaks, the chest falls
				Assert.Equal(Tutorial.StepBattleChest, Tutorial.Step);
				GameHost.Click(Combat.CombatLoot.Instance.Chest.name); // the chest it points at, then the result's button
				GameHost.Seconds(3f);
				GameHost.Click("ButtonContinue");
				MapTests.Reach("Map");
				GameHost.Seconds(3f); // the trainer's last words end it
				Assert.False(Tutorial.Running);
				Assert.Equal(1f, TorsaRen.GameStats.Get(GameStatsId.TutorialDone));
				Assert.False(TorsaRen.SaveSystem.SlotExists(TorsaRen.SaveSystem.CurrentSlot)); // the map's save came while it still ran
				GameHost.Click("Town");
				MapTests.Reach("Town");
				Assert.True(TorsaRen.SaveSystem.SlotExists(TorsaRen.SaveSystem.CurrentSlot)); // the town's autosave, the first
			}
			finally { GameHost.BeforeAwake = null; Play.StopTutorial(); }
		}

		[Fact]
		public void SkippingCompletesTheTutorialAndOpensTheTown()
		{
			NewHero();
			try
			{
				Assert.True(Tutorial.Running);
				Play.Get<Tutorial>().Skip(); // the debug keys' way to its end (completeTutorial)
				GameHost.Seconds(2f);
				Assert.False(Tutorial.Running);
				Assert.Equal(1f, TorsaRen.GameStats.Get(GameStatsId.TutorialDone));
				var town = Play.Get<Town.TownState>();
				Assert.True(town.Get(ScenesId.Map) && town.Get(ScenesId.Training) && town.Get(ScenesId.Blacksmith));
				Assert.Equal("Town", SceneManager.GetActiveScene().name);
				Assert.True(TorsaRen.SaveSystem.SlotExists(TorsaRen.SaveSystem.CurrentSlot)); // saving resumes
			}
			finally { Play.StopTutorial(); }
		}
	}

	public class NpcDialogTests : GameTest
	{
		/// <summary>The town, its barman having the first chapter to tell.</summary>
		static Town.NpcTown TownWithBarman()
		{
			Play.Terms("DialogHops/Barman/Chapter1", "[tease]Welcome, [playerName].", "Clear the forest.");
			Town.NpcTown barman = null;
			GameHost.BeforeAwake = s =>
			{
				if (s != "Town") return;
				// one combat won (the stage table comes from the Map scene's data, not here): the barman has the first chapter to tell
				DialogState.Instance.CheckNewInTown(1, 0f);
				barman = Play.Child<Town.NpcTown>("Barman", null, ("id", NpcTownId.Barman)); // as the town's scene file holds him
			};
			try { Assert.True(GameHost.Boot("Town")); } finally { GameHost.BeforeAwake = null; }
			GameHost.Seconds(1f);
			return barman;
		}

		[Fact]
		public void BarmanGivesTheFirstQuest()
		{
			var barman = TownWithBarman();
			var state = Play.Get<DialogState>();
			Assert.True(state.HasAnyLineToSay(NpcTownId.Barman));
			Assert.True(barman.Alert.gameObject.activeSelf);
			Assert.False(state.HasGivenQuest(1));

			var dialog = Play.Get<Dialog>();
			var lines = new List<int>(); int completed = 0;
			dialog.Write += lines.Add; dialog.Completed += () => completed++;
			Assert.True(GameHost.Click("Barman"));
			Assert.True(Dialog.Running);
			Play.ClickThroughDialog();
			Assert.Equal(new[] { 0, 1 }, lines);
			Assert.Equal(1, completed);
			Assert.True(state.HasGivenQuest(1));
			Assert.False(state.HasAnyLineToSay(NpcTownId.Barman));
			Assert.False(barman.Alert.gameObject.activeSelf);
			Assert.True(GameHost.Click("Barman")); // nothing left to say
			Assert.False(Dialog.Running);
		}

		[Fact]
		public void HoldingTheButtonSkipsTheDialog()
		{
			TownWithBarman();
			var lines = new List<int>(); int completed = 0;
			Play.Get<Dialog>().Write += lines.Add; Play.Get<Dialog>().Completed += () => completed++;
			GameHost.Click("Barman");
			GameHost.Seconds(0.6f);
			Input.SimulateMouseButton(0, true);
			GameHost.Seconds(2f);
			Input.SimulateMouseButton(0, false);
			GameHost.Seconds(1f);
			Assert.False(Dialog.Running);
			Assert.Equal(1, completed);
			Assert.DoesNotContain(1, lines); // the second line was never written
		}
	}

	public class DialogRulesTests : GameTest
	{
		[Fact]
		public void ParserReplacesEmotionAndNameTags()
		{
			HeroState.Name = "ARIANE";
			InputIds.SetBindings(TorsaRen.UserSettings.KeyboardLayoutType.QWERTY); // as the user settings set them
			var p = DialogParser.ParseLine("[shake]You, [playerName]... [playerNameCut]- [playerName]! Press [input][" + InputIds.Skill1 + "].");
			Assert.Equal(EmotionId.Shake, p.Emotion);
			Assert.Equal("You, ARIANE... ARIA- ARIANE! Press Q.", p.Line);
			p = DialogParser.ParseLine("Plain [playerNameStretched]");
			Assert.Equal(EmotionId.Neutral, p.Emotion);
			Assert.Matches("^Plain A+RI+A+NE+$", p.Line); // vowels stretched
		}

		[Fact]
		public void LineQueueKeepsOrderAndSaysEachOnce()
		{
			var state = Project().Resolve<DialogState>();
			state.Queued = state.DefaultQueued; state.Said = state.DefaultSaid; // a new game's, as SaveManager.Load gives them
			state.AddLine(NpcTownId.Barman, "Chapter1");
			state.AddLine(NpcTownId.Barman, "Chat1");
			state.AddLine(NpcTownId.Barman, "Chapter1"); // already queued once: never again
			Assert.True(state.HasAnyLineToSay(NpcTownId.Barman));
			Assert.False(state.HasAnyLineToSay(NpcTownId.Trainer));
			Assert.False(state.HasGivenQuest(1)); // queued, not yet spoken
			Assert.Equal("Chapter1", state.SayLine(NpcTownId.Barman));
			Assert.True(state.HasGivenQuest(1));
			Assert.Equal("Chat1", state.SayLine(NpcTownId.Barman));
			Assert.Equal(string.Empty, state.SayLine(NpcTownId.Barman));
			Assert.False(state.HasAnyLineToSay(NpcTownId.Barman));
			state.AddLine(NpcTownId.Barman, "Chapter1");
			Assert.False(state.HasAnyLineToSay(NpcTownId.Barman));
		}

		[Fact]
		public void NamesComeFromTheGendersListWithoutRepeatingInACycle()
		{
			Project();
			HeroNames.Init();
			var male = Enumerable.Range(0, 50).Select(i => HeroNames.GetName(Gender.Male)).ToList();
			var female = Enumerable.Range(0, 50).Select(i => HeroNames.GetName(Gender.Female)).ToList();
			Assert.Equal(50, male.Distinct().Count());
			Assert.Equal(50, female.Distinct().Count());
			Assert.Contains("Gwendolin", Enumerable.Range(0, 300).Select(i => HeroNames.GetName(Gender.Female)));
			Assert.DoesNotContain("Gwendolin", Enumerable.Range(0, 300).Select(i => HeroNames.GetName(Gender.Male)));
		}
	}
}
