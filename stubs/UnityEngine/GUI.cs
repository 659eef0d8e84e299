// Stand-in for Unity's immediate-mode GUI (Unity engine): the skin as data; nothing is drawn.
namespace UnityEngine {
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
