// Shared by the tests: one test at a time (the engine stand-in is one static world), saves in a folder of this run.
using System;
using System.IO;
using UnityEngine;
using Xunit;
using Zenject;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public abstract class GameTest
	{
		static GameTest()
		{
			var dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
		}

		/// <summary>A fresh engine and the project context built from the game's global installers.</summary>
		protected static DiContainer Project()
		{
			ProjectContext.Reset();
			EngineLoop.Reset();
			// Sfx.Initialize fills static tables once a process and throws on a second project context, as the game
			// documents; it is the last initializer, so the context stands.
			try { ProjectContext.Create(typeof(GlobalInstaller), typeof(TorsaRen.SGGlobalInstaller)); }
			catch (ArgumentException e) { Debug.LogWarning(e.Message); }
			return ProjectContext.Instance.Container;
		}

		/// <summary>Runs frames of 1/60 s until the given game time has passed.</summary>
		protected static void Run(float seconds) => Host.GameHost.Seconds(seconds);
	}
}
