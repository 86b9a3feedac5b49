/*
 * Keeps the map's vertices by id, wires each vertex's StageButton to MainMap's hover and click
 * handlers, and rebuilds a shortest-path Graph from the vertices' edges. Start must run before
 * Get, UpdateGraph or GetPath, because it creates the dictionaries they read. UpdateGraph
 * recalculates edges, unlocks neighbours of completed stages, pushes state and skull level into
 * every button, clears the newly completed marker, and then refills the Graph. Stop removes the
 * same three subscriptions that Start added.
 */
using System.Collections.Generic;
using UnityEngine;

using TorsaRen;
using TorsaRen.GraphEditor;
using TorsaRen.Dijkstras;

namespace Map
{
	using StageBtn = Dictionary<string, StageButton>;
	public class GraphManager
	{
		private Dictionary<string, Vertex> vertices;
		private StageBtn stageBtns;
		private Graph graph;
		private MainMap mainMap;

		// injection
		private StagesState stagesState;
		private StageData stagesData;
		public GraphManager(StagesState stagesState, StageData stagesData)
		{
			graph = new Graph();
			this.stagesState = stagesState;
			this.stagesData = stagesData;
		}

		/// <summary>
		/// Returns null instead of throwing for an unknown id, so MainMap can fall back to the
		/// default location.
		/// </summary>
		public Vertex Get(string id)
		{
			if (vertices.ContainsKey(id) == false)
				return null;

			return vertices[id];
		}

		/// <summary>
		/// Answers from the edges added by the most recent UpdateGraph call.
		/// </summary>
		public List<string> GetPath(string from, string to)
		{
			return graph.getShortestPath(from, to);
		}

		// public methods
		public void Start(MainMap pMainMap, Vertex[] pVertices)
		{
			mainMap = pMainMap;

			this.vertices = new Dictionary<string, Vertex>();
			this.stageBtns = new StageBtn();

			// store data
			for (int i = 0; i < pVertices.Length; ++i)
			{
				// The GameObject name becomes the vertex id, so names must be unique:
				// Dictionary.Add throws on a duplicate key.
				string vertexId = pVertices[i].name;
				pVertices[i].Id = vertexId;

				this.vertices.Add(vertexId, pVertices[i]);
				this.stageBtns.Add(vertexId, pVertices[i].GetComponent<StageButton>());
			}

			// add all callback
			foreach(var i in stageBtns)
			{
				// These handlers stay attached until Stop runs, which MainMap calls from
				// OnDestroy.
				i.Value.Entered += mainMap.OnEnterStage;
				i.Value.Exited += mainMap.OnExitStage;
				i.Value.Released += mainMap.OnClickStage;
			}
		}
		public void Stop()
		{
			if (stageBtns != null)
			{
				// remove all callback
				foreach(var i in stageBtns)
				{
					i.Value.Entered -= mainMap.OnEnterStage;
					i.Value.Exited -= mainMap.OnExitStage;
					i.Value.Released -= mainMap.OnClickStage;
				}
			}
		}

		// private method
		private void unlockEdges(List<Vertex> edges)
		{
			foreach (var n in edges)
			{
				if (stagesState.GetState(n.Id) == StageState.Locked)
				{
					if (stagesData.Data[n.Id].StoryLocked == false)
					{
						stagesState.SetState(n.Id, StageState.Unlocked);

						// a non combat is instantly considered as complete
						if (stagesData.Get(n.Id).Combat == false)
						{
							stagesState.SetState(n.Id, StageState.Complete);
							unlockEdges(n.Neighbors);
						}
					}
				}
			}
		}

		public void UpdateGraph()
		{
			// update edges
			foreach (var v in vertices.Values)
			{
				v.CalculateEdges();
			}

			// Computed once, before any unlocks in this pass, and passed to GetStageSkull for
			// every button.
			var highestComplete = stagesState.GetHighestStage(StageState.Complete);


			// update state
			foreach (var v in vertices.Values)
			{
				var btn = v.GetComponent<StageButton>();

				string stageId = v.Id;
				var state = stagesState.GetState(stageId);

				// fire an animation if new
				if (state == StageState.Complete)
				{
					// This can change the state of neighbours that the loop has not reached yet,
					// so those neighbours are read as Unlocked further down.
					unlockEdges(v.Neighbors);

					if (stageId == stagesState.NewlyCompletetedStage)
						btn.CompleteAnimation();
				}
				else if (state == StageState.Unlocked)
				{
					btn.UnlockAnimation();
				}

				// set state
				btn.UpdateState(stagesState.GetState(stageId), stagesState.GetStageSkull(stageId, highestComplete));
			}
			// Cleared after the loop so the complete animation plays on only one pass.
			stagesState.NewlyCompletetedStage = string.Empty;

			// refill with new edges
			graph.clearEdges();
			// Refilled after CalculateEdges above, so GetPath sees the current edges.
			foreach (var v in vertices)
				graph.addEdges(v.Key, v.Value.Edges);
		}
	}
}
