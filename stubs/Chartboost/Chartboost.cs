// Stand-in for ChartboostSDK.Chartboost (the Chartboost ads plug-in): the callbacks the ads SDK reports through.
using System;

namespace ChartboostSDK {
	public static class Chartboost {
		#region Interstitial
		public static Action<CBLocation> didClickInterstitial;
		public static Action<CBLocation> didCloseInterstitial;
		public static Action<CBLocation> didDismissInterstitial;
		public static Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		#endregion

		#region Rewarded video
		public static Action<CBLocation> didDisplayRewardedVideo;
		public static Action<CBLocation> didCloseRewardedVideo;
		public static Action<CBLocation> didDismissRewardedVideo;
		public static Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		/// <summary>
		/// The second argument is the reward amount.
		/// </summary>
		public static Action<CBLocation, int> didCompleteRewardedVideo;
		#endregion
	}
}
