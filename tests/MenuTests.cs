// Title screen saves (J2, J3), save and load (J31), hero menu (J26), pause/options/language/quit (J27), leaderboard (J28), credits (J29), debug cheats off (J34).
using System.Linq;
using System.Reflection;
using Host;
using system;
using TorsaRen;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Game.Tests
{
	public class MenuTests : GameTest
	{
		[Fact]
		public void ASavedSlotContinuesInTownWithItsState_AnEmptyOneStartsHeroCreation()
		{
			float money = SaveGame(1, "Aria", () => GameStats.Set(GameStatsId.TotalGameTime.Str(), 90000f));
			SaveSystem.CleanSlot(0); // slot 0 left empty
			Title();
			var slot = Slot(1);
			Assert.Equal("Aria", ((Text)Field(slot, "heroName")).text); // the slot shows its hero
			Assert.Equal("25h 00m", ((Text)Field(slot, "timePlayed")).text); // and its whole play time, past a day
			Assert.True(((GameObject)Field(slot, "content")).activeSelf);
			Assert.False(((GameObject)Field(Slot(0), "content")).activeSelf);

			GameHost.Click("SaveSlot1");
			GameHost.Seconds(3f);
			Assert.Equal("Town", SceneManager.GetActiveScene().name);
			Assert.Equal(1, SaveSystem.CurrentSlot);
			Assert.Equal(money, GameHost.Scene.Container.Resolve<resources.Money>().Value);
			Assert.Equal("Aria", Hero.HeroState.Name);

			Title();
			GameHost.Click("SaveSlot0");
			GameHost.Seconds(3f);
			Assert.Equal("HeroCreation", SceneManager.GetActiveScene().name);
			Assert.Equal(0, SaveSystem.CurrentSlot);
		}

		[Fact]
		public void AnOldSaveIsWipedOnTheTitle_AndDeletingASlotNeedsConfirmation()
		{
			SaveGame(1, "Aria");
			SaveSystem.Write<float>("version", BuildSettings.OldestCompatibleVersion - 0.1f); // a save from an older build
			SaveSystem.Push(2);
			SaveSystem.CleanSlot(0);
			Title();
			Assert.False(SaveSystem.SlotExists(2));
			Assert.False(((GameObject)Field(Slot(2), "content")).activeSelf);

			Assert.False(GameHost.Click("BtnDelete0")); // an empty slot hides its delete button
			GameHost.Click("BtnDelete1");
			Assert.True(Popup.Running);
			GameHost.Click("Cancel");
			GameHost.Seconds(1f);
			Assert.True(SaveSystem.SlotExists(1));
			GameHost.Click("BtnDelete1");
			GameHost.Click("Confirm");
			GameHost.Seconds(1f);
			Assert.False(SaveSystem.SlotExists(1));
			Assert.False(((GameObject)Field(Slot(1), "content")).activeSelf);
			Assert.False(Popup.Running);
		}

		[Fact]
		public void ASaveIsOneEncryptedFile_NotWrittenOnTheTitleOrDuringTheTutorial()
		{
			SaveGame(1, "Aria");
			string file = Application.persistentDataPath + "/slot1", saved = System.IO.File.ReadAllText(file);
			Assert.False(saved.StartsWith("{")); // encrypted
			var c = GameHost.Scene.Container;
			c.Resolve<resources.Money>().Increase(100f);
			var tutorial = ProjectContext.Instance.Container.Resolve<Tutorial>();
			try
			{
				tutorial.Start(ProjectContext.Instance.Container.Resolve<Hero.HeroDisplay>());
				Assert.True(Tutorial.Running);
				c.Resolve<SaveManager>().Save();
			}
			finally { tutorial.Stop(); }
			Assert.Equal(saved, System.IO.File.ReadAllText(file));

			Title();
			SaveSystem.SetCurrentSlot(1);
			ProjectContext.Instance.Container.Resolve<SaveManager>().Save();
			Assert.Equal(saved, System.IO.File.ReadAllText(file));
		}

		[Fact]
		public void PauseByButtonEscapeAndFocusLoss_OptionsLanguageAndQuit()
		{
			Title(s => // the title's language buttons; the pause menu's options screen and quit button (parts of its prefab)
			{
				if (s != "MainTitle") return;
				var group = (Component)Field(GameHost.Main[0], "btnGroupLanguage");
				foreach (var l in new[] { "English", "French" }) Field(Put<TorsaRen.UI.SGButtonLanguage>(group.transform, "Lang" + l), "language", l);
			});
			GameHost.Click("French");
			Assert.Equal("French", UserSettings.Language);
			Assert.Equal("French", I2.Loc.LocalizationManager.CurrentLanguage);
			GameHost.Click("English");

			SaveGame(1, "Aria"); // into Home
			var esc = ProjectContext.Instance.Container.Resolve<EscapeMenu>();
			foreach (var b in new[] { "ButtonEscapeMenu", "ButtonResume" }) Field(esc.gameObject.GetComponentNamed<ButtonShowHide>(b, true), "UIElement", esc.Menu); // both show or hide the menu
			GameHost.Click("ButtonEscapeMenu");
			Assert.True(GlobalManager.GamePaused);
			Assert.Equal(0f, SGTime.Scale);
			GameHost.Click("ButtonEscapeMenu");
			Assert.False(GlobalManager.GamePaused);
			GameHost.Key(KeyCode.Escape);
			Assert.True(GlobalManager.GamePaused);
			GameHost.Key(KeyCode.Escape); // inputs are blocked while paused: the menu's resume button resumes
			Assert.True(GlobalManager.GamePaused);
			GameHost.Click("ButtonResume");
			Assert.False(GlobalManager.GamePaused);
			EngineLoop.SetFocus(false);
			GameHost.Frames(2);
			Assert.True(GlobalManager.GamePaused);
			EngineLoop.SetFocus(true);
			GameHost.Click("ButtonEscapeMenu");
			Assert.False(GlobalManager.GamePaused);

			var options = Put<ScreenOptions>(esc.Menu.transform, "Options");
			var keys = (Component)Field(options, "btnGroupKeyboard");
			foreach (var k in new[] { "QWERTY", "AZERTY" }) Put<TorsaRen.UI.SGButton>(keys.transform, k);
			GameHost.Click("ButtonEscapeMenu"); // the menu, its options screen open
			var master = GameObject.Find("SliderMaster").GetComponent<Slider>();
			master.normalizedValue = 0.5f;
			Assert.Equal(0.5f, UserSettings.MasterVolume);
			Assert.Equal(0.5f, PlayerPrefs.GetFloat("Master Volume"));
			master.normalizedValue = 1f;
			GameHost.Click("AZERTY");
			Assert.Equal(UserSettings.KeyboardLayoutType.AZERTY, UserSettings.KeyboardLayout);
			Assert.Equal(KeyCode.A, SGInput.GetKeyCode(InputIds.Skill1)); // Skill1 moves from Q to A
			GameHost.Click("QWERTY");

			Put<TorsaRen.UI.ButtonQuit>(esc.Menu.transform, "ButtonQuit");
			Assert.False(Application.quitRequested);
			Assert.False(GameHost.Command("click ButtonQuit")); // the run ends with the frame in which the game quit
			Assert.True(Application.quitRequested);
			Assert.True(GameHost.Ended);
		}

		[Fact]
		public void CreditsScrollAndGoBackToTheTitle_OrToTheTavernTheyCameFrom()
		{
			GameHost.BeforeAwake = s => { if (s == "Credits") Field(GameHost.Main[0], "curve", AnimationCurve.Linear(0f, 0f, 1f, 1f)); }; // the scroll's curve
			try { GameHost.Boot("Credits"); } finally { GameHost.BeforeAwake = null; }
			var scroll = (RectTransform)Field(GameHost.Main[0], "scrolling");
			GameHost.Seconds(5f);
			Assert.True(scroll.localPosition.y > 0f);
			Assert.Null(GameObject.Find("ButtonBack")); // shown at the end, or on a held click
			Input.SimulateMouseButton(0, true); GameHost.Frames(2); Input.SimulateMouseButton(0, false);
			GameHost.Click("ButtonBack");
			GameHost.Seconds(3f);
			Assert.Equal("MainTitle", SceneManager.GetActiveScene().name);

			MainCredits.FromTavern = true; // as the tavern's last chat sends the player here
			GameHost.Boot("Credits");
			Input.SimulateMouseButton(0, true); GameHost.Frames(2); Input.SimulateMouseButton(0, false);
			GameHost.Click("ButtonBack");
			GameHost.Seconds(3f);
			Assert.Equal("Tavern", SceneManager.GetActiveScene().name);
			Assert.False(MainCredits.FromTavern);
		}

		[Fact]
		public void WithoutTheDebugFlagTheCheatKeysDoNothing()
		{
			GameHost.Boot("Town");
			GameHost.Seconds(1f);
			var c = GameHost.Scene.Container;
			Assert.False(SGDebug.DebugOn);
			float xp = c.Resolve<resources.XpHero>().Value;
			var town = string.Join(",", c.Resolve<Town.TownState>().State);
			int days = 0;
			c.Resolve<Days>().OnIncrease += d => days++;
			Input.SimulateKeyDown(KeyCode.Space);
			foreach (var k in new[] { KeyCode.A, KeyCode.D, KeyCode.X, KeyCode.U }) Input.SimulateKeyDown(k); // unlock, days, xp
			GameHost.Frames(3);
			foreach (var k in new[] { KeyCode.Space, KeyCode.A, KeyCode.D, KeyCode.X, KeyCode.U }) Input.SimulateKeyUp(k);
			GameHost.Frames();
			Assert.False(SGDebug.IsPressing);
			Assert.Equal(0, days);
			Assert.Equal(xp, c.Resolve<resources.XpHero>().Value);
			Assert.Equal(town, string.Join(",", c.Resolve<Town.TownState>().State));
			Assert.Equal("Town", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void TheLeaderboardButtonStaysHiddenOnAStandaloneBuild()
		{
			Assert.Equal(PlatformPC.Standalone, BuildSettings.PlatformPC);
			SaveGame(2, "Aria", () => GameStats.Increase(NpcId.Soph.str() + GameStatsId.Killed, 1f)); // Soph killed: a Steam or GOG build would show it now
			Title();
			GameHost.BeforeAwake = s => { if (s == "Town") Put<ButtonLeaderboard>(GameHost.Main[0].transform, "Leaderboards"); }; // in the town's ui
			try { GameHost.Click("SaveSlot2"); GameHost.Seconds(3f); }
			finally { GameHost.BeforeAwake = null; }
			Assert.Equal("Town", SceneManager.GetActiveScene().name);
			Assert.True(GameStatsHelper.HasKilled(NpcId.Soph));
			Assert.NotNull(Leaderboard.Instance);
			Assert.False(GameHost.Click("Leaderboards"));
			Assert.False(Leaderboard.IsOpen);
		}

		[Fact]
		public void HeroMenuOpensOnTab_SpendsStatAndSkillPoints_ResetsSkills_EquipsTheBest_AndSavesOnClose()
		{
			GameHost.BeforeAwake = s =>
			{
				if (s == "HeroMenu") HeroMenuScene();
				if (s == "Home") Put<Hero.HeroAvatar>(Put<RectTransform>(GameHost.Main[0].transform, "UI"), "HeroAvatar"); // the scene's ui shows the hero's avatar
			};
			try { GameHost.Boot("Home"); } finally { GameHost.BeforeAwake = null; }
			GameHost.Seconds(1f);
			var p = ProjectContext.Instance.Container;
			var hero = p.Resolve<Hero.HeroState>();
			var skills = p.Resolve<Hero.SkillState>();
			hero.StatsPoints = 2; // earned on a level-up
			skills.SkillPoints = 2;
			p.Resolve<Training.TrainingState>().Unlocked["Melee"] = true; // the melee training opened
			int melee = hero.GetStats(Hero.MainStats.Melee), range = hero.GetStats(Hero.MainStats.Range);

			GameHost.Key(KeyCode.Tab);
			GameHost.Seconds(0.5f);
			var menu = heroMenu.HeroMenu.Instance;
			Assert.True(menu.gameObject.activeInHierarchy);
			GameHost.Click("Melee");
			Assert.Equal(melee + p.Resolve<Hero.HeroStats>().StatsPointPitch, hero.GetStats(Hero.MainStats.Melee));
			Assert.Equal(2 - p.Resolve<Hero.HeroStats>().StatsPointPitch, hero.StatsPoints);
			GameHost.Click("Range"); // not trained yet: locked
			Assert.Equal(range, hero.GetStats(Hero.MainStats.Range));

			GameHost.Click("TabSKILLS");
			GameHost.Seconds(0.5f);
			foreach (var b in (System.Collections.Generic.List<heroMenu.ButtonSkill>)Field(menu.GetComponentInChildren<heroMenu.TabSkills>(true), "btnSkills"))
				b.name = "Skill" + b.SkillId; // made from the skill prefabs
			var skill = Hero.SkillId.WeaponSpecial; // melee's first skill, open from rank 0
			int rank = Hero.StatsRankHelper.Rank(Hero.MainStats.Melee, hero.GetStats(Hero.MainStats.Melee)), expected = System.Math.Min(2, rank + 1);
			GameHost.Click("Skill" + skill);
			GameHost.Click("Skill" + skill); // one point a click, up to one above the melee rank
			Assert.Equal(expected, skills.Get(skill).Level);
			Assert.Equal(2 - expected, skills.SkillPoints);
			GameHost.Click("BtnReset");
			Assert.Equal(2, skills.SkillPoints);
			Assert.Equal(0, skills.Get(skill).Level);

			var equipment = p.Resolve<Hero.EquipmentState>();
			var skin = p.Resolve<Hero.HeroDisplay>().Skin;
			equipment.UnlockSet(SetId.Leather, EquipmentCategory.Armor); // forged at the blacksmith
			GameHost.Click("TabINVENTORY");
			GameHost.Click("BtnEquipBest");
			Assert.Equal(equipment.GetBest("Helmet").Attachment, skin.GetAttachment("Helmet"));
			Assert.Contains("Leather", skin.GetAttachment("Helmet"));
			GameHost.Click("BtnHideHelmet");
			Assert.True(skin.IsHidden("Helmet"));

			SaveSystem.SetCurrentSlot(3);
			GameHost.Click("ButtonBack");
			GameHost.Seconds(0.5f);
			Assert.False(menu.gameObject.activeInHierarchy);
			Assert.Equal(hero.StatsPoints, SaveSystem.LoadFromSlot<int>("heroStatsPoints", 3));
		}

		/// <summary>The hero menu scene's parts: its header's three tabs (stats with one button per main stat and one per derived
		/// stat, inventory with its own tabs and the derived stats it shows, skills with its buttons' level pips), each tab's
		/// button named Tab + the tab.</summary>
		internal static void HeroMenuScene()
		{
			var menu = GameHost.Main[0].transform;
			var header = Put<TorsaRen.UI.TabSystem>(menu, "HEADER");
			foreach (var (name, type) in new[] { ("STATS", typeof(heroMenu.TabStats)), ("INVENTORY", typeof(heroMenu.TabInventory)), ("SKILLS", typeof(heroMenu.TabSkills)) })
			{
				var tab = new GameObject(name) { IsPlaceholder = true };
				tab.transform.SetParent(menu, false);
				var c = tab.GetComponent(type);
				header.Tabs.Add(new TorsaRen.UI.ButtonTabStru { btn = Put<TorsaRen.UI.SGButton>(header.transform, "Tab" + name), tab = tab });
				if (c is heroMenu.TabStats)
				{
					Field(c, "btnStatsMain", new[] { "Melee", "Range", "Magic", "Defense", "Agility" }.Select(n => Put<heroMenu.ButtonStatsMain>(tab.transform, n)).ToArray());
					foreach (var d in ProjectContext.Instance.Container.Resolve<Hero.HeroStats>().StatsInfluence.Values.SelectMany(l => l).Distinct())
						Put<heroMenu.ButtonStatsDerived>(tab.transform, d).gameObject.tag = "StatsDerived";
				}
				if (c is heroMenu.TabInventory) // its own tabs, one per kind of piece; the derived stats a piece changes
				{
					foreach (var d in new[] { "MeleeDmg", "BlockedDmg", "MagicDmg", "RangeDmg", "Armor" })
						Put<heroMenu.ButtonStatsDerived>(tab.transform, d).gameObject.tag = "StatsEquipment";
					var sub = (TorsaRen.UI.TabSystem)Field(c, "tabs");
					foreach (var t in new[] { "TabMelee", "TabArmor", "TabRange", "TabRing", "TabItem" })
						sub.Tabs.Add(new TorsaRen.UI.ButtonTabStru { btn = Put<TorsaRen.UI.SGButton>(sub.transform, "Button" + t), tab = Put<RectTransform>(tab.transform, t).gameObject });
				}
				if (c is heroMenu.TabSkills)
					foreach (var f in new[] { "prefabActive", "prefabPassive" }) // the skill button prefabs' level pips
					{
						var prefab = (Component)Field(c, f);
						foreach (var n in new[] { 5, 2 }) Field(prefab, "levelSlots" + n, Enumerable.Range(0, n).Select(i => Put<Image>(prefab.transform, "Slot" + n + i)).ToArray());
					}
			}
		}

		/// <summary>Plays into Home, gains money, names the hero (and plays on) and saves to the slot (as the game saves on its way); returns the money.</summary>
		internal static float SaveGame(int slot, string name, System.Action play = null)
		{
			GameHost.Boot("Home");
			GameHost.Seconds(1f);
			var c = GameHost.Scene.Container;
			c.Resolve<resources.Money>().Increase(1234f);
			Hero.HeroState.Name = name;
			play?.Invoke();
			SaveSystem.SetCurrentSlot(slot);
			c.Resolve<SaveManager>().Save();
			Assert.True(SaveSystem.SlotExists(slot));
			return c.Resolve<resources.Money>().Value;
		}

		/// <summary>Boots to the title screen (through the boot chain and back), its slot list as the scene file holds it; more adds
		/// what the files of the scenes it builds hold (given each scene's name).</summary>
		internal static void Title(System.Action<string> more = null)
		{
			GameHost.BeforeAwake = s => { if (s == "MainTitle") Slots(); more?.Invoke(s); };
			try { GameHost.Boot("MainTitle"); GameHost.Seconds(3f); }
			finally { GameHost.BeforeAwake = null; }
			Assert.Equal("MainTitle", SceneManager.GetActiveScene().name);
		}

		/// <summary>Four save slots under the title's ui, each with its own delete button (named after its slot).</summary>
		static void Slots()
		{
			var ui = (GameObject)Field(GameHost.Main[0], "ui");
			for (int i = 0; i < 4; i++)
			{
				var go = ui.transform.Find("SaveSlot" + i).gameObject; // the start places SaveSlot0; the ui placeholder makes the others
				var slot = go.GetComponent<SaveSlot>();
				Field(slot, "slotIndex", i);
				var delete = new GameObject("BtnDelete" + i) { IsPlaceholder = true };
				delete.transform.SetParent(go.transform, false);
				Field(slot, "btnDelete", delete.GetComponent<TorsaRen.UI.SGButton>());
			}
		}

		static SaveSlot Slot(int i) => GameObject.Find("SaveSlot" + i).GetComponent<SaveSlot>();

	}
}
