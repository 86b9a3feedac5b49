using System.Collections.Generic;
using UnityEngine;

namespace TorsaRen.GraphEditor
{
	/// <summary>
	/// A node of the map graph, set on a stage's object. Neighbors are the stages it leads to,
	/// set in the editor; Edges, for path finding, link it both ways to those and to every vertex
	/// that leads to it, weighted by distance (in hundredths of a unit).
	/// </summary>
	public class Vertex : MonoBehaviour
	{
		[SerializeField] private List<Vertex> neighbors = new List<Vertex>();

		public string Id { get; set; }

		public List<Vertex> Neighbors => neighbors;

		/// <summary>Neighbour id to weight; a new dictionary after each CalculateEdges.</summary>
		public Dictionary<string, int> Edges { get; private set; } = new Dictionary<string, int>();

		public void CalculateEdges()
		{
			Edges = new Dictionary<string, int>();
			foreach (Vertex v in neighbors) addEdge(v);
			foreach (Vertex v in transform.root.GetComponentsInChildren<Vertex>(true))
				if (v.neighbors.Contains(this)) addEdge(v);
		}

		private void addEdge(Vertex v)
		{
			if (v != null && v != this)
				Edges[v.Id ?? v.name] = Mathf.RoundToInt(Vector3.Distance(transform.position, v.transform.position) * 100f);
		}
	}
}
