// Stand-in for Pathfinding.AstarData (A* Pathfinding Project): the list of graphs.
using System.Collections.Generic;

namespace Pathfinding {
	public class AstarData {
		private readonly List<GridGraph> graphs = new List<GridGraph>();

		public GridGraph[] Graphs {
			get { return graphs.ToArray(); }
		}

		public void AddGraph(GridGraph graph) {
			graphs.Add(graph);
		}
	}
}
