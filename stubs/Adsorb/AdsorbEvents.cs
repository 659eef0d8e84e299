// Stand-in for Adsorb.AdsorbEvents (the Adsorb ads plug-in): the callbacks the ads SDK reports through.
using System;

namespace Adsorb {
	public static class AdsorbEvents {
		#region Interstitial
		public static Action adsorbOnInterstitialAdsAvailable;
		public static Action adsorbOnInterstitialAdDismissed;
		public static Action adsorbOnInterstitialAdFailed;
		#endregion

		#region Success rewarded ad (the argument is the filter name)
		public static Action<string> adsorbOnSuccessRewardedAdReady;
		public static Action<string> adsorbOnSuccessRewardedAdUnavailable;
		public static Action<string> adsorbOnSuccessRewardedAdDismissed;
		public static Action<string> adsorbOnSuccessRewardedAdFailed;
		public static Action<string> adsorbOnSuccessRewardGranted;
		#endregion

		#region Helper rewarded ad
		public static Action<string> adsorbOnHelperRewardedAdReady;
		public static Action<string> adsorbOnHelperRewardedAdUnavailable;
		public static Action<string> adsorbOnHelperRewardedAdDismissed;
		public static Action<string> adsorbOnHelperRewardedAdFailed;
		public static Action<string> adsorbOnHelperRewardGranted;
		#endregion

		#region Neutral rewarded ad
		public static Action<string> adsorbOnNeutralRewardedAdReady;
		public static Action<string> adsorbOnNeutralRewardedAdUnavailable;
		public static Action<string> adsorbOnNeutralRewardedAdDismissed;
		public static Action<string> adsorbOnNeutralRewardedAdFailed;
		public static Action<string> adsorbOnNeutralRewardGranted;
		#endregion
	}
}
