// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode (Unity engine): values that the Host or a test sets;
// a button or key let go "this frame" is cleared by the loop at the end of each frame.
using System.Collections.Generic;

namespace UnityEngine {
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	/// <summary>Unity's key numbers (the letters and digits are their ASCII codes).</summary>
	public enum KeyCode {
		Return = 13,
		Escape = 27,
		Space = 32,
		Minus = 45,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Equals = 61,
		A = 97, C = 99, D = 100, E = 101, S = 115, W = 119,
		Keypad4 = 260, Keypad6 = 262,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304
	}

	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input {
		private static readonly HashSet<int> buttonsReleasedThisFrame = new HashSet<int>();
		private static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> keysReleasedThisFrame = new HashSet<KeyCode>();

		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		public static bool multiTouchEnabled;

		#region Read by the game
		/// <summary>True while the Host or a test holds the key.</summary>
		public static bool GetKey(KeyCode key) {
			return keysHeld.Contains(key);
		}

		/// <summary>True in the frame the key was let go.</summary>
		public static bool GetKeyUp(KeyCode key) {
			return keysReleasedThisFrame.Contains(key);
		}

		/// <summary>True in the frame the mouse button (0 left, or a touch) was let go.</summary>
		public static bool GetMouseButtonUp(int button) {
			return buttonsReleasedThisFrame.Contains(button);
		}

		/// <summary>No wheel or stick moves.</summary>
		public static float GetAxis(string axisName) {
			return 0f;
		}

		public static Touch GetTouch(int index) {
			return touches[index];
		}
		#endregion

		#region Set by the Host or a test
		/// <summary>Lets go of a mouse button (0 left) this frame.</summary>
		public static void ReleaseMouseButton(int button) {
			buttonsReleasedThisFrame.Add(button);
		}

		public static void PressKey(KeyCode key) {
			keysHeld.Add(key);
		}

		/// <summary>Lets go of the key this frame.</summary>
		public static void ReleaseKey(KeyCode key) {
			keysHeld.Remove(key);
			keysReleasedThisFrame.Add(key);
		}

		/// <summary>The loop's call at the end of a frame: what happened this frame is over.</summary>
		internal static void EndFrame() {
			buttonsReleasedThisFrame.Clear();
			keysReleasedThisFrame.Clear();
		}

		/// <summary>A fresh player: nothing held, no touches.</summary>
		internal static void Reset() {
			EndFrame();
			keysHeld.Clear();
			touches = new Touch[0];
			mousePosition = Vector3.zero;
		}
		#endregion
	}
}
