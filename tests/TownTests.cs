// Town (J6, J8-J12): open a building, forge at the blacksmith, buy at the market, hire at the tavern, the pet garden, build the house.
using System;
using System.Collections.Generic;
using System.Reflection;
using Home;
using Host;
using Map;
using TorsaRen;
using TorsaRen.GraphEditor;
using Town;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace Game.Tests
{
	public class TownTests : GameTest, IDisposable
	{
		public void Dispose() { GameHost.BeforeAwake = null; Fresh(); }

		/// <summary>A new game: no save, and no popup, dialog or forge left open (statics of the one engine world the tests share).</summary>
		static void Fresh()
		{
			if (SaveSystem.SlotExists(SaveSystem.CurrentSlot)) SaveSystem.CleanSlot(SaveSystem.CurrentSlot);
			foreach (var (t, p) in new[] { (typeof(Popup), "Running"), (typeof(Dialog), "Running"), (typeof(ButtonBuyEquipment), "IsBuying") })
				t.GetProperty(p).SetValue(null, t == typeof(ButtonBuyEquipment) ? null : (object)false);
		}

		static DiContainer P => ProjectContext.Instance.Container;

		/// <summary>What the scene files hold: the Map scene's first stage (Chapter1/Combat0); then, per scene, scene(main).</summary>
		static void Scenes(Action<string, MonoBehaviour> scene)
		{
			Fresh();
			GameHost.BeforeAwake = name =>
			{
				var main = GameHost.Main[0];
				if (name == "Map")
				{
					FirstFight(main, NpcId.MoleBrown);
				}
				scene(name, main);
			};
		}

		/// <summary>What the equipment popup prefab holds: an icon frame and an icon for each piece of a set (six at most).</summary>
		static void PopupFrames()
		{
			var popup = P.Resolve<PopupEquipment>();
			var frames = new TorsaRen.UI.SGUIElement[6];
			var icons = new UnityEngine.UI.Image[6];
			for (int i = 0; i < 6; i++) icons[i] = Put<UnityEngine.UI.Image>((frames[i] = Put<TorsaRen.UI.SGUIElement>(popup.transform, "Frame" + i)).transform, "Icon");
			Field(popup, "iconFrames", frames);
			Field(popup, "icons", icons);
		}

		/// <summary>Clicks until no popup or dialog is left open (each waits a moment before it can be closed).</summary>
		internal static void ClickAway()
		{
			for (int i = 0; i < 30 && (Popup.Running || Dialog.Running); i++)
			{
				GameHost.Seconds(0.5f);
				Input.SimulateMouseButton(0, true); GameHost.Frames(2); Input.SimulateMouseButton(0, false); GameHost.Frames(2);
			}
			GameHost.Seconds(0.5f);
		}

		[Fact]
		public void Town_AFirstWinOpensTheTavernSavedThenItsClickLeadsThere()
		{
			Scenes((name, main) =>
			{
				if (name != "Town") return;
				P.Resolve<StagesState>().CompleteStage("Combat0"); // the player won a first fight
				foreach (var s in new[] { ScenesId.Tavern, ScenesId.Market }) Field(Put<ButtonBuilding>(main.transform, s.ToString()), "targetScene", s);
			});
			GameHost.Boot("Town");
			GameHost.Seconds(3);
			var town = P.Resolve<TownState>();
			Assert.True(town.Get(ScenesId.Tavern));
			Assert.False(town.Get(ScenesId.Market)); // 18 wins
			Assert.True(SaveSystem.LoadDictionaryFromSlot<string, bool>("townState", SaveSystem.CurrentSlot)["Tavern"]);

			Assert.False(GameHost.Click("MainTown/Market")); // locked: its button is off
			GameHost.Seconds(2);
			Assert.Equal("Town", SceneManager.GetActiveScene().name);
			float visits = GameStats.Get("Tavern" + GameStatsId.Visited);
			Assert.True(GameHost.Click("MainTown/Tavern"));
			GameHost.Seconds(2);
			Assert.Equal(visits + 1, GameStats.Get("Tavern" + GameStatsId.Visited));
			Assert.Equal("Tavern", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void Home_BuildAPartOnceItsRequiredPartsStandThenBack()
		{
			Scenes((name, main) =>
			{
				if (name != "Home") return;
				foreach (var id in new[] { PartsId.Alley, PartsId.Barn })
				{
					var part = Put<HomePart>(main.transform, id.ToString());
					Put<ButtonBuild>(part.transform, "ButtonBuild");
					Put<SpriteRenderer>(part.transform, "Sprite").sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), Vector2.zero); // its art
					if (id == PartsId.Barn) Field(part, "requiredParts", new[] { PartsId.Alley });
				}
			});
			GameHost.Boot("Home");
			GameHost.Seconds(2);
			var money = P.Resolve<resources.Money>();
			money.Increase(100000f);
			var home = P.Resolve<HomeState>();
			float price = P.Resolve<resources.MoneySettings>().HomeUpgrade.Get(home.Completion);
			Assert.True(price > 0f);

			Assert.False(GameHost.Click("MainHome/Alley/ButtonBuild")); // shown only with the top menu open
			Assert.True(GameHost.Click("MainHome/TopMenu/ButtonOpen"));
			Assert.False(GameHost.Click("MainHome/Barn/ButtonBuild")); // needs the alley
			float before = money.Value;
			Assert.True(GameHost.Click("MainHome/Alley/ButtonBuild"));
			Assert.True(home.Get("Alley"));
			Assert.Equal(before - price, money.Value);
			GameHost.Seconds(2);
			Assert.True(GameHost.Click("MainHome/Barn/ButtonBuild"));
			Assert.True(home.Get("Barn"));

			GameHost.Seconds(2);
			Assert.True(GameHost.Click("MainHome/ButtonBack")); // closes the top menu
			GameHost.Seconds(1);
			Assert.True(GameHost.Click("MainHome/ButtonBack"));
			GameHost.Seconds(2);
			Assert.Equal("Town", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void Tavern_HireAMercenaryForTwoCombats()
		{
			Scenes((name, main) =>
			{
				if (name != "Tavern") return;
				P.Resolve<Merc.MercState>().Get(NpcId.SoulMerc1).Unlocked = true; // beaten as a boss
				// the card wakes before the tavern (MainTavern.Awake uses its Display), as the scene's load orders them
				var card = new GameObject("Merc1") { IsPlaceholder = true }.GetComponent<ButtonHireMerc>();
				card.transform.SetParent(main.transform, false);
				Put<SGAnimation>(card.transform, "Avatar");
				Put<Spine.Unity.SkeletonGraphic>(card.transform, "Avatar");
			});
			Play.Terms("DialogMerc/SoulMerc1/Hire1Begin", "Two fights, then.");
			GameHost.Boot("Tavern");
			GameHost.Seconds(2);
			var money = P.Resolve<resources.Money>();
			var mercs = P.Resolve<Merc.MercState>();
			money.Increase(100000f);
			float price = P.Resolve<resources.MoneySettings>().GetHireMerc(NpcId.SoulMerc1, mercs);
			Assert.True(price > 0f);
			float before = money.Value;
			Assert.True(GameHost.Click("MainTavern/UI/Merc1"));
			Assert.Equal(NpcId.SoulMerc1, mercs.Hired);
			Assert.Equal(Merc.MercData.ContractDuration, mercs.Get(NpcId.SoulMerc1).ContractCnt);
			Assert.Equal(before - price, money.Value);
			GameHost.Seconds(1);
			Assert.True(Dialog.Running); // the hire dialog
		}

		[Fact]
		public void Tavern_TheBarmansChapterLinePopsTheChapter_HisLastChatSavesAndRollsTheCredits()
		{
			Scenes((name, main) =>
			{
				if (name != "Tavern") return;
				Field(Put<NpcTown>(main.transform, "Barman"), "id", NpcTownId.Barman);
				DialogState.Instance.AddLine(NpcTownId.Barman, "Chapter2");
				DialogState.Instance.AddLine(NpcTownId.Barman, "Chat1");
			});
			Play.Terms("DialogHops/Barman/Chapter2", "The swamp awaits.");
			Play.Terms("DialogHops/Barman/Chat1", "That's all, friend.");
			GameHost.Boot("Tavern");
			GameHost.Seconds(2);
			Assert.True(GameHost.Click("MainTavern/Barman"));
			Play.ClickThroughDialog();
			Assert.True(PopupChapter.Running);
			GameHost.Seconds(6);
			Assert.False(PopupChapter.Running);
			Assert.False(TorsaRen.SaveSystem.SlotExists(TorsaRen.SaveSystem.CurrentSlot));

			Assert.True(GameHost.Click("MainTavern/Barman"));
			Play.ClickThroughDialog();
			Assert.True(TorsaRen.SaveSystem.SlotExists(TorsaRen.SaveSystem.CurrentSlot)); // saved first
			GameHost.Seconds(6);
			Assert.Equal("Credits", SceneManager.GetActiveScene().name);
			Assert.Equal(ScenesId.Tavern, ((ButtonNavigate)Field(GameHost.Main[0], "buttonBack")).TargetScene); // their way back
		}

		[Fact]
		public void PetGarden_EquipFeedThenReleaseAPet()
		{
			Scenes((name, main) =>
			{
				if (name != "PetsGarden") return;
				P.Resolve<Pet.PetState>().Catch(NpcId.BatBlack, 0f); // tamed in a fight
				P.Resolve<Hero.ItemState>().Acquire(Hero.ItemId.PetFood);
				GameStats.Set(GameStatsId.StrongestEnemyKilled, 5f);
				Put<UnityEngine.UI.Image>((Transform)Field(main, "petContainer"), "Spot1"); // where a pet stands
				Field(Field(main, "petFood"), "usable", true);
			});
			GameHost.Boot("PetsGarden");
			GameHost.Seconds(2);
			var pets = P.Resolve<Pet.PetState>();
			Assert.Equal(NpcId.None, pets.Equipped);
			Assert.True(GameHost.Click("MainPetGarden/PetContainer/Enemy")); // the pet, its animation named as its skeleton's kind
			Assert.Equal(NpcId.BatBlack, pets.Equipped);

			float xp = pets.Get(NpcId.BatBlack).TotalXp;
			Assert.True(GameHost.Click("MainPetGarden/Panel/ButtonFeed"));
			Assert.True(pets.Get(NpcId.BatBlack).TotalXp > xp);
			Assert.Equal(0, P.Resolve<Hero.ItemState>().Get(Hero.ItemId.PetFood));

			Assert.True(GameHost.Click("MainPetGarden/Panel/ButtonRelease"));
			GameHost.Seconds(1);
			Assert.True(GameHost.Click("Confirm"));
			Assert.False(pets.Get(NpcId.BatBlack).Owned);
			Assert.Equal(NpcId.None, pets.Equipped);
		}

		[Fact]
		public void Market_BuyAUniqueItemThenARing()
		{
			Scenes((name, main) =>
			{
				if (name != "Market") return;
				PopupFrames();
				var items = P.Resolve<Hero.ItemState>();
				foreach (var id in new[] { Hero.ItemId.BookPet1, Hero.ItemId.BookMusicMoskitoBlue, Hero.ItemId.BookMusicMoleBrown }) items.Acquire(id); // bought before
				var unique = Put<Transform>(main.transform, "Unique");
				foreach (var slot in new[] { "Slot1", "Slot2" })
				{
					var view = Put<Hero.ItemView>(unique, slot);
					view.gameObject.GetComponent<ButtonBuyItem>();
				}
			});
			GameHost.Boot("Market");
			GameHost.Seconds(2);
			var money = P.Resolve<resources.Money>();
			var items = P.Resolve<Hero.ItemState>();
			money.Increase(100000f);
			var card = GameObject.Find("MainMarket/Unique/Slot1").GetComponent<ButtonBuyItem>();
			Assert.Equal(Hero.ItemId.Flute, card.ItemView.Id);
			Assert.True(card.Price > 0f);
			float before = money.Value;
			Assert.True(GameHost.Click("MainMarket/Unique/Slot1"));
			Assert.Equal(1, items.Get(Hero.ItemId.Flute));
			Assert.Equal(before - card.Price, money.Value);
			Assert.True(card.SoldOut);
			Assert.True(Popup.Running); // the item's description, closed by a click once seen
			ClickAway();

			Assert.True(GameHost.Click("MainMarket/Unique/Slot2"));
			Assert.Equal(1, items.Get(Hero.ItemId.RingBLeather));
			Assert.True(P.Resolve<Hero.EquipmentState>().Get(Hero.ItemId.RingBLeather.ToString()).Owned);
			Assert.True(P.Resolve<PopupEquipment>().gameObject.activeInHierarchy);
			ClickAway();
		}

		[Fact]
		public void Market_ACouponPaysForAConsumableBeforeMoneyDoes()
		{
			Scenes((name, main) =>
			{
				if (name != "Market") return;
				PopupFrames();
				Put<Hero.ItemView>(Put<Transform>(main.transform, "Consumables"), "Potion1").gameObject.GetComponent<ButtonBuyItem>();
				Field(Field(main, "coupon"), "usable", true); // the coupons' view, used up on a purchase
			});
			GameHost.Boot("Market");
			GameHost.Seconds(2);
			var money = P.Resolve<resources.Money>();
			var items = P.Resolve<Hero.ItemState>();
			money.Increase(100000f);
			items.Acquire(Hero.ItemId.Coupon);
			float before = money.Value;
			Assert.True(GameHost.Click("MainMarket/Consumables/Potion1"));
			Assert.Equal(1, items.Get(Hero.ItemId.Potion1));
			Assert.Equal(0, items.Get(Hero.ItemId.Coupon));
			Assert.Equal(before, money.Value); // the coupon paid
			GameHost.Seconds(1);
			Assert.True(GameHost.Click("MainMarket/Consumables/Potion1"));
			Assert.Equal(2, items.Get(Hero.ItemId.Potion1));
			Assert.True(money.Value < before); // no coupon left: money paid
		}

		/// <summary>Boots the Blacksmith scene.</summary>
		static void Smithy()
		{
			Scenes((name, main) => { if (name == "Blacksmith") Smithy(main); });
			GameHost.Boot("Blacksmith");
			GameHost.Seconds(2);
		}

		/// <summary>What the Blacksmith scene holds: its smith, and a Melee and a Range card (ButtonBuyMelee, ...), the hero's
		/// avatar and the back button to the town under UI.</summary>
		internal static void Smithy(MonoBehaviour main)
		{
			PopupFrames();
			Field(Put<NpcTown>(main.transform, "Blacksmith"), "id", NpcTownId.Blacksmith);
			var ui = Put<Transform>(main.transform, "UI");
			Put<Hero.HeroAvatar>(ui, "HeroAvatar");
			Put<ButtonNavigate>(ui, "ButtonBack").TargetScene = ScenesId.Town;
			foreach (var c in new[] { EquipmentCategory.Melee, EquipmentCategory.Range })
			{
				var card = Put<ButtonBuyEquipment>(ui, "ButtonBuy" + c);
				Field(card, "category", c);
				Field(Field(card, "equipmentSpawner"), "nbObjectPerBurst", 1); // the spawner drops the pieces one at a time
			}
		}

		/// <summary>The smith, his forge animation as the skeleton data holds it: the hammer's strike.</summary>
		internal static NpcTown Strike()
		{
			var npc = GameObject.Find("MainBlacksmith/Blacksmith").GetComponent<NpcTown>();
			var events = new Spine.EventTimeline(1);
			events.SetFrame(0, new Spine.Event(0.3f, new Spine.EventData("Forge")));
			npc.Anim.Skeleton.Data.FindAnimation("forge").Timelines.Add(events);
			return npc;
		}

		[Fact]
		public void Blacksmith_ForgeTheNextMeleeSet()
		{
			Smithy();
			var money = P.Resolve<resources.Money>();
			var equipment = P.Resolve<Hero.EquipmentState>();
			money.Increase(100000f);
			var card = GameObject.Find("MainBlacksmith/UI/ButtonBuyMelee").GetComponent<ButtonBuyEquipment>();
			var npc = Strike();
			for (int set = 0; set < 2; set++) // two sets in one visit: the smith is back to his idle after each forge
			{
				int last = equipment.GetLastBought(EquipmentCategory.Melee);
				var next = Hero.EquipmentData.SetList[last + 1];
				Assert.Equal(P.Resolve<resources.MoneySettings>().EquipmentMelee.Get(last + 1, Hero.EquipmentData.SetList.Length), card.Price);
				Assert.True(card.Price > 0f);
				float before = money.Value;

				Assert.True(GameHost.Click("MainBlacksmith/UI/ButtonBuyMelee"));
				Assert.Equal(before - card.Price, money.Value);
				Assert.Same(card, ButtonBuyEquipment.IsBuying);
				Assert.Equal("forge", npc.Anim.CurrAnimID);
				GameHost.Seconds(3);
				foreach (var part in SetPart.Category[EquipmentCategory.Melee])
					Assert.True(equipment.Get(new EquipmentIds(part, next).Full).Owned);
				Assert.Equal(last + 1, equipment.GetLastBought(EquipmentCategory.Melee));
				Assert.True(Popup.Running); // the new set's popup; closing it frees the cards
				ClickAway();
				Assert.False(Popup.Running);
				Assert.Null(ButtonBuyEquipment.IsBuying);
			}
		}

		[Fact]
		public void Town_TrainingLockedWhileTheBarmanTalksAndTheBoatOffersEndless()
		{
			Scenes((name, main) =>
			{
				if (name != "Town") return;
				var town = P.Resolve<TownState>();
				town.Unlock(ScenesId.Training); // opened by the tutorial
				town.Unlock(ScenesId.None); // endless mode, after Soph
				DialogState.Instance.AddLine(NpcTownId.Barman, "Chapter1");
				var training = Put<ButtonBuilding>(main.transform, "Training");
				Field(training, "targetScene", ScenesId.Training);
				training.transform.position = new Vector3(-4f, 0f, 0f); // beside the boat, not under it
				Field(((GameObject)Field(main, "boat")).GetComponent<ButtonBuilding>(), "targetScene", ScenesId.None); // the repaired boat
			});
			Play.Terms("DialogNpcTown/Trainer/TrainingLock", "Hear the barman first.");
			GameHost.Boot("Town");
			GameHost.Seconds(3);
			Assert.True(GameHost.Click("MainTown/Training"));
			GameHost.Seconds(1);
			Assert.True(Dialog.Running);
			Assert.Equal("TrainingLock", P.Resolve<Dialog>().DialogId);
			Assert.Equal("Town", SceneManager.GetActiveScene().name);
			GameHost.Click("MainTown/Boat"); // refused by the building's own check while the trainer talks
			Assert.False(Popup.Running);
			ClickAway();
			Assert.False(Dialog.Running);

			Assert.True(GameHost.Click("MainTown/Boat"));
			Assert.True(Popup.Running);
			Assert.True(P.Resolve<PopupEndless>().isActiveAndEnabled);
		}

		[Fact]
		public void Blacksmith_RefusesWithoutMoneyOrWithoutRangeTraining()
		{
			Smithy();
			var money = P.Resolve<resources.Money>();
			var equipment = P.Resolve<Hero.EquipmentState>();
			var melee = GameObject.Find("MainBlacksmith/UI/ButtonBuyMelee").GetComponent<ButtonBuyEquipment>();
			int last = equipment.GetLastBought(EquipmentCategory.Melee), rangeLast = equipment.GetLastBought(EquipmentCategory.Range);
			money.Increase(melee.Price - 1f - money.Value); // one coin short
			float before = money.Value;
			GameHost.Click("MainBlacksmith/UI/ButtonBuyMelee");
			Assert.Equal(before, money.Value);

			money.Increase(100000f);
			before = money.Value;
			var range = GameObject.Find("MainBlacksmith/UI/ButtonBuyRange").GetComponent<ButtonBuyEquipment>();
			Assert.False(range.Prerequisit); // Range is not trained
			GameHost.Click("MainBlacksmith/UI/ButtonBuyRange");
			Assert.Equal(before, money.Value);
			GameHost.Seconds(2);
			Assert.Equal(last, equipment.GetLastBought(EquipmentCategory.Melee));
			Assert.Equal(rangeLast, equipment.GetLastBought(EquipmentCategory.Range));
		}
	}
}
