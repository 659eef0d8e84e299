// Stand-in for Pathfinding.GridGraph and NumNeighbours (A* Pathfinding Project): a grid of nodes laid over the
// world by centre, rotation and node size. A scan tests every node against the colliders on the collision mask
// (a node is unwalkable where such a collider stands in the column of the collision height above it); an area
// update tests the nodes in its bounds again; a search finds the shortest walkable way between two points.
// The height test: a node with no ground (the triangles of a mesh collider on the height mask's layers) under it is
// unwalkable; a graph with no such ground over it at all is walked on its plane. Nodes keep the grid's height.
using System.Collections.Generic;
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

		/// <summary>Whether each node (x + z * width) can be walked; null until the graph is scanned.</summary>
		private bool[] walkable;

		/// <summary>Maps grid space (node x, height, node z) to world space; made by GenerateMatrix.</summary>
		public Matrix4x4 matrix { get; private set; }

		public bool Scanned {
			get { return walkable != null; }
		}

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
			walkable = new bool[width * depth];
			UpdateNodes(0, 0, width - 1, depth - 1);
		}

		public void UpdateArea(GraphUpdateObject o) {
			if(walkable == null) {
				return;
			}
			Vector3 lo = matrix.inverse.MultiplyPoint3x4(o.bounds.min), hi = matrix.inverse.MultiplyPoint3x4(o.bounds.max);
			UpdateNodes(Mathf.FloorToInt(Mathf.Min(lo.x, hi.x)) - 1, Mathf.FloorToInt(Mathf.Min(lo.z, hi.z)) - 1, Mathf.CeilToInt(Mathf.Max(lo.x, hi.x)) + 1, Mathf.CeilToInt(Mathf.Max(lo.z, hi.z)) + 1);
		}

		/// <summary>The world position of a node's centre.</summary>
		public Vector3 NodePosition(int x, int z) {
			return matrix.MultiplyPoint3x4(new Vector3(x + 0.5f, 0f, z + 0.5f));
		}

		public bool IsWalkable(int x, int z) {
			return x >= 0 && z >= 0 && x < width && z < depth && walkable != null && walkable[x + z * width];
		}

		/// <summary>Whether the point lies over the grid (seen from above).</summary>
		public bool Contains(Vector3 point) {
			Vector3 g = matrix.inverse.MultiplyPoint3x4(point);
			return g.x >= 0f && g.z >= 0f && g.x < width && g.z < depth;
		}

		/// <summary>Tests again the nodes from (x0, z0) to (x1, z1) against the obstacles standing there now.</summary>
		private void UpdateNodes(int x0, int z0, int x1, int z1) {
			x0 = System.Math.Max(x0, 0); z0 = System.Math.Max(z0, 0); x1 = System.Math.Min(x1, width - 1); z1 = System.Math.Min(z1, depth - 1);
			if(x0 > x1 || z0 > z1) {
				return;
			}
			for(int z = z0; z <= z1; z++) {
				for(int x = x0; x <= x1; x++) {
					walkable[x + z * width] = true;
				}
			}
			if(collision.heightCheck) {
				MarkNoGround(x0, z0, x1, z1);
			}
			if(!collision.collisionCheck) {
				return;
			}
			Matrix4x4 toGrid = matrix.inverse;
			foreach(GameObject go in GameObject.SceneObjects()) {
				if(!go.activeInHierarchy || (collision.mask & (1 << go.layer)) == 0) {
					continue;
				}
				foreach(Collider c in go.GetComponents<Collider>()) {
					if(!c.enabled || c.isTrigger) {
						continue;
					}
					Bounds box = c.bounds;
					Vector3 lo = toGrid.MultiplyPoint3x4(box.min), hi = toGrid.MultiplyPoint3x4(box.max);
					int bx0 = System.Math.Max(x0, Mathf.FloorToInt(Mathf.Min(lo.x, hi.x))), bx1 = System.Math.Min(x1, Mathf.CeilToInt(Mathf.Max(lo.x, hi.x)));
					int bz0 = System.Math.Max(z0, Mathf.FloorToInt(Mathf.Min(lo.z, hi.z))), bz1 = System.Math.Min(z1, Mathf.CeilToInt(Mathf.Max(lo.z, hi.z)));
					for(int z = bz0; z <= bz1; z++) {
						for(int x = bx0; x <= bx1; x++) {
							Vector3 p = NodePosition(x, z);
							float top = p.y + collision.collisionOffset + collision.height;
							if(p.x >= box.min.x && p.x <= box.max.x && p.z >= box.min.z && p.z <= box.max.z && box.max.y >= p.y && box.min.y <= top) {
								walkable[x + z * width] = false;
							}
						}
					}
				}
			}
		}

		/// <summary>Marks unwalkable the nodes from (x0, z0) to (x1, z1) that no ground lies under (seen from above).</summary>
		private void MarkNoGround(int x0, int z0, int x1, int z1) {
			bool[] ground = new bool[width * depth];
			bool any = false;
			Matrix4x4 toGrid = matrix.inverse;
			foreach(GameObject go in GameObject.SceneObjects()) {
				if(!go.activeInHierarchy || (collision.heightMask & (1 << go.layer)) == 0) {
					continue;
				}
				foreach(MeshCollider c in go.GetComponents<MeshCollider>()) {
					if(!c.enabled || c.isTrigger || c.sharedMesh == null) {
						continue;
					}
					Vector3[] v = c.sharedMesh.vertices;
					int[] t = c.sharedMesh.triangles;
					for(int i = 0; i + 2 < t.Length; i += 3) {
						any |= MarkUnder(ground, toGrid, x0, z0, x1, z1, c.transform.TransformPoint(v[t[i]]), c.transform.TransformPoint(v[t[i + 1]]), c.transform.TransformPoint(v[t[i + 2]]));
					}
				}
			}
			if(!any) {
				return;
			}
			for(int z = z0; z <= z1; z++) {
				for(int x = x0; x <= x1; x++) {
					walkable[x + z * width] &= ground[x + z * width];
				}
			}
		}

		/// <summary>Marks the nodes of the range under the triangle a, b, c; true when the triangle lies over the grid.</summary>
		private bool MarkUnder(bool[] ground, Matrix4x4 toGrid, int x0, int z0, int x1, int z1, Vector3 a, Vector3 b, Vector3 c) {
			Vector3 ga = toGrid.MultiplyPoint3x4(a), gb = toGrid.MultiplyPoint3x4(b), gc = toGrid.MultiplyPoint3x4(c);
			int bx0 = System.Math.Max(0, Mathf.FloorToInt(Mathf.Min(ga.x, Mathf.Min(gb.x, gc.x)))), bx1 = System.Math.Min(width - 1, Mathf.CeilToInt(Mathf.Max(ga.x, Mathf.Max(gb.x, gc.x))));
			int bz0 = System.Math.Max(0, Mathf.FloorToInt(Mathf.Min(ga.z, Mathf.Min(gb.z, gc.z)))), bz1 = System.Math.Min(depth - 1, Mathf.CeilToInt(Mathf.Max(ga.z, Mathf.Max(gb.z, gc.z))));
			if(bx0 > bx1 || bz0 > bz1) {
				return false;
			}
			for(int z = System.Math.Max(z0, bz0); z <= System.Math.Min(z1, bz1); z++) {
				for(int x = System.Math.Max(x0, bx0); x <= System.Math.Min(x1, bx1); x++) {
					Vector3 p = NodePosition(x, z);
					if(Inside(p, a, b, c)) {
						ground[x + z * width] = true;
					}
				}
			}
			return true;
		}

		/// <summary>Whether the point lies in the triangle, seen from above.</summary>
		private static bool Inside(Vector3 p, Vector3 a, Vector3 b, Vector3 c) {
			float d1 = (p.x - b.x) * (a.z - b.z) - (a.x - b.x) * (p.z - b.z);
			float d2 = (p.x - c.x) * (b.z - c.z) - (b.x - c.x) * (p.z - c.z);
			float d3 = (p.x - a.x) * (c.z - a.z) - (c.x - a.x) * (p.z - a.z);
			return !((d1 < 0f || d2 < 0f || d3 < 0f) && (d1 > 0f || d2 > 0f || d3 > 0f));
		}

		/// <summary>The walkable node nearest to the point (by grid steps outward from the node under it); false when none.</summary>
		public bool NearestWalkable(Vector3 point, out int nodeX, out int nodeZ) {
			Vector3 g = matrix.inverse.MultiplyPoint3x4(point);
			int cx = System.Math.Clamp(Mathf.FloorToInt(g.x), 0, width - 1), cz = System.Math.Clamp(Mathf.FloorToInt(g.z), 0, depth - 1);
			for(int r = 0; r < System.Math.Max(width, depth); r++) {
				float best = float.MaxValue;
				nodeX = nodeZ = -1;
				for(int z = cz - r; z <= cz + r; z++) {
					for(int x = cx - r; x <= cx + r; x++) {
						if((Mathf.Abs(x - cx) == r || Mathf.Abs(z - cz) == r) && IsWalkable(x, z)) {
							float d = (NodePosition(x, z) - point).sqrMagnitude;
							if(d < best) {
								best = d;
								nodeX = x;
								nodeZ = z;
							}
						}
					}
				}
				if(nodeX >= 0) {
					return true;
				}
			}
			nodeX = nodeZ = -1;
			return false;
		}

		/// <summary>
		/// A* over the walkable nodes (four or eight neighbours; diagonals only past two free sides unless corners
		/// may be cut) from the node nearest start to the node nearest end: the node centres in order, or null
		/// when no walkable way joins them.
		/// </summary>
		public List<Vector3> Search(Vector3 start, Vector3 end) {
			int sx, sz, ex, ez;
			if(!NearestWalkable(start, out sx, out sz) || !NearestWalkable(end, out ex, out ez)) {
				return null;
			}
			int goal = ex + ez * width, first = sx + sz * width;
			Dictionary<int, int> cameFrom = new Dictionary<int, int>();
			Dictionary<int, float> cost = new Dictionary<int, float> { { first, 0f } };
			SortedSet<(float, int)> open = new SortedSet<(float, int)> { (Heuristic(sx, sz, ex, ez), first) };
			int steps = neighbours == NumNeighbours.Four ? 4 : 8;
			int[] dx = { 1, -1, 0, 0, 1, 1, -1, -1 }, dz = { 0, 0, 1, -1, 1, -1, 1, -1 };

			while(open.Count > 0) {
				(float _, int current) = open.Min;
				open.Remove(open.Min);
				if(current == goal) {
					List<Vector3> nodes = new List<Vector3>();
					for(int n = goal; ; n = cameFrom[n]) {
						nodes.Insert(0, NodePosition(n % width, n / width));
						if(n == first) {
							return nodes;
						}
					}
				}
				int cx = current % width, cz = current / width;
				for(int i = 0; i < steps; i++) {
					int nx = cx + dx[i], nz = cz + dz[i];
					if(!IsWalkable(nx, nz)) {
						continue;
					}
					if(i >= 4 && !(cutCorners ? IsWalkable(nx, cz) || IsWalkable(cx, nz) : IsWalkable(nx, cz) && IsWalkable(cx, nz))) {
						continue;
					}
					int next = nx + nz * width;
					float nextCost = cost[current] + (i >= 4 ? 1.41421356f : 1f);
					float known;
					if(!cost.TryGetValue(next, out known) || nextCost < known) {
						if(cost.ContainsKey(next)) {
							open.Remove((known + Heuristic(nx, nz, ex, ez), next));
						}
						cost[next] = nextCost;
						cameFrom[next] = current;
						open.Add((nextCost + Heuristic(nx, nz, ex, ez), next));
					}
				}
			}
			return null;
		}

		private float Heuristic(int x, int z, int ex, int ez) {
			return neighbours == NumNeighbours.Four ? Mathf.Abs(x - ex) + Mathf.Abs(z - ez) : Mathf.Sqrt((x - ex) * (x - ex) + (z - ez) * (z - ez));
		}
	}
}
