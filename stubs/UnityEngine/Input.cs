// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode (Unity engine): values that the Host or a test sets;
// what happened "this frame" (a key or button let go, a wheel turn) is cleared by the loop at the end of each frame.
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
		private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> releasedThisFrame = new HashSet<KeyCode>();
		private static readonly HashSet<int> buttonsReleasedThisFrame = new HashSet<int>();
		private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		public static bool multiTouchEnabled;

		#region Read by the game
		public static bool GetKey(KeyCode key) {
			return held.Contains(key);
		}

		/// <summary>True in the frame the key was let go.</summary>
		public static bool GetKeyUp(KeyCode key) {
			return releasedThisFrame.Contains(key);
		}

		/// <summary>True in the frame the mouse button (0 left, or a touch) was let go.</summary>
		public static bool GetMouseButtonUp(int button) {
			return buttonsReleasedThisFrame.Contains(button);
		}

		/// <summary>The axis value set for this frame ("Mouse ScrollWheel": the wheel turn), else 0.</summary>
		public static float GetAxis(string axisName) {
			return axes.TryGetValue(axisName, out float value) ? value : 0f;
		}

		public static Touch GetTouch(int index) {
			return touches[index];
		}
		#endregion

		#region Set by the Host or a test
		/// <summary>Presses (down) or lets go of a key; a key let go reads as "up" until the end of the frame.</summary>
		public static void SetKey(KeyCode key, bool down) {
			if(down) {
				held.Add(key);
			} else if(held.Remove(key)) {
				releasedThisFrame.Add(key);
			}
		}

		/// <summary>Lets go of a mouse button (0 left) this frame.</summary>
		public static void ReleaseMouseButton(int button) {
			buttonsReleasedThisFrame.Add(button);
		}

		/// <summary>An axis value for this frame, e.g. a turn of "Mouse ScrollWheel".</summary>
		public static void SetAxis(string axisName, float value) {
			axes[axisName] = value;
		}

		/// <summary>The loop's call at the end of a frame: what happened this frame is over.</summary>
		internal static void EndFrame() {
			releasedThisFrame.Clear();
			buttonsReleasedThisFrame.Clear();
			axes.Clear();
		}

		/// <summary>A fresh player: nothing held, no touches.</summary>
		internal static void Reset() {
			EndFrame();
			held.Clear();
			touches = new Touch[0];
			mousePosition = Vector3.zero;
		}
		#endregion
	}
}
