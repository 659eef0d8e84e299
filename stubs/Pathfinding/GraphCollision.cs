// Stand-in for Pathfinding.GraphCollision and ColliderType (A* Pathfinding Project): a grid graph's settings for
// testing each node against the scene's colliders.
using UnityEngine;

namespace Pathfinding {
	public enum ColliderType { Capsule, Ray }

	public class GraphCollision {
		public ColliderType type = ColliderType.Capsule;
		public bool collisionCheck = true;
		/// <summary>How high above a node the obstacle test reaches.</summary>
		public float height = 2f;
		public float collisionOffset;
		/// <summary>The obstacle layers.</summary>
		public LayerMask mask;
		public bool heightCheck = true;
		/// <summary>The ground layers, whose height a node takes.</summary>
		public LayerMask heightMask = -1;
	}
}
