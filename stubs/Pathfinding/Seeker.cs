// Stand-in for Pathfinding.Seeker, Path and OnPathDelegate (A* Pathfinding Project): a character's path requests.
// The path is searched at once on the scanned graph the start and end lie over (straight on where no graph is
// laid), and handed to the callback before StartPath returns.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding {
	public delegate void OnPathDelegate(Path p);

	public class Path {
		/// <summary>No walkable way joins the start and the end.</summary>
		public bool error;
		/// <summary>The points to walk through: the start, the node centres between, the end (or the node nearest it).</summary>
		public List<Vector3> vectorPath = new List<Vector3>();
	}

	public class Seeker : MonoBehaviour {
		public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback = null) {
			Path path = new Path();
			GridGraph graph = null;
			if(AstarPath.active != null) {
				foreach(GridGraph g in AstarPath.active.astarData.Graphs) {
					if(g.Scanned && g.Contains(start) && g.Contains(end)) {
						graph = g;
						break;
					}
				}
			}
			List<Vector3> nodes = graph == null ? null : graph.Search(start, end);
			if(graph == null) {
				// No graph is laid over this part of the world: nothing stands in the way.
				path.vectorPath.Add(start);
				path.vectorPath.Add(end);
			} else if(nodes == null) {
				path.error = true;
			} else {
				int ex, ez;
				graph.NearestWalkable(end, out ex, out ez);
				Vector3 apart = graph.NodePosition(ex, ez) - end;
				bool endWalkable = apart.x * apart.x + apart.z * apart.z <= graph.nodeSize * graph.nodeSize;
				path.vectorPath.Add(start);
				path.vectorPath.AddRange(nodes.GetRange(1, nodes.Count - 1));
				if(endWalkable) {
					if(path.vectorPath.Count > 1) {
						path.vectorPath[path.vectorPath.Count - 1] = end;
					} else {
						path.vectorPath.Add(end);
					}
				}
			}
			if(callback != null) {
				callback(path);
			}
			return path;
		}
	}
}
