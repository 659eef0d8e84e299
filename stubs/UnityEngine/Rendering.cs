// Stand-in for Unity's rendering classes (Unity engine): Camera, textures, meshes and the immediate GUI as data
// holders; nothing is drawn.
namespace UnityEngine {
	public enum TextureFormat { RGB24, ARGB32 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object {
		public int width;
		public int height;
		public FilterMode filterMode;
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture {
		public Texture2D() {
		}

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) {
		}

		public void SetPixel(int x, int y, Color color) {
		}

		public void ReadPixels(Rect source, int destX, int destY) {
		}

		public void Apply() {
		}
	}

	public class RenderTexture : Texture {
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth) {
			this.width = width;
			this.height = height;
		}
	}

	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
	}

	/// <summary>A perspective camera: projects world points into the viewport; renders nothing.</summary>
	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public RenderTexture targetTexture;

		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 local = transform.InverseTransformPoint(position);
			float halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
			float halfWidth = halfHeight * Screen.width / Screen.height;
			return new Vector3(0.5f + local.x / (2f * halfWidth), 0.5f + local.y / (2f * halfHeight), local.z);
		}

		public void Render() {
		}
	}

	public class GUIContent {
		public static readonly GUIContent none = new GUIContent();
	}

	public class GUIStyleState {
		public Texture2D background;
	}

	public class GUIStyle {
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUISkin {
		public GUIStyle box = new GUIStyle();
	}

	public static class GUI {
		public static GUISkin skin = new GUISkin();

		public static void Box(Rect position, GUIContent content) {
		}
	}
}
