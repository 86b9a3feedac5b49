// Libraries as the game uses them (issues 3, 4, 5, 7): engine frame step and Invoke, Zenject wiring, DOTween fades, TorsaRen rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Combat;
using Host;
using Museum;
using resources;
using TorsaRen;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Game.Tests
{
	public class LibraryTests : GameTest
	{
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Type[] SceneInstallers = { typeof(CombatInstaller), typeof(TownInstaller), typeof(TrainingInstaller), typeof(MapInstaller), typeof(FishingInstaller) };

		static string Active => SceneManager.GetActiveScene().name;

		/// <summary>The title screen after the game's boot chain (audio, hero menu, leaderboard, map) has run and its fades ended.</summary>
		static DiContainer Title()
		{
			GameHost.Boot("MainTitle");
			GameHost.Seconds(1f);
			return ProjectContext.Instance.Container;
		}

		[Fact]
		public void TimerCountsOnFrameStepAndInvokCallsBack()
		{
			var c = Title();
			var timer = c.Resolve<Timer>();
			Assert.True(timer.Awaken); // Awake ran once the container activated it
			int inc = 0, done = 0;
			timer.OnIncrease += () => inc++;
			timer.OnComplete += () => done++;
			timer.Set(timer.transform, 0.5f, 2);
			timer.start();
			Run(0.45f);
			Assert.Equal((0, 0), (inc, done));
			Run(0.1f);
			Assert.Equal((1, 0), (inc, done));
			Run(0.5f);
			Assert.Equal((2, 1), (inc, done));
			Assert.False(timer.Active);

			// From Timer.Factory, with a delay before counting; Invok ends its interval after 0.3 s.
			var late = c.Resolve<Timer.Factory>().Create();
			bool ended = false;
			late.OnComplete += () => ended = true;
			late.Set(late.transform, 0.2f, 1, 0.3f);
			late.start();
			Run(0.45f);
			Assert.False(ended);
			Run(0.1f);
			Assert.True(ended);
			late.Set(late.transform, 10f);
			late.start();
			ended = false;
			late.Invok(late.Push, 0.3f);
			Run(0.25f);
			Assert.False(ended);
			Run(0.1f);
			Assert.True(ended);
			late.start();
			ended = false;
			late.Invok(late.Push, 0.3f);
			late.CancelInvok(late.Push);
			Run(0.5f);
			Assert.False(ended);
		}

		[Fact]
		public void InstallersResolveEverythingTheyBindAndEveryInjectedType()
		{
			var project = Title();
			var containers = new List<DiContainer> { project };
			containers.AddRange(SceneInstallers.Select(i => SceneContext.Create(i).Container));
			var failed = new List<string>();
			foreach (var c in containers)
				foreach (var g in Bindings(c).GroupBy(b => b))
					Try(failed, g.Key.Item1.Name, () => g.Count() > 1
						? typeof(DiContainer).GetMethod("ResolveAll").MakeGenericMethod(g.Key.Item1).Invoke(c, null)
						: c.Resolve(g.Key.Item1, g.Key.Item2));
			// What the game's [Inject] members ask for is bound in the project or in a scene context.
			foreach (var (t, id, owner) in Wanted())
				if (!containers.Any(c => Bindings(c).Contains((t, id)) || t == typeof(DiContainer)))
					failed.Add(t.Name + (id == null ? "" : "#" + id) + " for " + owner.Name);
			Assert.Empty(failed);
		}

		[Fact]
		public void SceneMainBehaviourGetsItsInjectMethodsCalled()
		{
			var project = Title();
			var title = GameHost.Main.OfType<system.MainTitle>().Single();
			// MainBase.Init's and MainTitle.Init's arguments, the project's single instances.
			Assert.Same(project.Resolve<system.SaveManager>(), Field(title, "saveManager"));
			Assert.Same(project.Resolve<EscapeMenu>(), Field(title, "escapeMenu"));
			Assert.Same(project.Resolve<Map.StageData>(), Field(title, "stagesData"));
			Assert.Same(project.Resolve<XpHero>(), Field(title, "xpHero"));
			Assert.Same(project.Resolve<Tutorial>(), Field(title, "tutorial"));
			Assert.True(title.Awaken); // then Awake, then Start on the first frame
			Assert.StartsWith("Version", ((Text)Field(title, "buildinfo")).text);
		}

		[Fact]
		public void SceneLoadsWhenItsFadeCompletesAndNotWhenKilled()
		{
			var c = Title();
			var scenes = c.Resolve<ScenesManager>();
			var black = c.Resolve<ScreenBlack>();
			Assert.Equal(0f, black.Image.color.a);
			scenes.NavigateTo(ScenesId.Credits, true, 0.5f, 0.5f);
			Run(0.4f);
			Assert.Equal(0f, black.Image.color.a); // still in its delay
			Run(0.3f);
			Assert.InRange(black.Image.color.a, 0.1f, 0.9f);
			float t = 0.7f;
			while (Active == "MainTitle" && t < 2f) { GameHost.Frames(); t += GameHost.FrameTime; }
			Assert.InRange(t, 0.99f, 1.02f); // loaded on the frame the fade ended, at its end value
			Assert.Equal(1f, black.Image.color.a);
			Assert.Contains(GameHost.Main, m => m is MainCredits);
			Run(0.5f); // the fade out completes
			Assert.Equal(0f, black.Image.color.a);
			Assert.False(ScenesManager.Transitioning);

			// A load (as the boot chain makes) kills the fade under way: its scene never loads.
			scenes.NavigateTo(ScenesId.Town);
			scenes.LoadScene(ScenesId.MainTitle);
			float max = 0f;
			for (int i = 0; i < 90; i++) { GameHost.Frames(); max = Math.Max(max, black.Image.color.a); }
			Assert.Equal("MainTitle", Active);
			Assert.Equal(0f, max);
			Assert.False(ScenesManager.Transitioning);
		}

		[Fact]
		public void StatsTextsRoundHalfAwayFromZero()
		{
			Assert.Equal("12.35%", Hero.StatsHelper.Format("CriticChance", 12.345f));
			Assert.Equal("12.3%", Hero.StatsHelper.Format("Armor", 0.1225f));
			Assert.Equal("+x1.01", Hero.StatsHelper.Format("DamageCoef", 1.005f, true));
			Assert.Equal("-0.5%", Hero.StatsHelper.Format("CriticChance", -0.5f, true));
		}

		[Fact]
		public void MushyDrawsUnlockedStatsByWeightLowestFirst()
		{
			var project = Title();
			var mushy = SceneContext.Create(typeof(TownInstaller)).Container.Resolve<MushyData>();
			var training = project.Resolve<Training.TrainingState>();
			var hero = project.Resolve<Hero.HeroState>();
			foreach (var s in new[] { "Melee", "Defense", "Magic" }) training.Unlocked[s] = true; // trained by the player
			hero.IncreaseStats("Defense", 10); // from 0: Melee 5, Defense 10, Magic 25 get weights 10, 7, 4
			var n = new Dictionary<string, int> { { "Melee", 0 }, { "Defense", 0 }, { "Magic", 0 } };
			for (int i = 0; i < 6300; i++) n[Maths.RandWeighted(mushy.StatsChance(training))]++;
			Assert.Equal(3000f, n["Melee"], 200f);
			Assert.Equal(2100f, n["Defense"], 200f);
			Assert.Equal(1200f, n["Magic"], 200f);

			mushy.RewardChance[MushyReward.Consumable] = 0; // as MushyManager sets it while the market is closed
			var drawn = Enumerable.Range(0, 2000).Select(_ => Maths.RandWeighted(mushy.RewardChance)).ToList();
			Assert.DoesNotContain(MushyReward.Consumable, drawn);
			Assert.Contains(MushyReward.StatsPoints, drawn);
		}

		[Fact]
		public void HeroAndPetLevelsFollowXp()
		{
			var c = Title();
			var xp = c.Resolve<XpHero>();
			int ups = 0;
			xp.LevelUp += () => ups++;
			Assert.Equal((1, 100f), (xp.Level, xp.Needed));
			xp.Increase(99f);
			Assert.Equal((1, 0), (xp.Level, ups));
			xp.Increase(1f);
			Assert.Equal((2, 1), (xp.Level, ups));
			float next = xp.Needed;
			Assert.Equal(100f + 999900f / 299f, next, 1);
			xp.Increase(next + 100000f); // crosses several levels at once
			Assert.True(xp.Level > 3);
			Assert.Equal(xp.Level - 1, ups);
			xp.Value = 1e12f;
			Assert.Equal(Hero.HeroSettings.LevelMax, xp.Level);
			var curve = c.Resolve<XPSettings>().XpNeededCurve;
			Assert.Equal(1, NpcHelper.GetPetLevel(9.9f, curve));
			Assert.Equal(2, NpcHelper.GetPetLevel(10f, curve));
		}

		[Fact]
		public void CombatTextsAreDrawnFromThePoolAndRecycled()
		{
			Title();
			var scene = SceneContext.Create(typeof(CombatInstaller)).Container;
			var texts = scene.Resolve<TextDisplayer>();
			TextDisplayer.Container = new GameObject("TextsContainer"); // as CombatUI sets it
			texts.Set(); // as each fighter's SetFighter does
			var pool = scene.Resolve<Pool<TextPop>>();
			texts.Damage(DmgText.Normal, Vector3.zero, 1, 3f);
			texts.Damage(DmgText.Critic, Vector3.zero, -1, 41.6f);
			Assert.Equal(new[] { "3", "42" }, pool.Items.Select(Text));
			Assert.All(pool.Items, p => Assert.True(p.gameObject.activeSelf));
			Assert.All(pool.Items, p => Assert.Same(TextDisplayer.Container.transform, p.transform.parent));
			Run(1f); // each fades out and sleeps after 0.9 s
			Assert.All(pool.Items, p => Assert.False(p.gameObject.activeSelf));
			var first = pool.Items.ToList();
			texts.Damage(DmgText.Normal, Vector3.zero, 1, 7f);
			Assert.Equal(first, pool.Items);
			Assert.Equal(1, pool.Items.Count(p => p.gameObject.activeSelf));
			Assert.Contains("7", pool.Items.Select(Text));
		}

		static string Text(TextPop p) => p.GetComponentInChildren<Text>(true).text;

		static object Field(object o, string name)
		{
			for (var t = o.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(name, Any | BindingFlags.DeclaredOnly);
				if (f != null) return f.GetValue(o);
			}
			throw new MissingFieldException(o.GetType().Name, name);
		}

		static void Try(List<string> failed, string what, Func<object> f)
		{
			try { f(); }
			catch (Exception e) { failed.Add(what + ": " + (e is TargetInvocationException ? e.InnerException : e).Message); }
		}

		/// <summary>The (contract, id) pairs the installers bound in this container (read from the container, which does not list them publicly).</summary>
		static List<(Type, object)> Bindings(DiContainer c)
		{
			var list = (IList)typeof(DiContainer).GetField("bindings", Any).GetValue(c);
			return list.Cast<object>().Select(b => ((Type)Field(b, "Contract"), Field(b, "Id"))).ToList();
		}

		/// <summary>Every (type, id) the game's [Inject] constructors, methods, fields and properties ask for, mandatory ones only.</summary>
		static IEnumerable<(Type, object, Type)> Wanted()
		{
			foreach (var t in GameHost.Game.GetTypes())
			{
				const BindingFlags d = Any | BindingFlags.DeclaredOnly;
				foreach (var m in t.GetMethods(d).Cast<MethodBase>().Concat(t.GetConstructors(d)).Where(m => m.IsDefined(typeof(InjectAttribute))))
					foreach (var p in m.GetParameters())
					{
						var a = p.GetCustomAttribute<InjectAttribute>();
						if (!p.IsOptional && (a == null || !a.Optional)) yield return (p.ParameterType, a?.Id, t);
					}
				foreach (var f in t.GetFields(d))
				{
					var a = f.GetCustomAttribute<InjectAttribute>();
					if (a != null && !a.Optional) yield return (f.FieldType, a.Id, t);
				}
				foreach (var p in t.GetProperties(d))
				{
					var a = p.GetCustomAttribute<InjectAttribute>();
					if (a != null && !a.Optional) yield return (p.PropertyType, a.Id, t);
				}
			}
		}
	}
}
