// Stand-in for Unity's physics classes (Unity engine): colliders as data holders with their bounds; no simulation.
namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true;
		public Bounds bounds;
	}

	public class CharacterController : Collider {
	}

	public static class Physics {
		public static void IgnoreCollision(Collider a, Collider b, bool ignore) {
		}
	}
}
