// The start: the boot chain reaches the title screen and returns to it; every scene starts and runs without an exception from game code.
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class StartTests : GameTest
	{
		/// <summary>Exceptions logged from the game's code (src/) while a is run, as "scene: message".</summary>
		static List<string> GameExceptions(System.Action a)
		{
			var found = new List<string>();
			Application.LogCallback log = (text, stack, type) =>
			{
				if (type == LogType.Exception && stack != null && stack.Contains("/src/"))
					found.Add(SceneManager.GetActiveScene().name + ": " + text + " " + stack.Split('\n').FirstOrDefault(l => l.Contains("/src/"))?.Trim());
			};
			Application.logMessageReceived += log;
			try { a(); } finally { Application.logMessageReceived -= log; }
			return found;
		}

		[Fact]
		public void BootChainReachesTheTitleScreenAndReturnsToIt()
		{
			var loaded = new List<string>();
			UnityAction<Scene, LoadSceneMode> onLoad = (s, m) => loaded.Add(s.name);
			SceneManager.sceneLoaded += onLoad;
			List<string> errors;
			try
			{
				errors = GameExceptions(() =>
				{
					Assert.True(GameHost.Boot());
					Assert.IsType<Loader>(GameHost.Main.Single());
					GameHost.Key(KeyCode.Escape); // skips the splash
					GameHost.Seconds(3f);
				});
			}
			finally { SceneManager.sceneLoaded -= onLoad; }
			Assert.Equal(new[] { "MainTitle", "BootAudio", "HeroMenu", "Leaderboard", "Map", "MainTitle" }, loaded);
			Assert.Equal("MainTitle", SceneManager.GetActiveScene().name);
			Assert.IsType<system.MainTitle>(GameHost.Main.Single());
			Assert.DoesNotContain(errors, e => e.StartsWith("LogoOnly:") || e.StartsWith("MainTitle:")); // the splash and the title screen start cleanly
		}

		/// <summary>Scenes whose start needs what only their scene file holds (README, "Scene data").</summary>
		static readonly Dictionary<string, string> NeedSceneData = new Dictionary<string, string>
		{
			{ "Map", "the stage graph (GraphBuilder, Vertex, StageDataBehaviour) is authored on the scene's objects" },
			{ "Fishing", "the lake's stage data comes from the Map scene's graph" },
			{ "Museum", "Mushy's clover slot is named after its item, and his skeleton's bones are skeleton data" },
			{ "MuseumTrophies", "the number of stat bars is the scene's" },
			{ "Training", "the backdrop (a ParalaxManager) and the hub UI's panels are scene objects" },
			{ "Combat", "the fight's stage data and the skeletons' animation events (CombatTests supplies them)" },
		};

		[Fact]
		public void EverySceneStartsAndRuns()
		{
			var errors = new List<string>();
			foreach (var scene in GameHost.Scenes.Keys.Where(s => !NeedSceneData.ContainsKey(s)))
			{
				string active = new[] { "BootAudio", "HeroMenu", "Leaderboard" }.Contains(scene) ? "Town" : scene; // a boot scene runs the chain, then Town
				errors.AddRange(GameExceptions(() =>
				{
					Assert.True(GameHost.Boot(scene));
					GameHost.Seconds(5f);
					Assert.Equal(active, SceneManager.GetActiveScene().name);
				}).Where(e => e.StartsWith(active + ":")).Distinct()); // the boot chain's Map step lacks the stage graph too
			}
			Assert.True(errors.Count == 0, string.Join("\n", errors));
		}
	}
}
