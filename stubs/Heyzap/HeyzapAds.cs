// Stand-in for Heyzap.HeyzapAds (the Heyzap ads plug-in): starts the SDK; no ad is ever on screen.
namespace Heyzap {
	public static class HeyzapAds {
		public static void start(string publisherId, int options) {
		}

		/// <summary>
		/// True when an ad on screen took the back button; no ad is ever shown here.
		/// </summary>
		public static bool OnBackPressed() {
			return false;
		}
	}
}
