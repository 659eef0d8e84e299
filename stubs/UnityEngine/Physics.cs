// Stand-in for Unity's physics (Unity engine): colliders as shapes with world bounds, ray queries against
// those bounds, and trigger messages when a rigidbody's collider and a trigger meet or part; no
// simulation, so nothing falls or sends collision messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>The world-space box around the collider.</summary>
		public virtual Bounds bounds {
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		/// <summary>The world box around a local box of the object, through its position, rotation and scale.</summary>
		internal Bounds WorldBox(Vector3 center, Vector3 size) {
			Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
			for(int i = 0; i < 8; i++) {
				Vector3 corner = center + new Vector3(((i & 1) - 0.5f) * size.x, (((i >> 1) & 1) - 0.5f) * size.y, (((i >> 2) & 1) - 0.5f) * size.z);
				Vector3 p = transform.TransformPoint(corner);
				lo = new Vector3(Mathf.Min(lo.x, p.x), Mathf.Min(lo.y, p.y), Mathf.Min(lo.z, p.z));
				hi = new Vector3(Mathf.Max(hi.x, p.x), Mathf.Max(hi.y, p.y), Mathf.Max(hi.z, p.z));
			}
			return new Bounds((lo + hi) * 0.5f, hi - lo);
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds {
			get { return WorldBox(center, size); }
		}
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;

		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
			}
		}
	}

	public class CapsuleCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		/// <summary>The axis the capsule lies along: 0 x, 1 y, 2 z.</summary>
		public int direction = 1;

		public override Bounds bounds {
			get {
				float d = radius * 2f, length = Mathf.Max(height, d);
				return WorldBox(center, new Vector3(direction == 0 ? length : d, direction == 1 ? length : d, direction == 2 ? length : d));
			}
		}
	}

	public class MeshCollider : Collider {
		public Mesh sharedMesh;

		public override Bounds bounds {
			get {
				Bounds local = sharedMesh == null ? new Bounds(Vector3.zero, Vector3.zero) : sharedMesh.VertexBounds();
				return WorldBox(local.center, local.size);
			}
		}
	}

	/// <summary>An upright capsule that a character moves with.</summary>
	public class CharacterController : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;

		public override Bounds bounds {
			get { return WorldBox(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f)); }
		}
	}

	public class Rigidbody : Component {
		public bool useGravity = true;
		public bool isKinematic;
	}

	/// <summary>What OnCollisionEnter receives: the other object's collider.</summary>
	public class Collision {
		public Collider collider { get; }

		public GameObject gameObject {
			get { return collider.gameObject; }
		}
	}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point;
		public Vector3 normal;
		public float distance;

		public Transform transform {
			get { return collider == null ? null : collider.transform; }
		}
	}

	/// <summary>A set of layers as bits: bit n selects layer n.</summary>
	public struct LayerMask {
		public int value;

		public static implicit operator int(LayerMask mask) {
			return mask.value;
		}

		public static implicit operator LayerMask(int value) {
			return new LayerMask { value = value };
		}
	}

	public static class Physics {
		/// <summary>Every layer except 2, "Ignore Raycast".</summary>
		public const int DefaultRaycastLayers = ~(1 << 2);

		/// <summary>Every collider made, in the scene or in a loaded prefab.</summary>
		internal static readonly List<Collider> colliders = new List<Collider>();
		private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		/// <summary>
		/// The loop's call once a frame: two colliders of different objects whose bounds now overlap, one a trigger
		/// and one beside a Rigidbody, send OnTriggerEnter to each other's object; when they part, OnTriggerExit.
		/// </summary>
		internal static void Step() {
			colliders.RemoveAll(c => c.destroyed || c.gameObject == null || c.gameObject.destroyed);
			List<(Collider collider, Bounds bounds, bool body)> live = colliders.Where(c => c.enabled && c.gameObject.inScene && c.gameObject.activeInHierarchy)
				.Select(c => (c, c.bounds, c.GetComponent<Rigidbody>() != null)).ToList();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for(int i = 0; i < live.Count; i++) {
				for(int j = i + 1; j < live.Count; j++) {
					if((live[i].collider.isTrigger || live[j].collider.isTrigger) && (live[i].body || live[j].body) && live[i].collider.gameObject != live[j].collider.gameObject
						&& live[i].bounds.Intersects(live[j].bounds)) {
						now.Add((live[i].collider, live[j].collider));
					}
				}
			}
			if(now.Count == 0 && touching.Count == 0) {
				return;
			}
			foreach((Collider a, Collider b) in now.Where(pair => !touching.Contains(pair)).ToList()) {
				Send(a.gameObject, "OnTriggerEnter", b);
				Send(b.gameObject, "OnTriggerEnter", a);
			}
			foreach((Collider a, Collider b) in touching.Where(pair => !now.Contains(pair)).ToList()) {
				Send(a.gameObject, "OnTriggerExit", b);
				Send(b.gameObject, "OnTriggerExit", a);
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		internal static void Reset() {
			touching.Clear();
		}

		private static void Send(GameObject target, string message, Collider other) {
			if(target != null && !target.destroyed) {
				target.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>Nothing is simulated, so no pair of colliders ever collides to be ignored.</summary>
		public static void IgnoreCollision(Collider a, Collider b, bool ignore) {
		}

		/// <summary>The nearest enabled collider on the mask layers whose bounds the ray enters within maxDistance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = Hits(ray, maxDistance, layerMask).OrderBy(h => h.distance).FirstOrDefault();
			return hitInfo.collider != null;
		}

		public static RaycastHit[] RaycastAll(Ray ray) {
			return Hits(ray, float.PositiveInfinity, DefaultRaycastLayers).ToArray();
		}

		private static IEnumerable<RaycastHit> Hits(Ray ray, float maxDistance, int layerMask) {
			foreach(GameObject go in GameObject.SceneObjects()) {
				if(go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0) {
					foreach(Collider c in go.GetComponents<Collider>()) {
						if(c.enabled && Enter(ray, c.bounds, out float distance, out Vector3 normal) && distance <= maxDistance) {
							yield return new RaycastHit { collider = c, point = ray.GetPoint(distance), normal = normal, distance = distance };
						}
					}
				}
			}
		}

		/// <summary>Where a ray from outside enters the box (slab test); a ray starting inside does not hit it.</summary>
		private static bool Enter(Ray ray, Bounds box, out float distance, out Vector3 normal) {
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			normal = Vector3.zero;
			for(int axis = 0; axis < 3; axis++) {
				float o = Axis(ray.origin, axis), d = Axis(ray.direction, axis), lo = Axis(box.min, axis), hi = Axis(box.max, axis);
				if(Mathf.Abs(d) < 1e-8f) {
					if(o < lo || o > hi) {
						distance = 0f;
						return false;
					}
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				if(t1 > t2) {
					float t = t1;
					t1 = t2;
					t2 = t;
				}
				if(t1 > near) {
					near = t1;
					float facing = d > 0f ? -1f : 1f;
					normal = new Vector3(axis == 0 ? facing : 0f, axis == 1 ? facing : 0f, axis == 2 ? facing : 0f);
				}
				far = Mathf.Min(far, t2);
			}
			distance = near;
			return near <= far && near >= 0f;
		}

		private static float Axis(Vector3 v, int axis) {
			return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
		}
	}
}
