// Combat (J16, J17, J18): the Combat scene through the start: turns, damage, block, dodge, a status, victory and defeat; taming a pet with the flute; endless mode from the town's boat.
using System;
using System.Linq;
using System.Reflection;
using Combat;
using Hero;
using Host;
using Map;
using TorsaRen;
using TorsaRen.GraphEditor;
using TorsaRen.UI;
using Training;
using UnityEngine;
using Xunit;
using Zenject;

namespace Game.Tests
{
	public class CombatTests : GameTest, IDisposable
	{
		public void Dispose() { GameHost.BeforeAwake = null; Environment.SetEnvironmentVariable("BUILD_PLATFORM", null); }

		/// <summary>What the scene files hold and what the player has: the Map scene's stage Chapter1/Combat0 (waves of the
		/// enemy, one each), chosen on the map; Melee, Defense (10 points, with its shield) and Agility trained (the weapon special,
		/// block, dodge); the Combat scene's camera reverb, a
		/// backdrop per environment with its Ground layer, one battle screen shared with the loot, its three enemy loot spawners (a drop per burst), its hearts, wave bar and the hero panel's
		/// action buttons (Skill1..Skill8), its flute button and notes (Note1..3).</summary>
		static void Scenes(NpcId enemy, bool endless = false, int waves = 1)
		{
			GameHost.BeforeAwake = scene =>
			{
				var main = GameHost.Main[0];
				var project = ProjectContext.Instance.Container;
				var stages = project.Resolve<StagesState>();
				if (scene == "Map")
				{
					FirstFight(main, enemy, waves);
				}
				// the dialog prefab's avatar is a UI object (a RectTransform) for its SkeletonGraphic
				var avatar = (SGAnimation)Field(project.Resolve<Dialog>(), "internalAnim");
				if (avatar.GetComponent<RectTransform>() == null && (scene == "Town" || scene == "Combat"))
				{
					avatar.gameObject.AddComponent<RectTransform>();
					Field(avatar, "display", new SGDisplay(avatar.transform));
				}
				if (scene == "Town" && endless) // the Town scene's repaired boat is a building leading to the endless popup
				{
					var boat = (GameObject)Field(main, "boat");
					Field(boat.GetComponent<Town.ButtonBuilding>(), "targetScene", ScenesId.None);
				}
				if (scene != "Combat" || stages.State == null || !endless && stages.Location == "Combat0") return;
				if (!endless) stages.SetState("Combat0", StageState.Unlocked);
				if (!endless) stages.Location = "Combat0";
				var training = project.Resolve<TrainingState>();
				training.Unlocked[MainStats.Defense.ToString()] = training.Unlocked[MainStats.Agility.ToString()] = training.Unlocked[MainStats.Melee.ToString()] = true;
				project.Resolve<HeroState>().IncreaseStats(MainStats.Defense, 10);
				var shield = new EquipmentIds("Shield", SetId.Basic); // Defense's training comes with the basic shield, equipped
				project.Resolve<EquipmentState>().Unlock(shield.Full, false);
				project.ResolveId<AnimationSpine.SoulSkin>(InjectId.HeroSkin).SetAttachment("Shield", shield.Attachment);
				if (endless) foreach (MainStats s in Enum.GetValues(typeof(MainStats))) if (s != MainStats.None) project.Resolve<HeroState>().IncreaseStats(s, 400); // who killed Soph is strong
				Battle(main);
			};
		}

		/// <summary>The Combat scene file's content (see Scenes).</summary>
		internal static void Battle(MonoBehaviour main)
		{
			Camera.main.gameObject.AddComponent<AudioReverbFilter>();
			var backs = new System.Collections.Generic.List<ParalaxManager>();
			foreach (var env in Enum.GetNames(typeof(EnvironmentId)))
			{
				var back = new GameObject(env).AddComponent<ParalaxManager>();
				var ground = new GameObject("Ground").AddComponent<SGBehaviour>();
				ground.transform.SetParent(back.transform);
				Field(back, "layers", new[] { new ParalaxManager.LayerData(1f, ground) });
				backs.Add(back);
			}
			Field(main, "backgrounds", backs.ToArray());

			var ui = (CombatUI)Field(main, "ui");
			var loot = Field(main, "loot");
			UnityEngine.Object.DestroyImmediate(((Component)Field(loot, "ui")).gameObject);
			Field(loot, "ui", ui);
			Field(loot, "lootEnemySpawners", new[] { 0, 1, 2 }.Select(i => Put<ObjectSpawner>(((Component)loot).transform, "LootEnemy" + i)).ToArray());
			foreach (var sp in (ObjectSpawner[])Field(loot, "lootEnemySpawners")) Field(sp, "nbObjectPerBurst", 1); // one drop per burst
			var fight = Put<SGUIElement>(ui.transform, "Fight").transform;
			for (int i = 0; i < 3; i++) Put<HeartSlot>(fight, "Heart" + i);
			var slot = (WaveSlot)Field(Put<WaveView>(fight, "WaveView"), "slotPrefab");
			slot.Full = Put<Transform>(slot.transform, "Full").gameObject;
			var heroUI = Put<HeroUI>(fight, "HeroUI");
			for (int i = 1; i <= SkillData.ActiveSkills.Length; i++)
			{
				var b = Put<ButtonAction>(heroUI.transform, "Skill" + i);
				Field(b, "buttonSprites", new Sprite[i]);
				Field(b, "buttonsSpriteLocked", new Sprite[i]);
			}
			Put<ButtonItem>(heroUI.transform, "Flute"); // the flute's button (key 4) and the flute panel's three notes
			for (int i = 1; i <= 3; i++) Put<ButtonNote>(heroUI.transform, "Note" + i);
		}

		/// <summary>What the skeleton data holds for the action animation playing now (the stand-in's come blank): a melee blow
		/// steps in ("go"), lands ("actionHit") and steps back; a shot or throw leaves at "actionShoot".</summary>
		static void ActionEvents(SGAnimation anim)
		{
			string id = anim.CurrAnimID ?? "";
			var a = anim.Skeleton.Data.FindAnimation(id);
			if (!id.StartsWith("attack") || a == null || a.Timelines.Count > 0) return;
			var names = id.StartsWith("attackBow") || id.StartsWith("attackThrow") ? new[] { "actionInit", "actionShoot", "back" } : new[] { "go", "actionInit", "actionHit", "back" };
			var tl = new Spine.EventTimeline(names.Length);
			for (int i = 0; i < names.Length; i++) tl.SetFrame(i, new Spine.Event(0.1f + 0.2f * i, new Spine.EventData(names[i]) { String = "" }));
			a.Timelines.Add(tl);
		}

		/// <summary>Boots the Combat scene on Combat0 against the enemy (through the boot scenes), clicking through any dialog,
		/// until a fighter acts: the hero, who opens each round.</summary>
		static CombatManager Fight(NpcId enemy, int waves = 1)
		{
			UnityEngine.Random.InitState(3);
			Scenes(enemy, waves: waves);
			GameHost.Boot("Combat");
			for (int i = 0; i < 600 && FighterAction.FighterActing == null; i++)
				if (Dialog.Running && i % 30 == 0) Mouse(0, 1); else GameHost.Frames();
			return GameHost.Scene.Container.Resolve<CombatManager>();
		}

		/// <summary>Holds the mouse button (0 left, 1 right) for the given frames, then releases it for a frame.</summary>
		static void Mouse(int button, int frames)
		{
			Input.SimulateMouseButton(button, true); GameHost.Frames(frames);
			Input.SimulateMouseButton(button, false); GameHost.Frames();
		}

		[Fact]
		public void HeroOpensTheFight_HitsBlocksDodgesIsPoisonedAndFalls()
		{
			var cm = Fight(NpcId.MoskitoRed);
			var hero = GameHost.Scene.Container.Resolve<FighterHero>();
			var enemy = cm.Enemies[0];
			var stats = ProjectContext.Instance.Container.Resolve<HeroStats>();
			Assert.Equal(new Fighter[] { hero }, cm.Allies);
			Assert.Equal(NpcId.MoskitoRed, enemy.Id);
			Assert.Equal(NpcHelper.Health(NpcFighterData.Get(NpcId.MoskitoRed), 1), enemy.HealthPool.Max);

			// handleTurn gave the first turn to the hero: a melee attack, with the critic's power when the roll crits
			Assert.Same(hero, FighterAction.FighterActing);
			var id = hero.ActionManager.CurrId;
			Assert.Contains(id, new[] { ActionId.AtkMelee, ActionId.AtkMeleeAlt, ActionId.AtkMeleeCritic });
			Assert.Equal(id == ActionId.AtkMeleeCritic ? stats.MeleeCritDmg() : stats.MeleeDmg(), hero.ActionManager.CurrPower);
			// the hit its "actionHit" event lands (FighterAction.tryHit): the full power, the enemy resisting nothing
			enemy.GetHit(hero);
			Assert.Equal(enemy.HealthPool.Max - hero.ActionManager.CurrPower, enemy.HealthPool.Curr, 3);

			// the enemy's poisoned bite (its turn) while the player holds the left mouse button: blocked, the armour and the
			// blocked amount taken off
			enemy.ActionManager.Do(ActionId.AtkMeleePoison);
			float power = enemy.ActionManager.CurrPower, health = hero.HealthPool.Curr;
			Input.SimulateMouseButton(0, true);
			GameHost.Frames(20);
			Assert.True(hero.State.Blocking);
			Assert.True(hero.TryBlock(enemy).success);
			Assert.Equal(health - Math.Max(0f, (power - stats.BlockedDmg()) * (1 - stats.Armor())), hero.HealthPool.Curr, 3);
			Assert.False(hero.Status.Manager.Has(StatusId.Poison));
			Input.SimulateMouseButton(0, false);
			GameHost.Frames(2);
			Assert.False(hero.State.Blocking);

			// a click of the right button: a dodge; the bite misses, and dodged this early the hero counters with the bow
			Mouse(1, 1);
			Assert.True(hero.State.Dodging);
			health = hero.HealthPool.Curr;
			var dodge = hero.TryDodge(enemy);
			Assert.True(dodge.success && dodge.counter);
			Assert.Equal(ActionId.AtkBowCounter, hero.ActionManager.CurrId);
			Assert.Equal(health, hero.HealthPool.Curr);
			GameHost.Seconds(3); // the counter's animation ends
			Assert.False(hero.State.Dodging);

			// unguarded, the bite hits and poisons: each turn the hero counts, the poison takes a quarter of the bite (at least 1)
			Assert.False(hero.TryDodge(enemy).success || hero.TryBlock(enemy).success);
			health = hero.HealthPool.Curr;
			hero.GetHit(enemy);
			float bite = power * (1 - stats.Armor());
			Assert.Equal(health - bite, hero.HealthPool.Curr, 3);
			Assert.True(hero.Status.Manager.Has(StatusId.Poison));
			hero.Status.CountTurn();
			Assert.Equal(health - bite - Math.Max(1f, bite * FighterStatus.PoisonDmgCoef), hero.HealthPool.Curr, 3);

			// bitten until the hero falls: the combat ends in defeat, counted, the stage not completed
			float defeats = GameStats.Get(GameStatsId.TotalDefeat);
			for (int i = 0; i < 100 && !hero.State.Dead; i++) hero.GetHit(enemy);
			Assert.True(hero.State.Dead);
			Assert.Empty(cm.Allies);
			Assert.Equal(defeats + 1, GameStats.Get(GameStatsId.TotalDefeat));
			Assert.NotEqual(StageState.Complete, ProjectContext.Instance.Container.Resolve<StagesState>().GetState("Combat0"));
		}

		[Fact]
		public void WeaponSpecialQueuesAtTheStart_IsRefusedWhileItCoolsDown_QueuesAgainAfterItsTurns()
		{
			var cm = Fight(NpcId.SoulRogueThrow, 5); // a knife thrower: each knife lands before the hero's next turn starts
			var hero = GameHost.Scene.Container.Resolve<FighterHero>();
			var queue = (System.Collections.Generic.List<ActionId>)Field(GameHost.Scene.Container.Resolve<HeroController>(), "queue");
			GameHost.Key(KeyCode.Q); // Skill1 on the default keyboard: Melee's weapon special
			Assert.Equal(new[] { ActionId.WeaponSpecial }, queue);
			// Q again at each of the hero's next turns: refused until the special's cooldown has counted its turns
			int turns = 0;
			for (int i = 0; i < 60 * 120 && !Field(cm, "combatEnded").Equals(true) && (turns == 0 || queue.Count == 0); i++)
			{
				bool acting = FighterAction.FighterActing == hero;
				Input.SimulateMouseButton(0, FighterAction.FighterActing is FighterEnemy);
				foreach (var f in cm.Allies.Concat(cm.Enemies)) ActionEvents(f.Anim);
				GameHost.Frames();
				if (acting || FighterAction.FighterActing != hero) continue;
				if (turns++ == 0) Assert.Contains("Special", hero.ActionManager.CurrId.ToString());
				GameHost.Key(KeyCode.Q);
			}
			Assert.Equal(ProjectContext.Instance.Container.Resolve<SkillStats>().WeaponSpecialCooldown(), turns);
			Assert.Equal(new[] { ActionId.WeaponSpecial }, queue);
		}

		[Fact]
		public void FlutePlaysTheTargetsMelodyThreeTimes_ThePetIsCaught()
		{
			var cm = Fight(NpcId.MoskitoRed);
			var hero = GameHost.Scene.Container.Resolve<FighterHero>();
			var enemy = cm.Enemies[0];
			var pets = ProjectContext.Instance.Container.Resolve<Pet.PetState>();
			ProjectContext.Instance.Container.Resolve<ItemState>().Acquire(ItemId.Flute); // bought at the market
			Assert.False(pets.Get(NpcId.MoskitoRed).Owned);
			var melody = enemy.Taming.Melody;
			var keys = new[] { KeyCode.None, KeyCode.Q, KeyCode.W, KeyCode.E }; // Skill1-3 on the default keyboard
			int melodies = 0;
			for (int i = 0; i < 60 * 60 && !pets.Get(NpcId.MoskitoRed).Owned; i++)
			{
				if (FighterAction.FighterActing != hero && !hero.State.PlayingFlute) GameHost.Key(KeyCode.Alpha4); // queue the flute
				foreach (var f in new Fighter[] { hero, enemy }) ActionEvents(f.Anim);
				Input.SimulateMouseButton(0, FighterAction.FighterActing == enemy);
				if (hero.State.PlayingFlute)
				{
					if (melodies++ == 0) // a wrong note starts the melody over
					{
						GameHost.Key(keys[melody[0]]); GameHost.Key(keys[melody[0] % 3 + 1]);
						for (int n = 1; n < melody.Length; n++) GameHost.Key(keys[melody[n]]);
						Assert.Equal(0, enemy.Taming.Step);
					}
					foreach (int note in melody) GameHost.Key(keys[note]);
				}
				GameHost.Frames();
			}
			Assert.True(pets.Get(NpcId.MoskitoRed).Owned);
			Assert.True(enemy.Taming.Captured);
			Assert.Equal(4, enemy.Taming.Step);
		}

		/// <summary>The town with its boat repaired (Soph killed), at the given endless stage as a profile that has seen it holds it.</summary>
		static void EndlessTown(int stage)
		{
			Scenes(NpcId.None, true);
			GameHost.Boot("Town");
			var project = ProjectContext.Instance.Container;
			GameStats.Set(NpcId.Soph + GameStatsId.Killed.ToString(), 1); // Soph killed: the next visit to town repairs the boat
			var endless = project.Resolve<EndlessState>();
			endless.StageIndex = endless.StageIndexNew = stage;
			project.Resolve<ScenesManager>().NavigateTo(ScenesId.Town);
			var popup = project.Resolve<PopupEndless>();
			Put<EndlessView>(popup.transform, "EndlessView"); // the popup prefab's endless view
			GameHost.Seconds(3);
			for (int i = 0; i < 900 && Dialog.Running; i++)
				if (i % 30 == 0) Mouse(0, 1); else GameHost.Frames(); // Soph's endless intro
			Assert.False(Dialog.Running);
		}

		/// <summary>From the town's boat: the popup's Play, then the fight, the left button held through the enemies' turns, until it ends.</summary>
		static CombatManager EndlessFight()
		{
			Assert.True(GameHost.Click("Boat"));
			GameHost.Seconds(1);
			Assert.True(GameHost.Click("ButtonPlay") && GameHost.Click("Confirm")); // the prefab's Play button is the popup's confirm: it closes it
			for (int i = 0; i < 600 && FighterAction.FighterActing == null; i++)
				if (Dialog.Running && i % 30 == 0) Mouse(0, 1); else GameHost.Frames();
			var cm = GameHost.Scene.Container.Resolve<CombatManager>();
			Assert.True(CombatManager.IsEndless);
			Assert.False(Popup.Running);
			return PlayOut(cm);
		}

		/// <summary>The fight played until it ends, the left button held through the enemies' turns.</summary>
		internal static CombatManager PlayOut(CombatManager cm)
		{
			for (int i = 0; i < 60 * 150 && !Field(cm, "combatEnded").Equals(true); i++)
			{
				Input.SimulateMouseButton(0, FighterAction.FighterActing is FighterEnemy);
				foreach (var f in cm.Allies) ActionEvents(f.Anim);
				foreach (var f in cm.Enemies) ActionEvents(f.Anim);
				GameHost.Frames();
			}
			Assert.True(Field(cm, "combatEnded").Equals(true));
			return cm;
		}

		/// <summary>Back in town (as the result screen's button leads), the popup opened again from the boat: its view uploads the
		/// reached stage to the leaderboard, which it returns.</summary>
		static int BackToTheBoat()
		{
			ProjectContext.Instance.Container.Resolve<ScenesManager>().NavigateTo(ScenesId.Town);
			MapTests.Reach("Town");
			GameHost.Seconds(3);
			Assert.True(GameHost.Click("Boat"));
			GameHost.Seconds(1);
			return ProjectContext.Instance.Container.Resolve<EndlessState>().StageIndex;
		}

		[Fact]
		public void EndlessFromTheBoat_AWinRaisesTheStage_TheScoreIsUploaded()
		{
			EndlessTown(0);
			var cm = EndlessFight();
			Assert.Empty(cm.Enemies);
			Assert.Equal(1, BackToTheBoat());
			int best = -1;
			LapinerTools.Steam.SteamMainBase<LapinerTools.Steam.SteamLeaderboardsMain>.Instance.DownloadScores(SteamAPI.EndlessBoard, e => best = e.Scores[0].Score);
			GameHost.Frames(2);
			Assert.Equal(1, best);
		}

		[Fact]
		public void SophStageEveryThirtieth_ItsFightEnds()
		{
			EndlessTown(30);
			var cm = EndlessFight();
			Assert.Equal(Map.EnvironmentId.Volcano, cm.CurrStageData.Environment);
			Assert.Equal(new[] { NpcId.Soph.ToString() }, cm.CurrStageData.Waves.Last().EnemiesString);
		}

		[Fact]
		public void SteamBuild_APlatinumSaveInTown_TheLeaderboardListsTheEndlessStageWonThisRun()
		{
			Environment.SetEnvironmentVariable("BUILD_PLATFORM", "Steam"); // the start's setting: a Steam build
			Scenes(NpcId.None, true);
			var scenes = GameHost.BeforeAwake;
			MenuTests.SaveGame(1, "Aria", () =>
			{
				ProjectContext.Instance.Container.Resolve<HeroState>().IncreaseStats(MainStats.Melee, HeroStats.StatsRankSteps[HeroStats.NbRank]); // one platinum rank
				ProjectContext.Instance.Container.Resolve<Town.TownState>().Unlock(ScenesId.None); // the boat repaired
			});
			MenuTests.Title(s => { scenes(s); if (s == "Leaderboard") LeaderboardScene(GameHost.Main[0]); });
			GameHost.BeforeAwake = s => { scenes(s); if (s == "Town") Put<ButtonLeaderboard>(GameHost.Main[0].transform, "Leaderboards"); }; // in the town's ui
			Put<EndlessView>(ProjectContext.Instance.Container.Resolve<PopupEndless>().transform, "EndlessView");
			GameHost.Click("SaveSlot1");
			MapTests.Reach("Town");
			GameHost.Seconds(3);
			Assert.False(GameStatsHelper.HasKilled(NpcId.Soph));
			Assert.Empty(EndlessFight().Enemies);
			int stage = BackToTheBoat();
			Assert.True(GameHost.Click("ButtonBack")); // the popup closed
			GameHost.Seconds(1);

			Assert.True(GameHost.Click("MainTown/Leaderboards/Button"));
			GameHost.Seconds(1);
			var rows = ScoreEntryList.Instance.ScoreEntries;
			Assert.True(Leaderboard.IsOpen);
			Assert.Equal("ButtonEndless", Leaderboard.Instance.MainTab.CurrTab.btn.name); // in town it opens on Endless
			Assert.True(rows[0].gameObject.activeSelf);
			Assert.Equal(stage.ToString(), ((UnityEngine.UI.Text)Field(rows[0], "scoreText")).text);
			Assert.True(GameHost.Click("ButtonMelee")); // a training's boards: nothing uploads to them here
			GameHost.Seconds(1);
			Assert.False(rows[0].gameObject.activeSelf);
			Assert.True(GameHost.Click("Leaderboard/ButtonBack"));
			GameHost.Seconds(1);
			Assert.False(Leaderboard.IsOpen);
			Assert.False(Leaderboard.Instance.gameObject.activeSelf);
		}

		/// <summary>The Leaderboard scene's panel: its main tabs (the trainings, then Endless), a stats tab, the sort tabs and one row.</summary>
		static void LeaderboardScene(MonoBehaviour board)
		{
			void Tabs(string field, params string[] ids)
			{
				var tabs = (TabSystem)Field(board, field);
				tabs.Tabs.AddRange(ids.Select(id => new ButtonTabStru { btn = Put<SGButton>(tabs.transform, "Button" + id) }));
			}
			Tabs("mainTab", "Melee", "Range", "Magic", "Defense", "Agility", "Endless");
			Tabs("statsTab", "Combo");
			Tabs("sortTab", Enum.GetNames(typeof(LeaderboardFilter)));
			var list = (ScoreEntryList)Field(board, "scoreEntryList");
			Field(list, "scoreEntries", new[] { Put<ScoreEntry>(list.transform, "Row0") });
		}

		[Fact]
		public void FightPlaysTurnsUntilTheEnemyFalls()
		{
			var cm = Fight(NpcId.MoskitoRed);
			var enemy = cm.Enemies[0];
			var hero = GameHost.Scene.Container.Resolve<FighterHero>();
			float days = GameStats.Get(GameStatsId.Days);
			bool hit = false;
			for (int i = 0; i < 60 * 120 && cm.Allies.Count > 0 && cm.Enemies.Count > 0; i++)
			{
				// the left button held through the enemy's turns: blocks
				Input.SimulateMouseButton(0, FighterAction.FighterActing == enemy);
				foreach (var f in new Fighter[] { hero, enemy }) ActionEvents(f.Anim);
				hit |= enemy.HealthPool.Curr < enemy.HealthPool.Max;
				GameHost.Frames();
			}
			Assert.True(hit);
			Assert.Empty(cm.Enemies);
			GameHost.Seconds(2);
			Assert.Equal(StageState.Complete, ProjectContext.Instance.Container.Resolve<StagesState>().GetState("Combat0"));
			Assert.Equal(days + 1, GameStats.Get(GameStatsId.Days));
			// the chest falls; a click opens it and its loot spills out
			var loot = CombatLoot.Instance;
			GameHost.Seconds(3);
			Assert.True(GameHost.Click(loot.Chest.name));
			GameHost.Seconds(1);
			Assert.False(((ObjectSpawner)Field(loot, "lootChestSpawner")).IsEmpty);
			// more drops at once than enemy spawners (enemies falling to one blow): the last waits for a spawner to free
			var spawners = (ObjectSpawner[])Field(loot, "lootEnemySpawners");
			for (int i = 0; i < spawners.Length; i++) loot.LootEnemy(enemy);
			int dropped = spawners.Sum(s => s.Container.childCount);
			loot.LootEnemy(enemy);
			Assert.Equal(dropped, spawners.Sum(s => s.Container.childCount));
			for (int i = 0; i < 60 * 10 && spawners.All(s => s.IsSpawning); i++) GameHost.Frames();
			GameHost.Frames();
			Assert.True(spawners.Sum(s => s.Container.childCount) > dropped);
		}
	}
}
