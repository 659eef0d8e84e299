// Stand-in for UnityEngine.Advertisements.Advertisement (the Unity Ads plug-in): no ad network is reachable, so no ad is available: no zone is ever ready and a show ends as failed.
namespace UnityEngine.Advertisements {
	public static class Advertisement {
		/// <summary>
		/// No ad network is reachable from this phone, so the plug-in does not start: no ad is available.
		/// </summary>
		public static bool isSupported {
			get { return false; }
		}

		public static bool allowPrecache { get; set; }

		public static void Initialize(string appId, bool testMode) {
		}

		public static bool isReady(string zoneId) {
			return false;
		}

		public static void Show(string zoneId, ShowOptions options) {
			if (options != null && options.resultCallback != null) {
				options.resultCallback(ShowResult.Failed);
			}
		}
	}
}
