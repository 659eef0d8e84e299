// Stand-in for UnityEngine.Time (Unity engine): a clock that advances by a fixed step each frame, so runs repeat.
namespace UnityEngine {
	public static class Time {
		public const float Step = 1f / 60f;

		public static float time { get; private set; }
		public static float deltaTime { get { return Step * timeScale; } }
		public static float timeScale = 1f;
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance() {
			time += deltaTime;
			realtimeSinceStartup += Step;
			frameCount++;
		}

		internal static void Reset() {
			time = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
