// Shared by the tests: one test at a time (the engine stand-in is one static world), each on a fresh session: the game's
// static values as they start, a fresh profile and no saves (in a folder of this run).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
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
			// A new session of the game starts with its static fields as their type initializers leave them (the engine
			// reloads the scripts for each play): kept here for values, strings and empty references, restored before each test.
			foreach (var t in typeof(GlobalInstaller).Assembly.GetTypes())
			{
				if (t.ContainsGenericParameters) continue;
				try { RuntimeHelpers.RunClassConstructor(t.TypeHandle); } catch (TypeInitializationException) { continue; }
				foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly && (f.FieldType.IsValueType || f.FieldType == typeof(string) || f.GetValue(null) == null))
						sessionStatics.Add((f, f.GetValue(null)));
			}
		}

		static readonly List<(FieldInfo field, object value)> sessionStatics = new List<(FieldInfo, object)>();

		protected GameTest()
		{
			foreach (var (field, value) in sessionStatics) field.SetValue(null, value);
			TorsaRen.GameStats.State = GameStatsDefault.Default; // a fresh profile, as at a session's start
			foreach (var d in Directory.GetDirectories(Application.persistentDataPath)) Directory.Delete(d, true); // no saves
			foreach (var file in Directory.GetFiles(Application.persistentDataPath)) File.Delete(file);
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

		/// <summary>A part a scene file or prefab would hold: a T on a new blank child (filled and injected by the start).</summary>
		protected static T Put<T>(Transform parent, string name) where T : Component
		{
			var go = new GameObject(name) { IsPlaceholder = true };
			go.transform.SetParent(parent, false);
			return go.GetComponent<T>();
		}

		/// <summary>What the Map scene file holds at the least: its graph with Chapter1's first stage, a fight with one enemy a wave.</summary>
		protected static void FirstFight(MonoBehaviour map, NpcId enemy, int waves = 1)
		{
			var chapter = new GameObject("Chapter1");
			chapter.transform.SetParent(new GameObject("Graph").AddComponent<TorsaRen.GraphEditor.GraphBuilder>().transform);
			chapter.transform.parent.SetParent(map.transform);
			var stage = new GameObject("Combat0").AddComponent<Map.StageDataBehaviour>();
			stage.transform.SetParent(chapter.transform);
			stage.Combat = true;
			stage.Environment = Map.EnvironmentId.Plain;
			stage.waves = Array.ConvertAll(new int[waves], _ => new Map.CombatWave { EnemiesString = new[] { enemy.ToString() } });
		}

		/// <summary>Sets (with a value) or reads a serialized field, as a scene file holds it.</summary>
		protected static object Field(object o, string name, object value = null)
		{
			var t = o.GetType();
			FieldInfo f;
			while ((f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) == null) t = t.BaseType;
			if (value != null) f.SetValue(o, value);
			return f.GetValue(o);
		}

		/// <summary>Runs frames of 1/60 s until the given game time has passed.</summary>
		protected static void Run(float seconds) => Host.GameHost.Seconds(seconds);
	}
}
