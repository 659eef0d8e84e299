// Stand-in for UnityEngine.Mesh and MeshFilter (Unity engine): vertex data held in memory; nothing is drawn.
namespace UnityEngine {
	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];

		/// <summary>The box around the vertices, in the mesh's own space.</summary>
		internal Bounds VertexBounds() {
			if(vertices.Length == 0) {
				return new Bounds(Vector3.zero, Vector3.zero);
			}
			Vector3 lo = vertices[0], hi = vertices[0];
			foreach(Vector3 v in vertices) {
				lo = new Vector3(Mathf.Min(lo.x, v.x), Mathf.Min(lo.y, v.y), Mathf.Min(lo.z, v.z));
				hi = new Vector3(Mathf.Max(hi.x, v.x), Mathf.Max(hi.y, v.y), Mathf.Max(hi.z, v.z));
			}
			return new Bounds((lo + hi) * 0.5f, hi - lo);
		}
	}

	public sealed class MeshFilter : Component {
		public Mesh sharedMesh;
		private Mesh ownMesh;

		internal override void ResetForCopy() {
			ownMesh = null;
		}

		/// <summary>The filter's own copy of the shared mesh, made on first use, so changes stay with this object.</summary>
		public Mesh mesh {
			get {
				if(ownMesh == null || !ReferenceEquals(sharedMesh, ownMesh)) {
					ownMesh = sharedMesh == null ? new Mesh() : Instantiate(sharedMesh);
					sharedMesh = ownMesh;
				}
				return ownMesh;
			}
			set {
				sharedMesh = value;
				ownMesh = value;
			}
		}
	}
}
