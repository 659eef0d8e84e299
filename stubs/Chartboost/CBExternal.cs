// Stand-in for ChartboostSDK.CBExternal (the Chartboost ads plug-in): no ad is available, so nothing is cached and every cache or show fails to load.
namespace ChartboostSDK {
	public static class CBExternal {
		public static void setAutoCacheAds(bool autoCacheAds) {
		}

		public static void setShouldRequestInterstitialsInFirstSession(bool shouldRequest) {
		}

		#region Interstitial
		public static bool hasInterstitial(CBLocation location) {
			return false;
		}

		public static void cacheInterstitial(CBLocation location) {
			FailInterstitial(location);
		}

		/// <summary>
		/// With nothing cached, the SDK tries to load first, and that load fails.
		/// </summary>
		public static void showInterstitial(CBLocation location) {
			FailInterstitial(location);
		}
		#endregion

		#region Rewarded video
		public static bool hasRewardedVideo(CBLocation location) {
			return false;
		}

		public static void cacheRewardedVideo(CBLocation location) {
			FailRewardedVideo(location);
		}

		public static void showRewardedVideo(CBLocation location) {
			FailRewardedVideo(location);
		}
		#endregion

		static void FailInterstitial(CBLocation location) {
			if (Chartboost.didFailToLoadInterstitial != null) {
				Chartboost.didFailToLoadInterstitial(location, CBImpressionError.NoAdFound);
			}
		}

		static void FailRewardedVideo(CBLocation location) {
			if (Chartboost.didFailToLoadRewardedVideo != null) {
				Chartboost.didFailToLoadRewardedVideo(location, CBImpressionError.NoAdFound);
			}
		}
	}
}
