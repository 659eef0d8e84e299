/*
 * Adapts the Heyzap SDK to the AdvertisementProvider base for interstitial videos and rewarded
 * videos. InitializeProvider starts the SDK and registers two display listeners that turn SDK
 * state strings into calls on the AdvertisementManager singleton, such as pausing, resuming,
 * resetting, rewarding and falling back. HasCached throttles availability checks per ad type
 * through the timed entries in LastCacheResult. CacheAds requests fetches, and ShowAd plays an ad
 * when forced or cached, while the editor fakes a five-second show.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using Heyzap;

public class HeyzapProvider : AdvertisementProvider {
  // ---

  public string PublisherId;

  // ---

  public HeyzapProvider() {

  }

  protected override void InitializeProvider() {
    // PublisherId is read here, so it has to be assigned before the provider initializes.
    HeyzapAds.start(PublisherId, 0);

    // Listener
    HZIncentivizedAd.AdDisplayListener _incentivizedAdListener = new HZIncentivizedAd.AdDisplayListener(IncentivizedAdListener);
    HZIncentivizedAd.setDisplayListener(_incentivizedAdListener);

    HZVideoAd.AdDisplayListener _videoInterstitialAdListener = new HZVideoAd.AdDisplayListener(VideoInterstitialListeneder);
    HZVideoAd.setDisplayListener(_videoInterstitialAdListener);
  }

  /// <summary>
  /// Each state string is tested on its own, so unrecognised states do nothing. When
  /// "incentivized_result_complete" arrives while the manager is paused, the reward call is skipped
  /// here, and the TryGiveRewardedVideoReward call on "hide" is left to handle it with
  /// CompletedVideoReward set.
  /// </summary>
  private void IncentivizedAdListener(string adState, string tag) {
    Debug.Log(string.Format("IncentivizedAdListener: state={0} (tag={1})", adState, tag));
    if (adState.Equals("show")) {
      Manager<AdvertisementManager>.Instance.PauseGame();
    }
    if (adState.Equals("hide")) {
      Manager<AdvertisementManager>.Instance.ResumeGame();
      Manager<AdvertisementManager>.Instance.ResetAdvertisement(false);
      Manager<AdvertisementManager>.Instance.TryGiveRewardedVideoReward();
    }

    if (adState.Equals("click")) {
      Manager<AdvertisementManager>.Instance.AdvertisementClicked = true;
    }

    if (adState.Equals("failed")) {
      Manager<AdvertisementManager>.Instance.ResumeGame();
    }

    // A failed fetch resets with false and then asks the manager for another rewarded-video
    // provider.
    if (adState.Equals("fetch_failed")) {
      Manager<AdvertisementManager>.Instance.ResetAdvertisement(false);
      Manager<AdvertisementManager>.Instance.TryFallback(AdvertisementType.RewardedVideo, this);
    }

    if (adState.Equals("incentivized_result_complete")) {
      Manager<AdvertisementManager>.Instance.ResetAdvertisement(true);
      Manager<AdvertisementManager>.Instance.CompletedVideoReward = true;
      if (!Manager<AdvertisementManager>.Instance.Paused) {
        Manager<AdvertisementManager>.Instance.TryGiveRewardedVideoReward();
      }
    }

    // Clearing the flag means the CompletedVideoReward value that the "hide" path sees matches
    // this incomplete outcome.
    if (adState.Equals("incentivized_result_incomplete")) {
      Manager<AdvertisementManager>.Instance.ResetAdvertisement(true);
      Manager<AdvertisementManager>.Instance.CompletedVideoReward = false;
    }
  }

  private void VideoInterstitialListeneder(string adState, string tag) {
    Debug.Log(string.Format("VideoInterstitialListeneder: state={0} (tag={1})", adState, tag));
    if (adState.Equals("show")) {
      Manager<AdvertisementManager>.Instance.PauseGame();
    }
    if (adState.Equals("hide")) {
      Manager<AdvertisementManager>.Instance.ResumeGame();
      Manager<AdvertisementManager>.Instance.ResetAdvertisement(true);
    }

    if (adState.Equals("click")) {
      Manager<AdvertisementManager>.Instance.AdvertisementClicked = true;
    }

    if (adState.Equals("failed")) {
      Manager<AdvertisementManager>.Instance.ResumeGame();
    }

    if (adState.Equals("fetch_failed")) {
      // ResetAdvertisement gets true only when the fallback the manager chose is this same
      // provider.
      AdvertisementProvider fallbackResult = Manager<AdvertisementManager>.Instance.TryFallback(AdvertisementType.AdsAndVideoInterstitial, this);
      Manager<AdvertisementManager>.Instance.ResetAdvertisement(fallbackResult == this);
    }
  }

  // ---

  public override bool HasCached(AdvertisementType type, AdvertisementRewardType rType = AdvertisementRewardType.Neutral) {
    bool cacheResult = false;

    // Each entry holds an expiry time and the last result. For example, a check at 10s stores an
    // expiry of 15s, and calls before 15s return the stored value without querying the SDK.
    if ((DateTime.UtcNow) > LastCacheResult[type].Key) {
      // Editor
      if (Application.isEditor) { cacheResult = true; } 
      // Device
      else {
        // Types other than these two stay false.
        switch (type) {
          case AdvertisementType.AdsAndVideoInterstitial: cacheResult = HZVideoAd.isAvailable(); break;
          case AdvertisementType.RewardedVideo: cacheResult = HZIncentivizedAd.isAvailable(); break;
        }
      }

      LastCacheResult[type] = new KeyValuePair<DateTime, bool>(DateTime.UtcNow.AddSeconds(5), cacheResult);

      if (Manager<AdvertisementManager>.Instance.DebugMode) {
        Debug.Log(string.Format("[{0}>HasCached] Type: {1} Result: {2}", name, type, cacheResult));
      }
    }
    else {
      cacheResult = LastCacheResult[type].Value;
    }

    return cacheResult;
  }

  public override void CacheAds(AdvertisementType type, AdvertisementRewardType rType = AdvertisementRewardType.Neutral) {
    switch (type) {
      case AdvertisementType.AdsAndVideoInterstitial: HZVideoAd.fetch(); break;
      case AdvertisementType.RewardedVideo: HZIncentivizedAd.fetch(); break;
    }
  }

  public override void ShowAd(AdvertisementType type, bool forced, AdvertisementRewardType rType = AdvertisementRewardType.Neutral, Action cancelled = null, params object[] objects) {
    // IsShowing is set before the show and is not cleared on device in this method.
    if (forced || HasCached(type)) {
      IsShowing = true;

      if (!Application.isEditor) {
        switch (type) {
          case AdvertisementType.AdsAndVideoInterstitial:
            // After a forced call, the cached result may be false, so the live SDK query decides
            // whether the ad really shows.
            if (HasCached(type) || HZVideoAd.isAvailable()) { 
              HZVideoAd.show();
            }
            break;
          case AdvertisementType.RewardedVideo:
            // Rewarded videos are shown only for the Neutral reward type.
            if (rType.Equals(AdvertisementRewardType.Neutral)) {
              if (HasCached(type) || HZIncentivizedAd.isAvailable()) {
                HZIncentivizedAd.show(); 
              }
            }
            break;
        }
      }
      else {
        StartCoroutine(EditorShowCoroutine());
      }
    }
  }

  /// <summary>
  /// Stands in for a real ad in the editor by clearing IsShowing after five seconds.
  /// </summary>
  private IEnumerator EditorShowCoroutine() {
    Debug.Log(string.Format("[{0}>ShowAd] Editor Advertisement show (wait 5 seconds to end).", name));
    yield return new WaitForSeconds(5f);
    IsShowing = false;
    yield break;
  }
}
