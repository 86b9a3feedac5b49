// Money earned and spent (a refused purchase too), hero xp up to a level-up, and the save manager keeping them in a slot.
using Hero;
using Host;
using resources;
using system;
using TorsaRen;
using Xunit;
using Zenject;

namespace Game.Tests
{
	public class ResourcesTests : GameTest
	{
		[Fact]
		public void MoneyIsEarnedAndSpentThroughABuyButton_AndAPurchaseItCannotCoverIsRefused()
		{
			var c = Enter("Home");
			var money = c.Resolve<Money>();
			float start = money.Value;
			money.Increase(0.2f); // every gain is at least 1
			money.Increase(99f - start);
			Assert.Equal(100f, money.Value);

			var button = GameHost.Main[0].gameObject.GetComponentNamed<ButtonBuy>("ButtonBuy"); // a buy button the scene holds
			int bought = 0, denied = 0;
			button.Bought += b => bought++;
			money.Denied += () => denied++;
			Run(0.1f);
			button.Price = 60f;
			Assert.True(button.CanBuy);
			GameHost.Click("ButtonBuy");
			Assert.Equal(40f, money.Value);
			Assert.Equal(1, bought);
			Assert.False(button.CanBuy);

			GameHost.Click("ButtonBuy"); // 60 against the 40 left: refused
			Assert.Equal(40f, money.Value);
			Assert.Equal(1, bought);
			Assert.Equal(1, denied);
		}

		[Fact]
		public void HeroXpRaisesLevelUpOncePerLevelCrossed()
		{
			var xp = Enter("Home").Resolve<XpHero>();
			int ups = 0;
			xp.LevelUp += () => ups++;
			Assert.Equal(1, xp.Level);
			xp.Increase(xp.Needed - 1f);
			Assert.Equal(0, ups);
			xp.Increase(1f);
			Assert.Equal(2, xp.Level);
			Assert.Equal(1, ups);
			xp.Increase(xp.Needed * 3f); // several levels in one gain
			Assert.True(xp.Level > 3);
			Assert.Equal(xp.Level - 1, ups);
		}

		[Fact]
		public void SaveManagerWritesMoneyAndXpToTheChosenSlot()
		{
			var c = Enter("Home");
			c.Resolve<Money>().Increase(1234f);
			c.Resolve<XpHero>().Increase(150f);
			SaveSystem.SetCurrentSlot(2);
			c.Resolve<SaveManager>().Save();
			Assert.True(SaveSystem.SlotExists(2));
			Assert.Equal(c.Resolve<Money>().Value, SaveSystem.LoadFromSlot<float>("moneyValue", 2)); // as the title screen reads a slot
			Assert.Equal(c.Resolve<XpHero>().Value, SaveSystem.LoadFromSlot<float>("xpValue", 2));
		}

		[Fact]
		public void SaveManagerLoadsMoneyXpAndStatsBackInANewSession()
		{
			var c = Enter("Home");
			c.Resolve<Money>().Increase(1234f);
			c.Resolve<XpHero>().Increase(150f);
			c.Resolve<HeroState>().IncreaseStats(MainStats.Range, 10);
			HeroState.Name = "Ann \"Red\" Lee"; // a name typed with quotes
			float money = c.Resolve<Money>().Value, xp = c.Resolve<XpHero>().Value;
			int range = c.Resolve<HeroState>().GetStats(MainStats.Range);
			SaveSystem.SetCurrentSlot(3);
			c.Resolve<SaveManager>().Save();

			c = Enter("Home"); // a new session: fresh states, slot 0 is the current one
			Assert.NotEqual(money, c.Resolve<Money>().Value);
			SaveSystem.SetCurrentSlot(3); // the player picks slot 3 on the title screen
			c.Resolve<SaveManager>().Load();
			Assert.Equal(money, c.Resolve<Money>().Value);
			Assert.Equal(xp, c.Resolve<XpHero>().Value);
			Assert.Equal(2, c.Resolve<XpHero>().Level);
			Assert.Equal(range, c.Resolve<HeroState>().GetStats(MainStats.Range));
			Assert.Equal("Ann \"Red\" Lee", HeroState.Name);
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
