// Stand-in for Adsorb.AdsorbAds (the Adsorb ads plug-in): no ad is available, so a load reports "unavailable" and a show reports "failed".
using System;

namespace Adsorb {
	public static class AdsorbAds {
		/// <summary>
		/// The filter a request runs under when the game names none.
		/// </summary>
		const string DefaultFilter = "default";

		/// <summary>
		/// Entering a screen would start fetching interstitials; none arrive, so no "available" follows.
		/// </summary>
		public static void EnterGameScreen(string screenName, bool isGameplay) {
		}

		public static void ShowInterstitialAd() {
			if (AdsorbEvents.adsorbOnInterstitialAdFailed != null) {
				AdsorbEvents.adsorbOnInterstitialAdFailed();
			}
		}

		#region Loading
		public static void LoadSuccessAd(string title, string message, bool autoShow) {
			Raise(AdsorbEvents.adsorbOnSuccessRewardedAdUnavailable, DefaultFilter);
		}

		public static void LoadHelperAd(string title, string message, string reward, string button, bool autoShow) {
			Raise(AdsorbEvents.adsorbOnHelperRewardedAdUnavailable, DefaultFilter);
		}

		public static void LoadNeutralAd(string title, string message, bool autoShow) {
			Raise(AdsorbEvents.adsorbOnNeutralRewardedAdUnavailable, DefaultFilter);
		}
		#endregion

		#region Showing
		public static void ShowSuccessAd(string placement, string filterName) {
			Raise(AdsorbEvents.adsorbOnSuccessRewardedAdFailed, filterName);
		}

		public static void ShowHelperAd(string placement, string filterName) {
			Raise(AdsorbEvents.adsorbOnHelperRewardedAdFailed, filterName);
		}

		public static void ShowNeutralAd(string placement, string filterName) {
			Raise(AdsorbEvents.adsorbOnNeutralRewardedAdFailed, filterName);
		}
		#endregion

		static void Raise(Action<string> callback, string filterName) {
			if (callback != null) {
				callback(filterName);
			}
		}
	}
}
