// Stand-in for Pathfinding.GridGraph and NumNeighbours (A* Pathfinding Project): a grid of nodes laid over the
// world by centre, rotation and node size. The stand-in keeps the grid's layout; it searches no paths, so scans
// and area updates have nothing to build.
using UnityEngine;

namespace Pathfinding {
	public enum NumNeighbours { Four, Eight }

	public class GridGraph {
		public string name;
		public Vector3 center;
		/// <summary>Euler angles of the grid.</summary>
		public Vector3 rotation;
		public float nodeSize = 1f;
		/// <summary>Nodes along x and along z.</summary>
		public int width;
		public int depth;
		public bool cutCorners = true;
		public NumNeighbours neighbours = NumNeighbours.Eight;
		public float maxClimb = 0.4f;
		public float maxSlope = 90f;
		public int erodeIterations;
		public GraphCollision collision = new GraphCollision();

		/// <summary>Maps grid space (node x, height, node z) to world space; made by GenerateMatrix.</summary>
		public Matrix4x4 matrix { get; private set; }

		/// <summary>Lays the grid out again after width, depth or node size changed.</summary>
		public void UpdateSizeFromWidthDepth() {
			GenerateMatrix();
		}

		/// <summary>Grid point (0, 0, 0) is the corner at minus half the width and depth from the centre.</summary>
		public void GenerateMatrix() {
			matrix = Matrix4x4.TRS(center, Quaternion.Euler(rotation), new Vector3(nodeSize, 1f, nodeSize))
				* Matrix4x4.TRS(new Vector3(-width / 2f, 0f, -depth / 2f), Quaternion.identity, Vector3.one);
		}

		public void ScanInternal() {
		}

		public void UpdateArea(GraphUpdateObject o) {
		}
	}
}
