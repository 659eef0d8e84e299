// Stand-in for UnityEngine.Debug (Unity engine): the log goes to the console.
using System;

namespace UnityEngine {
	public static class Debug {
		public static void Log(object message) {
			System.Console.WriteLine(message);
		}

		public static void LogWarning(object message) {
			System.Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message) {
			System.Console.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception) {
			System.Console.WriteLine("Exception: " + exception);
		}

		/// <summary>
		/// Draws nothing here, while Unity shows the line in the editor's Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) {
		}
	}
}
