// Combat (J16, issue 9): the Combat scene through the start, the hero against an enemy from NpcFighterData: turns, damage, block, dodge, a status, the end.
using System;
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
		public void Dispose() => GameHost.BeforeAwake = null;

		/// <summary>What the scene files hold and what the player has: the Map scene's stage Chapter1/Combat0 (one wave of the
		/// enemy), chosen on the map; Defense (with its shield) and Agility trained (block, dodge); the Combat scene's camera reverb, Plain
		/// backdrop with its Ground layer, one battle screen shared with the loot, its hearts, wave bar and the hero panel's
		/// action buttons (Skill1..Skill8).</summary>
		static void Scenes(NpcId enemy)
		{
			GameHost.BeforeAwake = scene =>
			{
				var main = GameHost.Main[0];
				var project = ProjectContext.Instance.Container;
				var stages = project.Resolve<StagesState>();
				if (scene == "Map")
				{
					var chapter = new GameObject("Chapter1");
					chapter.transform.SetParent(new GameObject("Graph").AddComponent<GraphBuilder>().transform);
					chapter.transform.parent.SetParent(main.transform);
					var stage = new GameObject("Combat0").AddComponent<StageDataBehaviour>();
					stage.transform.SetParent(chapter.transform);
					stage.Combat = true;
					stage.Environment = EnvironmentId.Plain;
					stage.waves = new[] { new CombatWave { EnemiesString = new[] { enemy.ToString() } } };
				}
				if (scene != "Combat" || stages.State == null || stages.Location == "Combat0") return;
				stages.SetState("Combat0", StageState.Unlocked);
				stages.Location = "Combat0";
				var training = project.Resolve<TrainingState>();
				training.Unlocked[MainStats.Defense.ToString()] = training.Unlocked[MainStats.Agility.ToString()] = true;
				var shield = new EquipmentIds("Shield", SetId.Basic); // Defense's training comes with the basic shield, equipped
				project.Resolve<EquipmentState>().Unlock(shield.Full, false);
				project.ResolveId<AnimationSpine.SoulSkin>(InjectId.HeroSkin).SetAttachment("Shield", shield.Attachment);

				// the dialog prefab's avatar is a UI object (a RectTransform) for its SkeletonGraphic
				var avatar = (SGAnimation)Field(project.Resolve<Dialog>(), "internalAnim");
				avatar.gameObject.AddComponent<RectTransform>();
				Field(avatar, "display", new SGDisplay(avatar.transform));

				Camera.main.gameObject.AddComponent<AudioReverbFilter>();
				var back = new GameObject("Plain").AddComponent<ParalaxManager>();
				var ground = new GameObject("Ground").AddComponent<SGBehaviour>();
				ground.transform.SetParent(back.transform);
				Field(back, "layers", new[] { new ParalaxManager.LayerData(1f, ground) });
				Field(main, "backgrounds", new[] { back });

				var ui = (CombatUI)Field(main, "ui");
				var loot = Field(main, "loot");
				UnityEngine.Object.DestroyImmediate(((Component)Field(loot, "ui")).gameObject);
				Field(loot, "ui", ui);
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
			};
		}

		/// <summary>A blank child object of the scene carrying T (filled and injected by the start as a scene file's would be).</summary>
		static T Put<T>(Transform parent, string name) where T : Component
		{
			var go = new GameObject(name) { IsPlaceholder = true };
			go.transform.SetParent(parent, false);
			return go.GetComponent<T>();
		}

		/// <summary>Sets (with a value) or reads a serialized field, as a scene file holds it.</summary>
		static object Field(object o, string name, object value = null)
		{
			var t = o.GetType();
			FieldInfo f;
			while ((f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) == null) t = t.BaseType;
			if (value != null) f.SetValue(o, value);
			return f.GetValue(o);
		}

		/// <summary>Boots the Combat scene on Combat0 against the enemy (through the boot scenes), clicking through any dialog,
		/// until a fighter acts: the hero, who opens each round.</summary>
		static CombatManager Fight(NpcId enemy)
		{
			UnityEngine.Random.InitState(3);
			Scenes(enemy);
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

		[Fact(Skip = "gap: the fighters' animations raise no events (the Spine skeleton data is not here): FighterAction waits for "
			+ "\"go\"/\"actionInit\"/\"actionHit\"/\"back\" (FighterAction.AddAnimEvent), so the hero's first action never hits nor ends; "
			+ "and a kill throws in LootData.Get(LootSource.Enemy, ...) (src/resources/LootData.cs:101, no Enemy/Chest/Catch rows)")]
		public void FightPlaysTurnsUntilTheEnemyFalls()
		{
			var cm = Fight(NpcId.MoskitoRed);
			var enemy = cm.Enemies[0];
			float days = GameStats.Get(GameStatsId.Days);
			bool hit = false;
			for (int i = 0; i < 60 * 120 && cm.Allies.Count > 0 && cm.Enemies.Count > 0; i++)
			{
				// the left button held through the enemy's turns: blocks
				Input.SimulateMouseButton(0, FighterAction.FighterActing == enemy);
				hit |= enemy.HealthPool.Curr < enemy.HealthPool.Max;
				GameHost.Frames();
			}
			Assert.True(hit);
			Assert.Empty(cm.Enemies);
			GameHost.Seconds(2);
			Assert.Equal(StageState.Complete, ProjectContext.Instance.Container.Resolve<StagesState>().GetState("Combat0"));
			Assert.Equal(days + 1, GameStats.Get(GameStatsId.Days));
		}
	}
}
