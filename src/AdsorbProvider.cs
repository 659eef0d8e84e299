/*
 * Adapts the Adsorb ad SDK to the game's AdvertisementProvider by turning ShowAd requests into SDK
 * calls and turning SDK events back into AdvertisementManager pauses, resumes, resets and rewards.
 * InitializeProvider subscribes to the interstitial and rewarded events and then enters the
 * in-game screen. A rewarded show happens in two steps: ShowAd stores the caller's callback and
 * asks the SDK to load an ad, and the matching Ready event then pauses the game and shows it,
 * guarded by adIsShowing. Dismissed, failed and unavailable events resume or reset the manager and
 * run the stored callback once. Grant events mark the reward complete and pay it out at once only
 * when the manager is not paused.
 */
using UnityEngine;

using System.Collections;

using Adsorb;

public class AdsorbProvider : AdvertisementProvider
{
		/// <summary>
		/// Set by the SDK's availability event and cleared on dismissal or failure. ShowAd shows an
		/// interstitial only while it is true; otherwise that call does nothing beyond setting
		/// IsShowing.
		/// </summary>
		bool interstitialAdAvailable = false;

		/// <summary>
		/// Set true by the success Ready event and false by its Unavailable, Dismissed, Failed and
		/// RewardGranted events.
		/// </summary>
		bool successRewardedAdAvailable = false;

		bool helperRewardedAdAvailable = false;

		bool neutralRewardedAdAvailable = false;

		/// <summary>
		/// True from the moment a Ready handler pauses the game and shows a rewarded ad until that
		/// ad's Dismissed or Failed event. While it is true, a further Ready event of any rewarded
		/// kind is ignored, so a repeated Ready event cannot show a second ad over the first.
		/// </summary>
		bool adIsShowing = false;

		/// <summary>
		/// Holds the callback passed to ShowAd for a rewarded ad. Each terminal handler invokes it
		/// and then sets it to null, so a later event cannot run it a second time.
		/// </summary>
		System.Action adCancelled;

		/// <summary>
		/// Handlers are attached before EnterGameScreen is called, so any event the SDK raises
		/// after the game screen is entered already has a listener.
		/// </summary>
		protected override void InitializeProvider ()
		{
				AdsorbEvents.adsorbOnInterstitialAdsAvailable += OnInterstitialAdsAvailable;
				AdsorbEvents.adsorbOnInterstitialAdDismissed += OnInterstitialAdDismissed;
				AdsorbEvents.adsorbOnInterstitialAdFailed += OnInterstitialAdFailed;

				AdsorbEvents.adsorbOnSuccessRewardedAdReady += OnSuccessRewardedAdReady;
				AdsorbEvents.adsorbOnSuccessRewardedAdUnavailable += OnSuccessRewardedAdUnavailable;
				AdsorbEvents.adsorbOnSuccessRewardedAdDismissed += OnSuccessRewardedAdDismissed;
				AdsorbEvents.adsorbOnSuccessRewardedAdFailed += OnSuccessRewardedAdFailed;
				AdsorbEvents.adsorbOnSuccessRewardGranted += OnSuccessRewardGranted;

				AdsorbEvents.adsorbOnHelperRewardedAdReady += OnHelperRewardedAdReady;
				AdsorbEvents.adsorbOnHelperRewardedAdUnavailable += OnHelperRewardedAdUnavailable;
				AdsorbEvents.adsorbOnHelperRewardedAdDismissed += OnHelperRewardedAdDismissed;
				AdsorbEvents.adsorbOnHelperRewardedAdFailed += OnHelperRewardedAdFailed;
				AdsorbEvents.adsorbOnHelperRewardGranted += OnHelperRewardGranted;

				AdsorbEvents.adsorbOnNeutralRewardedAdReady += OnNeutralRewardedAdReady;
				AdsorbEvents.adsorbOnNeutralRewardedAdUnavailable += OnNeutralRewardedAdUnavailable;
				AdsorbEvents.adsorbOnNeutralRewardedAdDismissed += OnNeutralRewardedAdDismissed;
				AdsorbEvents.adsorbOnNeutralRewardedAdFailed += OnNeutralRewardedAdFailed;
				AdsorbEvents.adsorbOnNeutralRewardGranted += OnNeutralRewardGranted;

				AdsorbAds.EnterGameScreen ("InGame", true);
		}

		/// <summary>
		/// Returns true for every reward type, so the rewarded branch of ShowAd depends only on
		/// rType matching one of its three cases.
		/// </summary>
		bool IsAvailable (AdvertisementRewardType type)
		{
				return true;
		}

		public void OnInterstitialAdsAvailable ()
		{
				interstitialAdAvailable = true;
				Debug.Log ("[Adsorb] OnInterstitialAdsAvailable");
		}

		public void OnInterstitialAdDismissed ()
		{
				interstitialAdAvailable = false;
				Debug.Log ("[Adsorb] OnInterstitialAdDismissed");

				// Interstitials never set adIsShowing. ShowAd pauses before showing the
				// interstitial, and this handler resumes play.
				Manager<AdvertisementManager>.Instance.ResumeGame ();

				// Runs the stored callback at most once. Setting it to null afterwards stops a
				// later event from invoking it again.
				if (adCancelled != null) {
						adCancelled ();
						adCancelled = null;
				}
		}

		public void OnInterstitialAdFailed ()
		{
				interstitialAdAvailable = false;
				Debug.Log ("[Adsorb] OnInterstitialAdFailed");

				Manager<AdvertisementManager>.Instance.ResumeGame ();

				if (adCancelled != null) {
						adCancelled ();
						adCancelled = null;
				}
		}

		public void OnSuccessRewardedAdReady (string filterName)
		{
				successRewardedAdAvailable = true;

				Debug.Log (string.Format ("IsShowing: {0}, adIsShowing {1}", IsShowing, adIsShowing));

				// A show happens only if ShowAd requested one (IsShowing) and no rewarded ad is
				// already on screen. A Ready event that arrives without a pending request only
				// records availability.
				if (IsShowing && !adIsShowing) {

						// The game is paused here, before the SDK show call, and is resumed in the
						// Dismissed or Failed handler, so the pause brackets the ad.
						Manager<AdvertisementManager>.Instance.PauseGame ();
						adIsShowing = true;

						Debug.Log (string.Format ("[AdsorbMessage|filter={0}] OnSuccessRewardedAdReady", filterName));

						AdsorbAds.ShowSuccessAd (null, filterName);
				}
		}

		public void OnSuccessRewardedAdUnavailable (string filterName)
		{
				successRewardedAdAvailable = false;
			
				Debug.Log (string.Format ("[AdsorbMessage|filter={0}] OnSuccessRewardedAdUnavailable", filterName));

				// Unlike Dismissed and Failed, this handler does not resume the game, because only
				// a Ready handler pauses it. It only resets the advertisement state before running
				// the callback.
				Manager<AdvertisementManager>.Instance.ResetAdvertisement (false);

				if (adCancelled != null) {
						adCancelled ();
						adCancelled = null;
				}
		}

		public void OnSuccessRewardedAdDismissed (string filterName)
		{
				successRewardedAdAvailable = false;

				Debug.Log (string.Format ("[AdsorbMessage|filter={0}] OnSuccessRewardedAdDismissed", filterName));

				adIsShowing = false;

				// The steps run in order: resume, then reset, then TryGiveRewardedVideoReward.
				// That last call picks up a grant that OnSuccessRewardGranted recorded but did not
				// pay because the manager was paused at the time.
				Manager<AdvertisementManager>.Instance.ResumeGame ();
				Manager<AdvertisementManager>.Instance.ResetAdvertisement (false);
				Manager<AdvertisementManager>.Instance.TryGiveRewardedVideoReward ();

				if (adCancelled != null) {
						adCancelled ();
						adCancelled = null;
				}
		}

		public void OnSuccessRewardedAdFailed (string filterName)
		{
				successRewardedAdAvailable = false;

				Debug.Log (string.Format ("[AdsorbMessage|filter={0}] OnSuccessRewardedAdFailed", filterName));

				// A failure clears adIsShowing and resumes the game. Unlike a dismissal, it
				// neither resets the advertisement nor tries to give a reward.
				adIsShowing = false;

				Manager<AdvertisementManager>.Instance.ResumeGame ();

				if (adCancelled != null) {
						adCancelled ();
						adCancelled = null;
				}
		}

		public void OnSuccessRewardGranted (string filterName)
		{
				successRewardedAdAvailable = false;

				Debug.Log (string.Format ("[AdsorbMessage|filter={0}] OnSuccessRewardGranted", filterName));

				// Records the completed view before deciding when to pay. If the manager is
				// paused, payment waits for the Dismissed handler's TryGiveRewardedVideoReward
				// call; otherwise payment is attempted now.
				Manager<AdvertisementManager>.Instance.CompletedVideoReward = true;

				if (!Manager<AdvertisementManager>.Instance.Paused) {
						Manager<AdvertisementManager>.Instance.TryGiveRewardedVideoReward ();
				}
		}

		public void OnHelperRewardedAdReady (string filterName)
		{
				helperRewardedAdAvailable = true;
			
				Debug.Log (string.Format ("IsShowing: {0}, adIsShowing {1}", IsShowing, adIsShowing));

				// Follows the same show guard as the success Ready handler, but shows the ad
				// through ShowHelperAd.
				if (IsShowing && !adIsShowing) {
						Manager<AdvertisementManager>.Instance.PauseGame ();
						adIsShowing = true;

						Debug.Log (string.Format ("[AdsorbMessage|filter={0}] OnHelperRewardedAdReady", filterName));

						AdsorbAds.ShowHelperAd (null, filterName);

				}
		}

		public void OnHelperRewardedAdUnavailable (string filterName)
		{
				helperRewardedAdAvailable = false;
			
				Debug.Log (string.Format ("[AdsorbMessage|filter={0}] OnHelperRewardedAdUnavailable", filterName));

				Manager<AdvertisementManager>.Instance.ResetAdvertisement (false);

				if (adCancelled != null) {
						adCancelled ();
						adCancelled = null;
				}
		}

		public void OnHelperRewardedAdDismissed (string filterName)
		{
				helperRewardedAdAvailable = false;

				Debug.Log (string.Format ("[AdsorbMessage|filter={0}] OnHelperRewardedAdDismissed", filterName));

				adIsShowing = false;

				// Follows the same order as the success dismissal, so a helper grant deferred
				// while paused is paid after the resume.
				Manager<AdvertisementManager>.Instance.ResumeGame ();
				Manager<AdvertisementManager>.Instance.ResetAdvertisement (false);
				Manager<AdvertisementManager>.Instance.TryGiveRewardedVideoReward ();

				if (adCancelled != null) {
						adCancelled ();
						adCancelled = null;
				}
		}

		public void OnHelperRewardedAdFailed (string filterName)
		{
				helperRewardedAdAvailable = false;
			
				Debug.Log (string.Format ("[AdsorbMessage|filter={0}] OnHelperRewardedAdFailed", filterName));

				adIsShowing = false;

				Manager<AdvertisementManager>.Instance.ResumeGame ();

				if (adCancelled != null) {
						adCancelled ();
						adCancelled = null;
				}
		}

		public void OnHelperRewardGranted (string filterName)
		{
				helperRewardedAdAvailable = false;

				Debug.Log (string.Format ("[AdsorbMessage|filter={0}] OnHelperRewardGranted", filterName));

				Manager<AdvertisementManager>.Instance.CompletedVideoReward = true;

				if (!Manager<AdvertisementManager>.Instance.Paused)
						Manager<AdvertisementManager>.Instance.TryGiveRewardedVideoReward ();
		}

		public void OnNeutralRewardedAdReady (string filterName)
		{
				neutralRewardedAdAvailable = true;

				// Uses the same guard as the other Ready handlers, with adIsShowing shared across
				// all three rewarded kinds.
				if (IsShowing && !adIsShowing) {
						Manager<AdvertisementManager>.Instance.PauseGame ();
						adIsShowing = true;

						Debug.Log (string.Format ("[AdsorbMessage|filter={0}] OnNeutralRewardedAdReady", filterName));

						AdsorbAds.ShowNeutralAd (null, filterName);
				}
		}

		public void OnNeutralRewardedAdUnavailable (string filterName)
		{
				neutralRewardedAdAvailable = false;

				Debug.Log (string.Format ("[AdsorbMessage|filter={0}] OnNeutralRewardedAdUnavailable", filterName));

				Manager<AdvertisementManager>.Instance.ResetAdvertisement (false);

				if (adCancelled != null) {
						adCancelled ();
						adCancelled = null;
				}
		}

		public void OnNeutralRewardedAdDismissed (string filterName)
		{
				neutralRewardedAdAvailable = false;

				Debug.Log (string.Format ("[AdsorbMessage|filter={0}] OnNeutralRewardedAdDismissed", filterName));

				adIsShowing = false;

				Manager<AdvertisementManager>.Instance.ResumeGame ();
				Manager<AdvertisementManager>.Instance.ResetAdvertisement (false);
				Manager<AdvertisementManager>.Instance.TryGiveRewardedVideoReward ();

				if (adCancelled != null) {
						adCancelled ();
						adCancelled = null;
				}
		}

		public void OnNeutralRewardedAdFailed (string filterName)
		{
				neutralRewardedAdAvailable = false;

				Debug.Log (string.Format ("[AdsorbMessage|filter={0}] OnNeutralRewardedAdFailed", filterName));

				adIsShowing = false;

				Manager<AdvertisementManager>.Instance.ResumeGame ();

				if (adCancelled != null) {
						adCancelled ();
						adCancelled = null;
				}
		}

		public void OnNeutralRewardGranted (string filterName)
		{
				Debug.Log (string.Format ("[AdsorbMessage|filter={0}] OnNeutralRewardGranted", filterName));

				Manager<AdvertisementManager>.Instance.CompletedVideoReward = true;

				// Pays immediately only when not paused; otherwise the neutral Dismissed handler's
				// later TryGiveRewardedVideoReward call handles payment.
				if (!Manager<AdvertisementManager>.Instance.Paused)
						Manager<AdvertisementManager>.Instance.TryGiveRewardedVideoReward ();
		}

		/// <summary>
		/// Reports an ad as cached for every type and reward type, so ShowAd's guard passes even
		/// when forced is false.
		/// </summary>
		public override bool HasCached (AdvertisementType type, AdvertisementRewardType rType = AdvertisementRewardType.None)
		{
				return true;
		}

		/// <summary>
		/// Has no body. Loading happens when ShowAd calls the SDK's Load methods for a rewarded ad.
		/// </summary>
		public override void CacheAds (AdvertisementType type, AdvertisementRewardType rType = AdvertisementRewardType.None)
		{
		}

		public override void ShowAd (AdvertisementType type, bool forced, AdvertisementRewardType rType = AdvertisementRewardType.None, System.Action cancelled = null, params object[] objects)
		{
				if (forced || HasCached (type, AdvertisementRewardType.Neutral)) {
						// IsShowing is set before the branch, so on a device it is already true
						// when the SDK's Ready event arrives and the Ready handler goes on to show
						// the ad.
						IsShowing = true;

						// In the editor no SDK call is made and the game is not paused; a
						// coroutine only simulates a show.
						if (!Application.isEditor) {
								switch (type) {
								case AdvertisementType.AdsAndVideoInterstitial:
										if (interstitialAdAvailable) {
												Manager<AdvertisementManager>.Instance.PauseGame ();
												AdsorbAds.ShowInterstitialAd ();
										}
										break;
								case AdvertisementType.RewardedVideo:
										if (IsAvailable (rType)) {
												switch (rType) {
												case AdvertisementRewardType.Neutral:
														// The callback is stored before the load request, so
														// an Unavailable or Failed event that arrives
														// instead of Ready can still run it.
														adCancelled = cancelled;

														Debug.Log ("[AdsorbMessage] LoadNeutralAd");
														// objects must hold at least two non-null entries,
														// or four for the helper case. For example, passing
														// two objects for Helper throws
														// IndexOutOfRangeException on objects[2] after
														// adCancelled has already been set.
														AdsorbAds.LoadNeutralAd (objects [0].ToString (), objects [1].ToString (), false);

														break;
												case AdvertisementRewardType.Success:
														adCancelled = cancelled;

														Debug.Log ("[AdsorbMessage] LoadSuccessAd");
														AdsorbAds.LoadSuccessAd (objects [0].ToString (), objects [1].ToString (), false);

														break;
												case AdvertisementRewardType.Helper:
														adCancelled = cancelled;

														Debug.Log ("[AdsorbMessage] LoadHelperAd");
														AdsorbAds.LoadHelperAd (objects [0].ToString (), objects [1].ToString (), objects [2].ToString (), objects [3].ToString (), false);

														break;
												}
										}
										break;
								}
						} else {
								StartCoroutine (EditorShowCoroutine ());
						}
				}
		}

		private IEnumerator EditorShowCoroutine ()
		{
				Debug.Log (string.Format ("[{0}>ShowAd] Editor Advertisement show (wait 5 seconds to end).", name));

				// After 5 seconds IsShowing returns to false, which ends the simulated show. No
				// reward is given and no callback is run.
				yield return new WaitForSeconds (5f);

				IsShowing = false;
		}
}
