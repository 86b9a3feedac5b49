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
			Assert.Empty(errors.Where(e => e.StartsWith("LogoOnly:") || e.StartsWith("MainTitle:"))); // the splash and the title screen start cleanly
		}

		[Fact]
		public void EverySceneStartsAndRuns()
		{
			var errors = new List<string>();
			foreach (var scene in GameHost.Scenes.Keys.Where(s => s != "Combat"))
				errors.AddRange(GameExceptions(() =>
				{
					Assert.True(GameHost.Boot(scene));
					GameHost.Seconds(5f);
					// a boot scene started on its own runs the chain, then Town
					Assert.Equal(new[] { "BootAudio", "HeroMenu", "Leaderboard" }.Contains(scene) ? "Town" : scene, SceneManager.GetActiveScene().name);
				}).Distinct());
			Assert.Empty(errors);
		}

		[Fact(Skip = "Combat (src/Combat, the Combat scene) is another helper's; its start is checked there")]
		public void CombatStartsAndRuns() { }
	}
}
