// Stand-in for UnityEngine.Input, Touch and TouchPhase (Unity engine): values that the Host or a test sets.
namespace UnityEngine {
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input {
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		public static bool multiTouchEnabled;
	}
}
