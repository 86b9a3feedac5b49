using System;
using System.Collections.Generic;
using System.Linq;

namespace TorsaRen.Dijkstras {
    /// <summary>
    /// Edges are directed, and each vertex holds a map from neighbour id to non-negative weight.
    /// </summary>
    public class Graph {

        private Dictionary<string, Dictionary<string, int>> vertices = new Dictionary<string, Dictionary<string, int>>();

        public Graph() {

        }

        public void addEdges(string pID, Dictionary<string, int> pEdges) {
            // Setting edges replaces the vertex's whole edge map and keeps no copy of the map
            // passed in.
            vertices[pID] = pEdges;
        }

        public void clearEdges(){
            foreach (var v in vertices) {
                v.Value.Clear();
            }
        }

        /// <summary>
        /// Receives a start and end node and returns the shortest path in the graph.
        /// </summary>
        public List<string> getShortestPath(string pStart, string pFinish) {
            // previous node on the shortest known route towards the finish
            Dictionary<string, string> prev = new Dictionary<string, string>();

            //keep track of the distances
            Dictionary<string, int> distances = new Dictionary<string, int>();

            // keep track of unvisited nodes
            List<string> nodes = new List<string>();

            // path
            List<string> path = null;

            //init nodes
            foreach (var v in vertices) {
                // The search runs from the finish, so the prev links walk from the start toward
                // the finish and build the path in order.
                if (v.Key == pFinish)
                    distances[v.Key] = 0;
                else
                    distances[v.Key] = int.MaxValue;

                nodes.Add(v.Key);
            }

            while (nodes.Count != 0) {

                // The list is sorted again every round; subtracting int.MaxValue from a small
                // distance cannot overflow, since both values are non-negative.
                nodes.Sort((x, y) => distances[x] - distances[y]);

                // grab the first node
                string smallest = nodes[0];
                // remove the first node from the list
                nodes.Remove(smallest);

                if (smallest == pStart && distances[smallest] != int.MaxValue) {
                    path = new List<string>();

                    // The loop stops at the finish, which has no prev entry, and the finish is
                    // added after the loop.
                    while (prev.ContainsKey(smallest)) {
                        path.Add(smallest);
                        smallest = prev[smallest];
                    }

                    break;
                }

                // Every remaining node is unreachable, so path stays null.
                if (distances[smallest] == int.MaxValue)
                    break;


                // look at nodes with an edge into the closest node
                foreach (var vertex in vertices) {
                    int weight;
                    if (!vertex.Value.TryGetValue(smallest, out weight))
                        continue;

                    // we have the neighbors and distance length
                    var neighbor_key = vertex.Key;
                    // Adding a weight to an unreachable int.MaxValue distance would overflow,
                    // which is why that case breaks out above.
                    var tmpDistance = distances[smallest] + weight;
                    // Every node with an edge here is a vertex, so this lookup is safe.
                    if (tmpDistance < distances[neighbor_key]) {
                        // a shorter path was found.

                        distances[neighbor_key] = tmpDistance;
                        prev[neighbor_key] = smallest;
                    }
                }

            }

            // add finish
            if (path != null)
                path.Add(pFinish);

            return path;

        }

    }

}
