// Museum (J13 hall, J14 rooms), trophies (J32) and passive time (J33): purse and share, Mushy, library, lost children, the rooms, Days.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Hero;
using Host;
using Museum;
using resources;
using TorsaRen;
using UnityEngine;
using Xunit;
using Zenject;

namespace Game.Tests
{
	public class MuseumTests : GameTest
	{
		static DiContainer P => ProjectContext.Instance.Container;

		/// <summary>Boots a museum scene; before its behaviours wake, setup puts in what the player would have reached.</summary>
		static void Enter(string scene, Action setup = null)
		{
			GameHost.BeforeAwake = s => { if (s == scene) setup?.Invoke(); };
			GameHost.Boot(scene);
			GameHost.Seconds(1);
			GameHost.BeforeAwake = null;
		}

		/// <summary>A price curve as the MoneySettings prefab holds it (blank here): min and max in copper.</summary>
		static void Price(string name, float min, float max)
		{
			var p = Field(P.Resolve<MoneySettings>(), name);
			Field(p, "priceMin", min);
			Field(p, "priceMax", max);
		}

		static List<string> Logs(Action a)
		{
			var l = new List<string>();
			Application.LogCallback h = (t, s, k) => l.Add(t);
			Application.logMessageReceived += h;
			try { a(); } finally { Application.logMessageReceived -= h; }
			return l;
		}

		[Fact]
		public void HallShareIncomeAndPurse()
		{
			Enter("Museum", () =>
			{
				Price("museumIncome", 100f, 1000f);
				Price("museumUpgradeShare", 50f, 5000f);
				Field(Field(GameHost.Main.OfType<MuseumIncome>().Single(), "incomeSpawner"), "nbObjectPerBurst", 20); // the scene's spawner
			});
			var money = P.Resolve<Money>();
			var stash = P.Resolve<MuseumStashState>();
			var days = P.Resolve<Days>();
			days.Increase(3);
			Assert.Equal(0f, stash.Value); // no share bought: nothing accrues

			GameHost.Click("MuseumTopMenu/ButtonOpen");
			GameHost.Click("MuseumTopMenu/ButtonUpgrade");
			Assert.Equal(0f, stash.SharePercent); // refused: no money
			money.Increase(1000f);
			GameHost.Click("MuseumTopMenu/ButtonUpgrade");
			Assert.Equal(5f, stash.SharePercent);
			Assert.Equal(950f, money.Value);

			days.Increase(2);
			Assert.True(stash.Value > 0f);
			Assert.Equal(stash.PlayerIncome * 2f, stash.Value, 3);
			float purse = stash.Value;
			GameHost.Click("MuseumIncome/Purse");
			Assert.Equal(0f, stash.Value);
			GameHost.Seconds(6);
			Assert.InRange(money.Value - 950f, purse - 17f, purse + 17f); // paid in coins, each value rounded
		}

		[Fact]
		public void MushyTakesACloverAndRewards()
		{
			MushyManager mm = null;
			Enter("Museum", () =>
			{
				// The scene's Mushy: its view (with its hit areas) comes before the manager, which finds it on Awake.
				var old = GameHost.Main.OfType<MushyManager>().Single();
				var go = new GameObject("MushyManager") { IsPlaceholder = true };
				go.SetActive(false);
				var box = go.AddComponent<BoxCollider2D>();
				var view = go.AddComponent<MushyView>();
				Field(view, "colliderOff", box);
				Field(view, "colliderOn", box);
				GameObject.BlankAdded(view);
				var skeleton = new GameObject("Skeleton") { IsPlaceholder = true }; // Mushy's skeleton
				skeleton.transform.SetParent(go.transform, false);
				skeleton.AddComponent<Spine.Unity.SkeletonAnimation>();
				skeleton.AddComponent<SGAnimation>();
				mm = go.AddComponent<MushyManager>();
				foreach (var f in new[] { "lootSpawner", "cloverSource", "statsPopUp", "alert" })
					((Component)Field(mm, f, Field(old, f))).transform.SetParent(go.transform, false);
				GameHost.Main[GameHost.Main.IndexOf(old)] = mm;
				UnityEngine.Object.DestroyImmediate(old.gameObject);
				var clover = (ItemView)Field(mm, "cloverSource");
				clover.gameObject.name = ItemId.Clover.ToString(); // the slot is named after its item, and is a usable one
				Field(clover, "usable", true);
				Field(Field(mm, "lootSpawner"), "nbObjectPerBurst", 20);
				P.Resolve<ItemState>().Acquire(ItemId.Clover);
				P.Resolve<Training.TrainingState>().Unlocked[MainStats.Melee.Str()] = true; // the tutorial's first discipline
			});
			UnityEngine.Random.InitState(4); // Mushy gives money
			var items = P.Resolve<ItemState>();
			var money = P.Resolve<Money>();
			float before = money.Value;
			Assert.Equal(1, items.Get(ItemId.Clover));
			Input.SimulateMousePosition(Camera.main.WorldToScreenPoint(mm.transform.position));
			Input.SimulateMouseButton(0, true); GameHost.Frames(3);
			Input.SimulateMouseButton(0, false); GameHost.Frames();
			Input.SimulateMousePosition(Vector3.zero); // the mouse moves off Mushy
			Assert.Equal(0, items.Get(ItemId.Clover));
			var anim = mm.GetComponent<MushyView>().Anim;
			Assert.Equal(MushyView.AnimId.Feed, anim.CurrAnimID);
			var a = ((Spine.TrackEntry)Field(anim, "trackEntry")).Animation; // the skeleton data's events
			var tl = new Spine.EventTimeline(2);
			tl.SetFrame(0, new Spine.Event(0.1f, new Spine.EventData("Eat")));
			tl.SetFrame(1, new Spine.Event(0.2f, new Spine.EventData("Pop")));
			a.Timelines.Add(tl);
			GameHost.Seconds(2);
			Assert.Equal(1f, GameStats.Get(GameStatsId.TotalCloverGiven));
			Assert.Equal(before, money.Value); // the reward's coins lie under Mushy, away from the mouse
			var coin = UnityEngine.Object.FindObjectsOfType<Loot>().First(l => l.Type == LootType.Money);
			Input.SimulateMousePosition(Camera.main.WorldToScreenPoint(coin.transform.position)); // over a coin, as a player picks it up
			GameHost.Seconds(2);
			Assert.True(money.Value > before);
		}

		[Fact]
		public void RoomDoorLeadsToTheRoom()
		{
			Enter("Museum", () => Field(Put<Town.ButtonMuseumRoom>(GameHost.Main[0].transform, "DoorGallery"), "targetScene", ScenesId.MuseumGallery));
			GameHost.Click("DoorGallery");
			GameHost.Seconds(3);
			Assert.Equal("MuseumGallery", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			Assert.IsType<MainGallery>(GameHost.Main[0]);
		}

		[Fact]
		public void LibraryOpensBookAndClearsNew()
		{
			var book = ItemHelper.Books[0];
			Enter("Museum", () => P.Resolve<ItemState>().Acquire(book));
			var items = P.Resolve<ItemState>();
			Assert.Contains(book, items.New);
			var shelved = UnityEngine.Object.FindObjectsOfType<ButtonBook>().Single(b => b.Id == book);
			GameHost.Click(shelved.name);
			Assert.DoesNotContain(book, items.New);
			Assert.True(BookOpen.IsOpen);
		}

		[Fact]
		public void LostChildUnlocksTrophyAndAchievements()
		{
			Enter("Museum");
			Assert.False(Trophy.IsUnlocked(TrophyId.LostChild1));
			GameHost.Click("LostChild1/Button");
			Assert.True(Trophy.IsUnlocked(TrophyId.LostChild1));
			GameHost.Seconds(3);
			Assert.False(GameObject.Find("LostChild1") != null && GameObject.Find("LostChild1").activeInHierarchy); // found: gone

			// J32: tiers unlock every lower one, each with its same-named Steam achievement; a trophy notifies once.
			var logs = Logs(() => Trophy.SubmitCoin(25));
			Assert.True(Trophy.IsUnlocked(TrophyId.Coin1) && Trophy.IsUnlocked(TrophyId.Coin2));
			Assert.False(Trophy.IsUnlocked(TrophyId.Coin3));
			Assert.Contains(logs, l => l.Contains("UnlockAchievement(Coin2)"));
			Assert.Contains(logs, l => l.Contains("UnlockAchievement(Coin1)"));
			Assert.Equal(1f, GameStats.Get(GameStatsId.Trophy.Str() + TrophyId.Coin2));
			Assert.True(MuseumNotif.Running);
			GameHost.Seconds(2); // the lost child's toast closes: the queued Coin2 toast shows
			Assert.True(MuseumNotif.Running && MuseumNotif.Instance.gameObject.activeSelf);
		}

		[Fact]
		public void PassiveTimeRestAndPlayTime()
		{
			Enter("Museum");
			float t0 = GameStats.Get(GameStatsId.TotalGameTime);
			GameHost.Seconds(2);
			Assert.InRange(GameStats.Get(GameStatsId.TotalGameTime) - t0, 1.9f, 2.1f);

			var mercs = P.Resolve<Merc.MercState>();
			var merc = mercs.Get(NpcId.SoulMerc1);
			merc.RestCnt = 2f;
			float d0 = GameStats.Get(GameStatsId.Days);
			P.Resolve<Days>().Increase(0.5f);
			Assert.Equal(d0 + 0.5f, GameStats.Get(GameStatsId.Days), 3);
			Assert.Equal(1.5f, merc.RestCnt, 3);
			P.Resolve<Days>().Increase(5f);
			Assert.Equal(0f, merc.RestCnt);
		}

		[Fact]
		public void RoomsShowWhatTheStateHolds()
		{
			var killed = NpcOrder.List.First(id => !NpcHelper.IsMerc(id));
			Enter("MuseumGallery", () => GameStats.Set(killed + GameStatsId.Killed.Str(), 2));
			Assert.Single(UnityEngine.Object.FindObjectsOfType<EnemyView>(), v => v.name.Contains("Clone"));

			var fish = SGUtils.EnumToArray<Fishing.CatchId>().First(Fishing.FishingHelper.IsFish);
			int slot = Fishing.FishingData.GetCatch(fish).AquariumSlot;
			Enter("MuseumAquarium", () => GameStats.Set(fish + GameStatsId.Caught.Str(), slot + 3));
			Assert.Equal(slot, UnityEngine.Object.FindObjectsOfType<FishDisplayer>().Count(f => f.enabled));

			Enter("MuseumArmory", () =>
			{
				var weapons = (Component)Field(GameHost.Main[0], "weaponSetView"); // the prefab: one renderer per weapon part
				Field(weapons, "parts", SetPart.MeleeParts.Select(n => Put<SpriteRenderer>(weapons.transform, n)).ToArray());
				P.Resolve<EquipmentState>().Unlock(SetPart.Sword + SetId.Leather);
			});
			var racks = ((Transform)Field(GameHost.Main[0], "weaponsContainer")).GetComponentsInChildren<EquipmentSetView>();
			Assert.Equal(Enum.GetValues(typeof(SetId)).Length, racks.Length);
			var leather = (SpriteRenderer[])Field(racks[(int)SetId.Leather], "parts");
			Assert.True(leather.Single(r => r.name == SetPart.Sword).gameObject.activeSelf);
			Assert.False(leather.Single(r => r.name == SetPart.Spear).gameObject.activeSelf);
			Assert.DoesNotContain((SpriteRenderer[])Field(racks[(int)SetId.Chitin], "parts"), r => r.gameObject.activeSelf);
		}

		[Fact]
		public void TrophiesRoomShowsStatsAndMedalInfo()
		{
			Enter("MuseumTrophies", () =>
			{
				var main = GameHost.Main[0];
				// The room's scene: its completion bars (7 parts and the total), its nine stat lines, and the info panel.
				Field(main, "statsBar", Enumerable.Range(0, 8).Select(i => Put<TorsaRen.UI.Bar>(main.transform, "Bar" + i)).ToArray());
				Field(main, "stats", Enumerable.Range(0, 9).Select(i => Put<GameStatsView>(main.transform, "Stat" + i)).ToArray());
				Put<MuseumInfo>(main.transform, "MuseumInfo");
				var medal = (Component)Field(main, "medalPrefab"); // the medal prefab is its own button
				Field(medal, "button", medal.GetComponent<TorsaRen.UI.SGButton>());
				GameStats.Set(GameStatsId.TotalGameTime.Str(), 3720f);
			});
			var room = GameHost.Main.OfType<MainTrophies>().Single();
			Assert.Equal("01h 02m", ((GameStatsView[])Field(room, "stats"))[0].Value.text);
			var medals = (List<Training.MedalView>)Field(room, "medals");
			Assert.Equal(5 * SGUtils.EnumToArray<MedalId>().Length, medals.Count); // each discipline's medals
			var medal = medals[7];
			((UnityEngine.EventSystems.IPointerEnterHandler)medal.Button).OnPointerEnter(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
			Assert.True(MuseumInfo.Instance.Visible);
			Assert.Contains(medal.Stats.ToString(), ((UnityEngine.UI.Text)Field(MuseumInfo.Instance, "title")).text);
		}

	}
}
