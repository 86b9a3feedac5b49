// Map (J15): the Map scene through the start on a small stage graph: the chapter's first fight unlocked, a stage click enters its scene, completed stages open their neighbours.
using System;
using System.Collections.Generic;
using System.Reflection;
using Host;
using Map;
using TorsaRen.GraphEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace Game.Tests
{
	public class MapTests : GameTest, IDisposable
	{
		public void Dispose() => GameHost.BeforeAwake = null;

		/// <summary>What the Map scene file holds: under its GraphBuilder, Chapter1 with the path Town (leads home) → Combat0 → Fishing1
		/// (no fight, leads to the Fishing scene) → Combat2, each stage its data, vertex and button (with its prefab's three skulls). What the player has: the barman's Chapter1
		/// quest, said.</summary>
		internal static void Graph()
		{
			GameHost.BeforeAwake = scene =>
			{
				if (scene != "Map") return;
				var chapter = new GameObject("Chapter1");
				var graph = new GameObject("Graph").AddComponent<GraphBuilder>();
				graph.transform.SetParent(GameHost.Main[0].transform);
				chapter.transform.SetParent(graph.transform);
				var fill = GameObject.BlankAdded; // the stage button prefab's three skulls, then what the scene file sets
				GameObject.BlankAdded = c =>
				{
					if (c is StageButton) typeof(StageButton).GetField("skulls", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(c, new[] { new GameObject("Skull1"), new GameObject("Skull2"), new GameObject("Skull3") });
					fill(c);
				};
				Vertex prev = null;
				foreach (var id in new[] { "Town", "Combat0", "Fishing1", "Combat2" })
				{
					var go = new GameObject(id) { IsPlaceholder = true };
					go.transform.SetParent(chapter.transform);
					go.transform.position = new Vector3(prev == null ? 0f : prev.transform.position.x + 2f, 0f, 0f);
					var data = go.GetComponent<StageDataBehaviour>();
					data.Combat = id.StartsWith("Combat");
					if (!data.Combat) data.TargetScene = id == "Town" ? ScenesId.Town : ScenesId.Fishing;
					go.GetComponent<StageButton>();
					var v = go.GetComponent<Vertex>();
					if (prev != null) ((List<Vertex>)typeof(Vertex).GetField("neighbors", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(prev)).Add(v);
					prev = v;
				}
				GameObject.BlankAdded = fill;
				DialogState.Instance.AddLine(NpcTownId.Barman, "Chapter1");
				DialogState.Instance.SayLine(NpcTownId.Barman);
			};
		}

		/// <summary>Frames until the named scene is the active one (at most 10 s).</summary>
		internal static string Reach(string scene)
		{
			for (int i = 0; i < 600 && SceneManager.GetActiveScene().name != scene; i++) GameHost.Frames();
			GameHost.Frames(5);
			return SceneManager.GetActiveScene().name;
		}

		[Fact]
		public void FirstFightUnlocked_StageClickEntersItsScene_CompletedStageOpensItsNeighbours()
		{
			Graph();
			GameHost.Boot("Map");
			GameHost.Seconds(2); // the unlock animation, during which the button takes no click
			var stages = ProjectContext.Instance.Container.Resolve<StagesState>();
			Assert.Equal(StageState.Unlocked, stages.GetState("Combat0"));
			Assert.Equal(StageState.Locked, stages.GetState("Fishing1"));
			Assert.Equal(StageState.Locked, stages.GetState("Combat2"));

			// a locked stage's click is its button's to refuse; the unlocked fight's click enters the combat on that stage
			Assert.True(GameHost.Click("Combat0"));
			Assert.Equal("Combat0", stages.Location);
			Assert.Equal("Combat", Reach("Combat"));

			// the fight won (the combat completes the stage): back on the map, the next stage (no fight) completes at once and
			// opens the one after it; its click goes to the Fishing scene
			GameHost.Seconds(2); // the transition ends
			stages.CompleteStage("Combat0");
			ProjectContext.Instance.Container.Resolve<ScenesManager>().NavigateTo(ScenesId.Map);
			Assert.Equal("Map", Reach("Map"));
			Assert.Equal(StageState.Complete, stages.GetState("Fishing1"));
			Assert.Equal(StageState.Unlocked, stages.GetState("Combat2"));
			GameHost.Seconds(2);
			Assert.True(GameHost.Click("Fishing1"));
			Assert.Equal("Fishing1", stages.Location);
			Assert.Equal("Fishing", Reach("Fishing"));
		}
	}
}
