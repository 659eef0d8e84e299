// Stand-in for Pathfinding.GraphUpdateObject (A* Pathfinding Project): the world area of a graph to check again.
using UnityEngine;

namespace Pathfinding {
	public class GraphUpdateObject {
		public Bounds bounds;

		public GraphUpdateObject(Bounds bounds) {
			this.bounds = bounds;
		}
	}
}
