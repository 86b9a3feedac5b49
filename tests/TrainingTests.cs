// Training (J19-J24): the camp's hub (unlock, train, a full bar, the result saved, the camp upgraded), the five disciplines driven by keys and mouse, and the combo, bar and mission rules.
using System;
using System.Linq;
using System.Reflection;
using Hero;
using TorsaRen;
using Host;
using Training;
using UnityEngine;
using Xunit;
using Zenject;

namespace Game.Tests
{
	public class TrainingTests : GameTest
	{
		/// <summary>What the Training scene file and its prefabs hold: one hub UI (its game panel, the lobby's five cards with their unlock buttons,
		/// the back button, the top menu with the camp's parts, the combo steps' icons), shared by the result screen and the top
		/// menu; the trainer NPC's id; the backdrop; the projectile prefab's parts (its flasher among them).</summary>
		internal static void Scene()
		{
			GameHost.BeforeAwake = scene =>
			{
				if (scene != "Training") return;
				var main = GameHost.Main[0];
				var fill = DiContainer.FillPrefab;
				DiContainer.FillPrefab = c => // the projectile prefab: a collider, a body, and one sprite child per projectile look
				{
					if (c is Projectile)
					{
						c.gameObject.AddComponent<CircleCollider2D>();
						c.gameObject.AddComponent<Rigidbody2D>();
						foreach (ProjId id in Enum.GetValues(typeof(ProjId))) Put<SpriteRenderer>(c.transform, id.ToString());
						c.gameObject.AddComponent<SpriteFlasher>();
					}
					if (c is Arrow || c is TargetBase) // an arrow's tip and a target's body and bullseye touch as triggers; a target stands still unless thrown
					{
						c.gameObject.AddComponent<Rigidbody2D>().bodyType = c is TargetGravity || c is TargetCoin ? RigidbodyType2D.Dynamic : RigidbodyType2D.Kinematic;
						if (c is TargetBase) c.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
						c.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
					}
					if (c is Arrow) Field(c, "scaleByDepth", AnimationCurve.Linear(0f, 1f, 1f, 1f));
					if (c is TargetBase) c.tag = c is TargetChaser ? "TargetChaser" : c is TargetMagicFill ? "TargetFill" : "Target"; // what the magic ball tells them by
					if (c is SoulceryBall) // a weightless body steered toward the cursor, with its life and top speed
					{
						c.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0f;
						c.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
						Field(c, "updateForceCoef", 1f); Field(c, "lifeSpanMax", 5f); Field(c, "velocityMax", 10f);
					}
					fill(c);
					if (c is Projectile || c is TargetBase) c.gameObject.IsPlaceholder = false; // no parts beyond these (a target without a skeleton shows sprites)
				};
				new GameObject("Background").AddComponent<ParalaxManager>(); // the camp's backdrop, found by the disciplines as they are made
				var result = Field(main, "result");
				UnityEngine.Object.DestroyImmediate(((Component)Field(result, "ui")).gameObject);
				var uiGo = new GameObject("UI") { IsPlaceholder = true };
				uiGo.transform.SetParent(main.transform, false);
				var ui = uiGo.AddComponent<TrainingUI>(); // its game panel set before the rest is filled
				Field(ui, "game", Put<TorsaRen.UI.SGUIElement>(ui.transform, "Game"));
				GameObject.BlankAdded(ui);
				Field(result, "ui", ui);
				Field(Field(ui, "trainer"), "id", NpcTownId.Trainer);
				foreach (var f in new[] { "comboUI", "objectiveUI", "missionUI", "statsGainPopUpProgress", "statsGainPopUpMission", "progressBar" })
					GameObject.BlankAdded((Component)Field(ui, f)); // the scene file sets their own references too
				foreach (var f in new[] { "StepComboIcon", "StepComboStarIcon" }) Field(ui.ComboUI, f, new Sprite[5]); // one per combo step
				Field(ui.ComboUI, "StepFontColor", new Color[5]);
				var lobby = Put<TorsaRen.UI.SGUIElement>(ui.transform, "Lobby").transform;
				foreach (var s in SkillData.Categories) Put<ButtonBuy>(Put<ButtonTraining>(lobby, s.ToString()).transform, "ButtonUnlock");
				var common = Put<TorsaRen.UI.SGUIElement>(ui.transform, "Common").transform;
				var top = new GameObject("TopMenu") { IsPlaceholder = true };
				top.transform.SetParent(common, false);
				Field(top.AddComponent<TrainingTopMenu>(), "ui", ui);
				GameObject.BlankAdded(top.GetComponent<TrainingTopMenu>());
				var camp = ((Component)Field(top.GetComponent<TrainingTopMenu>(), "camp")).transform;
				foreach (PartsId part in Enum.GetValues(typeof(PartsId))) Put<TrainingPart>(camp, part.ToString()); // the camp's parts, built one per level
			};
		}

		static void Mouse(int frames)
		{
			Input.SimulateMouseButton(0, true); GameHost.Frames(frames);
			Input.SimulateMouseButton(0, false); GameHost.Frames();
		}

		/// <summary>What the skeleton data holds for an animation playing now: its events, at their times (the stand-in's
		/// animations come blank).</summary>
		static void Events(SGAnimation anim, float start, params string[] names)
		{
			var a = anim.Skeleton.Data.FindAnimation(anim.CurrAnimID);
			if (a == null || a.Timelines.Count > 0) return;
			var tl = new Spine.EventTimeline(names.Length);
			for (int i = 0; i < names.Length; i++) tl.SetFrame(i, new Spine.Event(start + 0.2f * i, new Spine.EventData(names[i])));
			a.Timelines.Add(tl);
		}

		/// <summary>Boots the Training scene (through the title screen and its boot chain) with money in hand.</summary>
		static DiContainer Camp(float money = 100000f)
		{
			Scene();
			GameHost.Boot("Training");
			GameHost.Seconds(2);
			var project = ProjectContext.Instance.Container;
			project.Resolve<resources.Money>().Increase(money);
			return project;
		}

		/// <summary>Starts a discipline from its card and clicks the first-time instructions away.</summary>
		internal static void Begin(MainStats s)
		{
			GameHost.Click("MainTraining/UI/Lobby/" + s);
			GameHost.Seconds(2.5f);
			Mouse(2);
			GameHost.Seconds(0.5f);
		}

		/// <summary>Melee as a player plays it: the attack key of the side a blow comes from (Left from the back, Right from the
		/// front, Up from above), for a trainer's blow that can be parried or an apple within reach, until the frames run out or
		/// until is true.</summary>
		internal static void Parry(int frames, Func<bool> until)
		{
			var m = GameHost.Scene.Container.Resolve<TrainingMelee>();
			var hero = GameHost.Scene.Container.Resolve<HeroMelee>();
			var trainers = (TrainerMelee[])Field(m, "trainers");
			var apples = ((Pool<Projectile>)Field(m, "projPool")).Items;
			for (int i = 0; i < frames && !until(); i++)
			{
				var t = trainers.FirstOrDefault(x => x.gameObject.activeInHierarchy && (x.Anim.CurrAnimID ?? "").StartsWith("attackMelee"));
				if (t != null) Events(t.Anim, 0.8f, "actionHit"); // the blow lands late in its 1 s animation
				var apple = apples.FirstOrDefault(p => p.enabled && Vector2.Distance(hero.Center, p.transform.position) < 3f);
				if (t != null && t.CanGetBlocked)
					GameHost.Key(t.AttackDirection == TrainerMelee.AtkDirection.Back ? KeyCode.LeftArrow : t.AttackDirection == TrainerMelee.AtkDirection.Front ? KeyCode.RightArrow : KeyCode.UpArrow);
				else if (apple != null) // flying right (0) it comes from the back, flying left (180) from the front
					GameHost.Key(Mathf.RoundToInt(apple.Angle.z) == 0 ? KeyCode.LeftArrow : Mathf.RoundToInt(apple.Angle.z) == 180 ? KeyCode.RightArrow : KeyCode.UpArrow);
				else GameHost.Frames();
			}
		}

		/// <summary>Agility as a player plays it: on each attack of the trainer, the dodge key away from it (Down for high,
		/// Up for low, away from him for a front attack), until the frames run out or until is true.</summary>
		static void Dodge(int frames, Func<bool> until)
		{
			var trainer = GameHost.Scene.Container.Resolve<TrainerAgility>();
			var hero = (HeroBase)Field(GameHost.Scene.Container.Resolve<HeroAgility>(), "hero");
			string last = "";
			for (int i = 0; i < frames && !until(); i++)
			{
				var id = trainer.Anim.CurrAnimID ?? "";
				if (id.StartsWith("attackAgility")) Events(trainer.Anim, 0.2f, "actionHit", "back");
				if ((hero.Anim.CurrAnimID ?? "").StartsWith("dodge")) Events(hero.Anim, 0.6f, "dodgeEnd");
				if (id.StartsWith("attackAgility") && id != last)
					GameHost.Key(id.EndsWith("Up") ? KeyCode.DownArrow : id.EndsWith("Down") ? KeyCode.UpArrow : trainer.Switched ? KeyCode.RightArrow : KeyCode.LeftArrow);
				else GameHost.Frames();
				last = id;
			}
		}

		[Fact]
		public void Camp_UnlockTrainFillTheBarGetTheResultSavedThenUpgrade()
		{
			var project = Camp();
			var state = project.Resolve<TrainingState>();
			var money = project.Resolve<resources.Money>();
			var heroState = project.Resolve<HeroState>();
			var xp = project.Resolve<resources.XpHero>();

			// unlock a discipline from its card, at the price of the first unlock
			float before = money.Value;
			Assert.True(GameHost.Click("MainTraining/UI/Lobby/Agility/ButtonUnlock"));
			Assert.True(state.IsUnlocked(MainStats.Agility));
			Assert.Equal(before - project.Resolve<resources.MoneySettings>().TrainingUnlock[0], money.Value);

			// train: dodges score, a full bar gives stats, temporary xp and a tenth of a day
			float days = GameStats.Get(GameStatsId.Days);
			int agility = heroState.GetStats(MainStats.Agility);
			Begin(MainStats.Agility);
			Assert.True(MainTraining.Running);
			var agi = GameHost.Scene.Container.Resolve<TrainingAgility>();
			Dodge(60 * 60, () => agi.StatsGained > 0);
			int gained = agi.StatsGained;
			Assert.True(gained > 0);
			Assert.Equal(project.Resolve<resources.XPSettings>().Training.Get(state.CampBuiltCompletion), xp.XpTemp); // the camp's xp per bar (blank settings: 0)
			Assert.Equal(days + 0.1f, GameStats.Get(GameStatsId.Days), 3);
			Assert.True(GameStats.Get(MainStats.Agility + GameStatsId.Combo.Str()) > 0); // best combo kept

			// back: the result counts the stats in, then the xp, and saves
			SaveSystem.CleanSlot(1);
			SaveSystem.SetCurrentSlot(1);
			Assert.True(GameHost.Click("MainTraining/UI/Common/ButtonBack"));
			Assert.False(MainTraining.Running);
			Assert.True(TrainingResult.Running);
			for (int i = 0; i < 60 * 30 && TrainingResult.Running; i++) GameHost.Frames();
			Assert.False(TrainingResult.Running);
			Assert.Equal(agility + gained, heroState.GetStats(MainStats.Agility));
			Assert.True(SaveSystem.SlotExists(1));
			Assert.Equal(money.Value, SaveSystem.LoadFromSlot<float>("moneyValue", 1)); // as the title screen reads a slot

			// upgrade the camp from the top menu
			GameHost.Click("MainTraining/UI/Common/TopMenu/ButtonOpen");
			GameHost.Seconds(1);
			GameHost.Click("MainTraining/UI/Common/TopMenu/ButtonUpgrade");
			Assert.Equal(1, state.CampLevel);
		}

		/// <summary>Melee at rank 0, the apple waves: the apples, thrown in from off the view, reach the hero, and the attack
		/// key of each one's side parries it; a full bar gives stats.</summary>
		[Fact]
		public void Melee_AttackKeysParryTheApplesFlyingIn()
		{
			Camp();
			GameHost.Click("MainTraining/UI/Lobby/Melee/ButtonUnlock");
			Begin(MainStats.Melee);
			// a second blow to the side the first swing faces chains into the third swing
			var anim = GameHost.Scene.Container.Resolve<HeroMelee>().Hero.Anim;
			GameHost.Key(KeyCode.RightArrow);
			Assert.False(anim.FlipX);
			GameHost.Key(KeyCode.RightArrow);
			for (int i = 0; i < 60 && !anim.IsPlaying("trainAttackMelee3"); i++) GameHost.Frames();
			Assert.True(anim.IsPlaying("trainAttackMelee3"));
			var m = GameHost.Scene.Container.Resolve<TrainingMelee>();
			Parry(60 * 60, () => m.StatsGained > 0);
			Assert.True(m.StatsGained > 0);
			Assert.True(GameStats.Get(GameStatsId.TotalApple) > 0);
		}

		/// <summary>Melee, the parry waves (from rank 3): when the trainer's blow can be parried, the attack key of its side
		/// parries it for a star.</summary>
		[Fact]
		public void Melee_AttackKeysParryTheTrainersBlows()
		{
			var project = Camp();
			var hero = project.Resolve<HeroState>();
			hero.IncreaseStats(MainStats.Melee, HeroStats.StatsRankSteps[3] - hero.GetStats(MainStats.Melee)); // trained up to rank 3
			GameHost.Click("MainTraining/UI/Lobby/Melee/ButtonUnlock");
			Begin(MainStats.Melee);
			Parry(60 * 120, () => GameStats.Get(GameStatsId.TrainerParryChain) >= 3);
			Assert.Equal(3, (int)GameStats.Get(GameStatsId.TrainerParryChain));
		}

		/// <summary>Range: the bow follows the mouse from where it rests; held and released on a target, the arrow hits it and
		/// the target scores.</summary>
		[Fact]
		public void Range_HoldAndReleaseTheMouseOnATargetScores()
		{
			Camp();
			GameHost.Click("MainTraining/UI/Lobby/Range/ButtonUnlock");
			Begin(MainStats.Range);
			var m = GameHost.Scene.Container.Resolve<TrainingRange>();
			var bow = GameHost.Scene.Container.Resolve<HeroBow>().transform;
			Vector3 from = bow.position, goal = from;
			TargetBase.ScaleByDepth = AnimationCurve.Linear(0f, 0f, 1f, 1f); // the range's depth curve
			TargetBase scored = null;
			for (int i = 0; i < 20 && scored == null; i++)
			{
				var target = UnityEngine.Object.FindObjectsOfType<TargetBase>().FirstOrDefault();
				if (target == null) { GameHost.Seconds(0.5f); continue; }
				target.OnGetScored += (t, star, scale) => scored = t;
				Input.SimulateMousePosition(Camera.main.WorldToScreenPoint(target.transform.position)); // aim, draw, release
				goal = Camera.main.MousePos() + (Vector3)Field(bow.GetComponent<HeroBow>(), "offsetFromMouse"); // where the bow goes
				from = bow.position;
				Mouse(50);
				GameHost.Seconds(0.5f);
			}
			Assert.NotNull(scored);
			Assert.True(m.Combo > 0);
			Assert.True(Vector3.Distance(bow.position, goal) < Vector3.Distance(from, goal) / 2); // the bow drawn toward the aim
		}

		[Fact]
		public void Defense_StarsReachingTheHeroScore_ApplesHittingHimAreMisses()
		{
			Camp();
			GameHost.Click("MainTraining/UI/Lobby/Defense/ButtonUnlock");
			Begin(MainStats.Defense);
			var m = GameHost.Scene.Container.Resolve<TrainingDefense>();
			int best = 0;
			bool missed = false;
			for (int i = 0; i < 60 * 30 && !(best > 0 && missed); i++)
			{
				int before = m.Combo;
				GameHost.Frames(); // the shield left alone
				best = Math.Max(best, m.Combo);
				missed |= before > 0 && m.Combo == 0;
			}
			Assert.True(best > 0);
			Assert.True(missed);
			Assert.True(GameStats.Get(GameStatsId.TotalApple) > 0);
		}

		[Fact]
		public void Defense_TheShieldTurnedToEachAppleBlocksIt_BlocksScore()
		{
			Camp();
			GameHost.Click("MainTraining/UI/Lobby/Defense/ButtonUnlock");
			Begin(MainStats.Defense);
			var m = GameHost.Scene.Container.Resolve<TrainingDefense>();
			int best = 0;
			Block(60 * 20, () =>
			{
				Assert.False(best > 0 && m.Combo == 0); // nothing gets through
				best = Math.Max(best, m.Combo);
				return false;
			});
			Assert.True(GameStats.Get(GameStatsId.TotalApple) > 0);
			Assert.True(best > 0);
		}

		/// <summary>Defense as a player plays it: the shield turned to the apple nearest the hero, until the frames run out or
		/// until is true.</summary>
		internal static void Block(int frames, Func<bool> until)
		{
			var hero = GameHost.Scene.Container.Resolve<HeroDefense>();
			var shield = new GameObject("Shield"); // the shield's bounding box on the hero's skeleton, turned where the player points
			shield.transform.SetParent(hero.transform, false);
			shield.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
			shield.AddComponent<CircleCollider2D>().isTrigger = true;
			shield.AddComponent<ShieldDefense>();
			for (int i = 0; i < frames && !until(); i++)
			{
				var apple = UnityEngine.Object.FindObjectsOfType<Projectile>().Where(p => p.enabled && p.Id != ProjId.Star)
					.OrderBy(p => Vector2.Distance(p.transform.position, hero.Center)).FirstOrDefault();
				if (apple != null) shield.transform.position = hero.Center + ((Vector2)apple.transform.position - hero.Center).normalized * 1.5f;
				GameHost.Frames();
			}
		}

		[Fact]
		public void Agility_DodgesAwayFromTheTrainerScore_StandingStillIsHit()
		{
			Camp();
			GameHost.Click("MainTraining/UI/Lobby/Agility/ButtonUnlock");
			Begin(MainStats.Agility);
			var m = GameHost.Scene.Container.Resolve<TrainingAgility>();
			Dodge(60 * 30, () => m.Combo >= 2);
			Assert.True(m.Combo >= 2);
			var trainer = GameHost.Scene.Container.Resolve<TrainerAgility>();
			for (int i = 0; i < 60 * 10 && m.Combo > 0; i++)
			{
				if ((trainer.Anim.CurrAnimID ?? "").StartsWith("attackAgility")) Events(trainer.Anim, 0.2f, "actionHit", "back");
				GameHost.Frames();
			}
			Assert.Equal(0, m.Combo);
		}

		[Fact]
		public void Magic_AClickCastsTheBallAndAFlickSendsItIntoATarget()
		{
			Camp();
			GameHost.Click("MainTraining/UI/Lobby/Magic/ButtonUnlock");
			Begin(MainStats.Magic);
			var m = GameHost.Scene.Container.Resolve<TrainingMagic>();
			var hero = GameHost.Scene.Container.Resolve<HeroMagic>();
			for (int i = 0; i < 20 && m.Combo == 0; i++)
			{
				var target = UnityEngine.Object.FindObjectsOfType<TargetBase>().FirstOrDefault();
				if (target == null) { GameHost.Seconds(0.5f); continue; }
				Input.SimulateMousePosition(Camera.main.WorldToScreenPoint(target.transform.position));
				Mouse(1);
				Assert.True(hero.Ball.Alive);
				Input.SimulateAxis("Mouse Y", 1f); GameHost.Frames(); Input.SimulateAxis("Mouse Y", 0f); // a flick up
				GameHost.Seconds(1);
			}
			Assert.True(m.Combo > 0);
		}

		// ---- the rules the jobs rest on ----

		[Fact]
		public void Unlocking_IsRefusedWithoutTheMoney()
		{
			var project = Camp(0f);
			var money = project.Resolve<resources.Money>();
			float before = money.Value;
			Assert.True(before < project.Resolve<resources.MoneySettings>().TrainingUnlock[0]);
			GameHost.Click("MainTraining/UI/Lobby/Range/ButtonUnlock");
			Assert.False(project.Resolve<TrainingState>().IsUnlocked(MainStats.Range));
			Assert.Equal(before, money.Value);
		}

		[Fact]
		public void Progress_ComboGrowsTheBar_AFullBarCarriesOverAndAddsATenthOfADay_BestCombosAreKept()
		{
			var project = Camp();
			GameHost.Click("MainTraining/UI/Lobby/Agility/ButtonUnlock");
			Begin(MainStats.Agility);
			var pm = GameHost.Scene.Container.Resolve<ProgressManager>();
			var settings = project.Resolve<TrainingSettings>();
			int completed = 0;
			pm.OnComplete += () => completed++;
			pm.Reset();

			pm.Increase(false);
			pm.Increase(true);
			Assert.Equal(settings.ComboIncBase + settings.ComboIncStar, pm.Combo);
			Assert.Equal(1, pm.ComboStar);
			float coef = settings.getSpecificProgressCoef(MainStats.Agility) * Tutorial.TrainingCoef;
			float expected = (settings.ProgressIncBase + settings.ComboIncBase * settings.ComboProgressCoef) * coef
				+ (settings.ProgressIncStar + pm.Combo * settings.ComboProgressCoef) * coef;
			Assert.Equal(expected, pm.Progress, 3);
			Assert.Equal(pm.ComboLimited, (int)GameStats.Get(MainStats.Agility + GameStatsId.Combo.Str()));
			Assert.Equal(pm.ComboStarLimited, (int)GameStats.Get(MainStats.Agility + GameStatsId.ComboStar.Str()));

			float days = GameStats.Get(GameStatsId.Days);
			while (completed == 0) pm.Increase(false);
			Assert.True(pm.Progress < ProgressManager.ProgressMax);
			Assert.Equal(days + TrainingData.DayPerStatsUp, GameStats.Get(GameStatsId.Days), 3);

			int best = pm.ComboLimited;
			pm.ResetCombo(); // a miss
			pm.Increase(false);
			Assert.Equal(settings.ComboIncBase, pm.Combo);
			Assert.Equal(best, (int)GameStats.Get(MainStats.Agility + GameStatsId.Combo.Str())); // the best stays
		}

		[Fact]
		public void Missions_AComboMissionIsResetByAMissAndCompletesAtItsGoal()
		{
			var project = Camp();
			GameHost.Click("MainTraining/UI/Lobby/Agility/ButtonUnlock");
			Begin(MainStats.Agility);
			var mission = GameHost.Scene.Container.Resolve<MissionManager>();
			var m = GameHost.Scene.Container.Resolve<TrainingAgility>();
			var data = project.Resolve<MissionData>();
			Assert.Equal(MissionType.Combo, data.GetType(MainStats.Agility, 0));
			int goal = data.GetGoal(MainStats.Agility, 0), done = -1;
			mission.OnComplete += n => done = n;

			mission.Send(MissionType.Combo, goal - 1);
			mission.Fail(MissionType.Combo); // the combo broken
			mission.Send(MissionType.Star, goal); // another mission's progress counts nothing here
			Assert.Equal(-1, done);
			Assert.Equal(0, mission.State.GetNum(MainStats.Agility));

			mission.Send(MissionType.Combo, goal);
			Assert.Equal(0, done);
			Assert.Equal(1, mission.State.GetNum(MainStats.Agility));
			Assert.True(m.StatsGained > 0); // the session's stats, from the mission
		}
	}
}
