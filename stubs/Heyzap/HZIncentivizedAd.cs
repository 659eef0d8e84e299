// Stand-in for Heyzap.HZIncentivizedAd (the Heyzap ads plug-in): rewarded video; no ad is available, so a fetch reports "fetch_failed" and a show "failed".
namespace Heyzap {
	public static class HZIncentivizedAd {
		public delegate void AdDisplayListener(string state, string tag);

		const string DefaultTag = "default";

		static AdDisplayListener listener;

		public static void setDisplayListener(AdDisplayListener displayListener) {
			listener = displayListener;
		}

		public static bool isAvailable() {
			return false;
		}

		public static void fetch() {
			Report("fetch_failed");
		}

		public static void show() {
			Report("failed");
		}

		static void Report(string state) {
			if (listener != null) {
				listener(state, DefaultTag);
			}
		}
	}
}
