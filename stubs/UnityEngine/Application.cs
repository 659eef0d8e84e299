// Stand-in for UnityEngine.Application, Screen and SystemInfo (Unity engine): fixed plain values of the phone
// this player stands in for (an Android phone held in landscape).
namespace UnityEngine {
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, Android, FlashPlayer }

	public static class Application {
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate = -1;
		public static bool runInBackground;

		/// <summary>This player has no browser to open the page in: the page is named in the log.</summary>
		public static void OpenURL(string url) {
			Debug.Log("[Application] open " + url);
		}

		public static void Quit() {
			Engine.Quit();
		}

		/// <summary>Nothing is drawn, so there is no screen to save.</summary>
		public static void CaptureScreenshot(string fileName, int superSize) {
		}
	}

	public static class Screen {
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	public static class SystemInfo {
		public static string deviceModel { get { return "Stand-in player"; } }
		public static string deviceUniqueIdentifier { get { return "00000000-0000-0000-0000-000000000000"; } }
	}
}
