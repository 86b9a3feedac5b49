// The hero's skin built and applied, a stat ranking up, a training target hit and scored, and a fish caught at the lake.
using AnimationSpine;
using Fishing;
using Hero;
using Host;
using TorsaRen;
using Training;
using UnityEngine;
using Xunit;
using Zenject;

namespace Game.Tests
{
	public class HeroTests : GameTest
	{
		[Fact]
		public void HeroSkinWithDaggersShowsBothBladesAndHidesShieldAndBow()
		{
			var c = Enter("Home");
			var skin = c.ResolveId<SoulSkin>(InjectId.HeroSkin);
			skin.SetArmor(SetId.Iron).SetFace(Eyes.Sad, Accesory.HeadBand, Tattoo.Scar, Mouth.Happy)
				.SetHair(Hair.Messy, HairColor.Blond2, Beard.Goatee).SetWeapon("DaggersIron", "BowIron", "", false);
			Assert.Equal("Daggers", skin.CurrMeleePart);
			Assert.True(skin.IsDualWield);

			var display = c.Resolve<HeroDisplay>(); // the menus' hero: its Start applies the skin to its animation
			Run(0.1f);
			var sk = display.Anim.Skeleton;
			Assert.Equal("DaggersIron", sk.FindSlot("Weapon").Attachment.Name);
			Assert.Equal("Daggers2Iron", sk.FindSlot("WeaponOff").Attachment.Name);
			Assert.Equal("Iron", sk.FindSlot("Body").Attachment.Name);
			Assert.Equal("1", sk.FindSlot("Hair").Attachment.Name);
			Assert.Equal(1f, sk.FindSlot("WeaponOff").A);
			Assert.Equal(0f, sk.FindSlot("Shield").A);
			Assert.Equal(0f, sk.FindSlot("Bow").A);
		}

		[Fact]
		public void MeleeReachingThreeHundredFiftyRanksUp_GivingASkillPointAndATrainerLine()
		{
			var c = Enter("Home");
			var hero = c.Resolve<HeroState>();
			var skills = c.Resolve<SkillState>();
			var card = GameHost.Main[0].gameObject.GetComponentNamed<StatsMainView>("Melee"); // a stat card the scene holds
			card.Stats = MainStats.Melee;
			card.UpdateRank(false);
			int points = skills.SkillPoints, started = 0, ended = 0;
			card.RankUpStarted += () => started++;
			card.RankUpEnded += () => ended++;

			hero.IncreaseStats(MainStats.Melee, 349 - hero.GetStats(MainStats.Melee));
			card.UpdateRank(true);
			Assert.Equal(0, MainStats.Melee.Rank());
			Assert.Equal(0, started);

			hero.IncreaseStats(MainStats.Melee, 1);
			card.UpdateRank(true);
			Assert.Equal(1, MainStats.Melee.Rank());
			Assert.Equal(1, started);
			Assert.Equal(points + 1, skills.SkillPoints);
			Assert.True(c.Resolve<DialogState>().HasThisLineToSay(NpcTownId.Trainer, "RankUpFirst"));
			Run(6f); // the card's rank-up plays, then the skill this rank unlocks pops up (closable after 1.5 s)
			Assert.True(Popup.Running);
			Assert.Equal(0, ended);
			GameHost.Key(KeyCode.Mouse0); // any click closes it
			Run(0.5f);
			Assert.Equal(1, ended);
			Assert.False(StatsMainView.RankingUp);
		}

		[Fact]
		public void AStarTargetHitIsScoredOnceAsAStarThenSleeps()
		{
			var star = Enter("Training").Resolve<TargetStar.FactoryStar>().Create(); // as the magic training's star pool draws it
			int scored = 0;
			bool wasStar = false;
			star.OnGetScored += (t, isStar, scale) => { scored++; wasStar = isStar; }; // as the training manager listens
			star.Spawn(TargetBase.Type.Star, 0f);
			Run(0.8f);
			star.GetHit(star.GetStarPos());
			star.GetScored();
			star.GetScored(); // a stuck hit scores once
			Assert.Equal(1, scored);
			Assert.True(wasStar);
			Run(1.2f);
			Assert.False(star.gameObject.activeSelf); // back to its pool
		}

		[Fact]
		public void AFishBitesIsHookedAndLandedAtTheShore()
		{
			var c = Enter("Fishing");
			var hero = c.Resolve<HeroFishing>();
			var fish = c.Resolve<Catch>();
			var prompt = GameHost.Main[0].GetComponentsInChildren<Timer>()[1]; // the bite prompt's window
			float caught = GameStats.Get(GameStatsId.TotalFishCaught);
			bool landed = false;
			hero.Hook.ExitedWater += (withCatch, lost) => landed = withCatch;

			Input.SimulateKeyDown(KeyCode.Space); // load the cast, then throw
			Run(0.8f);
			Input.SimulateKeyUp(KeyCode.Space);
			Run(0.5f);
			Assert.True(hero.Hook.InWater);
			for (int i = 0; i < 1500 && !prompt.Running; i++) Run(GameHost.FrameTime);
			Assert.True(prompt.Running);
			GameHost.Key(KeyCode.Space); // strike while it bites
			Assert.True(fish.enabled);

			// Reel in, easing off while the fish forces so the line holds.
			for (int i = 0; i < 1500 && !landed; i++)
			{
				if (fish.Forcing) Input.SimulateKeyUp(KeyCode.Space); else Input.SimulateKeyDown(KeyCode.Space);
				Run(GameHost.FrameTime);
			}
			Input.SimulateKeyUp(KeyCode.Space);
			Assert.True(landed);
			Assert.Equal(caught + 1, GameStats.Get(GameStatsId.TotalFishCaught));
			Assert.Equal(1f, GameStats.Get(fish.Id + GameStatsId.Caught.Str()));
		}

		/// <summary>Boots the scene and runs the boot chain (audio, hero menu, leaderboard, map) back to it.</summary>
		static DiContainer Enter(string scene)
		{
			GameHost.Boot(scene);
			Run(1f);
			Assert.Equal(scene, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			return GameHost.Scene.Container;
		}
	}
}
