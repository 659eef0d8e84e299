/*
 * Connects the Chartboost SDK to the shared advertisement manager for interstitials and rewarded
 * videos at the default location. InitializeProvider seeds a per-type cache record, turns off SDK
 * auto-caching and subscribes handlers to the SDK's events. HasCached answers from the record
 * until it expires, CacheAds requests loads, and ShowAd displays. The handlers translate SDK
 * events into manager calls: clicks, pause and resume, the reward flag and its payout, fallback to
 * other providers, and reset. In the editor, ads count as cached, and showing only waits in a
 * coroutine before clearing IsShowing.
 */
using UnityEngine;

public class ChartboostProvider : AdvertisementProvider
{
    #region Initialization

    protected override void InitializeProvider()
    {
		foreach(AdvertisementType aType in Manager<AdvertisementManager>.Instance.AdvertisementTypes)
		{
			// Every seed has an expiry of now with a false result, so the first HasCached call for
			// each type queries the SDK.
			LastCacheResult.TryAdd(aType, new System.Collections.Generic.KeyValuePair<System.DateTime, bool>(System.DateTime.UtcNow, false));
		}

        // With auto-caching off, loads happen only when CacheAds asks for them.
        ChartboostSDK.CBExternal.setAutoCacheAds(false);
		ChartboostSDK.CBExternal.setShouldRequestInterstitialsInFirstSession(true);

  		ChartboostSDK.Chartboost.didClickInterstitial     += OnInterstitialClickEvent;
        ChartboostSDK.Chartboost.didCloseInterstitial     += OnInterstitialCloseEvent;
        ChartboostSDK.Chartboost.didDismissInterstitial   += OnInterstitialDismissEvent;
        ChartboostSDK.Chartboost.didFailToLoadInterstitial+= OnInterstitialFailToLoadEvent;

		ChartboostSDK.Chartboost.didDisplayRewardedVideo   += OnRewardedVideoDisplayEvent;
        ChartboostSDK.Chartboost.didCloseRewardedVideo 	   += OnRewardedVideoCloseEvent;
        ChartboostSDK.Chartboost.didDismissRewardedVideo   += OnRewardedVideoDismissEvent;
        ChartboostSDK.Chartboost.didFailToLoadRewardedVideo+= OnRewardedVideoFailToLoadEvent;	
       	ChartboostSDK.Chartboost.didCompleteRewardedVideo  += OnRewardedVideoCompleteEvent;
    }

	public override bool HasCached(AdvertisementType type, AdvertisementRewardType rType = AdvertisementRewardType.Standard)
	{
		bool hasCached = false;
		// The stored key is an expiry time, and a live result is reused for CacheRefreshTime
		// seconds. With a value of 5, calls within the next five seconds skip the SDK and return
		// the saved result.
		if(System.DateTime.UtcNow > LastCacheResult[type].Key)
		{	
			if(Application.isEditor)
				hasCached = true;
			else
			{
				switch(type)
				{
					case AdvertisementType.AdsAndVideoInterstitial: hasCached = ChartboostSDK.CBExternal.hasInterstitial(ChartboostSDK.CBLocation.Default); break;
					case AdvertisementType.RewardedVideo: hasCached = ChartboostSDK.CBExternal.hasRewardedVideo(ChartboostSDK.CBLocation.Default); break;
				}
			}
			LastCacheResult[type] = new System.Collections.Generic.KeyValuePair<System.DateTime, bool>(System.DateTime.UtcNow.AddSeconds(AdvertisementManager.CacheRefreshTime), hasCached);

			if(Manager<AdvertisementManager>.Instance.DebugMode)
				Debug.Log(string.Format("[{0}>HasCached] Type: {1} Result: {2}", name, type, hasCached));
		}
		else
			hasCached = LastCacheResult[type].Value;

		return hasCached;
	}

	public override void CacheAds(AdvertisementType type, AdvertisementRewardType rType = AdvertisementRewardType.Standard)
	{
		if(Manager<AdvertisementManager>.Instance.DebugMode)
			Debug.Log(string.Format("[{0}>CacheAds] Type: {1}", name, type));

		if(!Application.isEditor)
		{
			// CanCache is cleared before the readiness check, so it ends up false even when an ad
			// is already loaded and no request is made.
			Data[type].CanCache = false;
			if(HasCached(type))
				return;

			switch(type)
			{
				case AdvertisementType.AdsAndVideoInterstitial:
					ChartboostSDK.CBExternal.cacheInterstitial(ChartboostSDK.CBLocation.Default);
					break;
				case AdvertisementType.RewardedVideo:
					ChartboostSDK.CBExternal.cacheRewardedVideo(ChartboostSDK.CBLocation.Default);
					break;
			}
		}
	}

	public override void ShowAd(AdvertisementType type, bool forced, AdvertisementRewardType rType = AdvertisementRewardType.Standard, System.Action cancelled = null, params object[] objects)
	{
		// forced bypasses the readiness check, so the show call is made even when HasCached
		// reports false.
		if(forced || HasCached(type))
		{
			IsShowing = true;

			if(Application.isEditor == false)
			{
				switch(type)
				{
					case AdvertisementType.AdsAndVideoInterstitial: ChartboostSDK.CBExternal.showInterstitial(ChartboostSDK.CBLocation.Default); break;
					case AdvertisementType.RewardedVideo: ChartboostSDK.CBExternal.showRewardedVideo(ChartboostSDK.CBLocation.Default); break;
				}
			}
			else
				StartCoroutine(EditorShowCoroutine());
		}
	}
	#endregion

	#region Callbacks
    void OnInterstitialClickEvent(ChartboostSDK.CBLocation cbLocation)
    {
		if(Manager<AdvertisementManager>.Instance.DebugMode)
        	Debug.Log(string.Format("[{0}>OnInterstitialClickEvent] Location: {1}", name, cbLocation));

        Manager<AdvertisementManager>.Instance.AdvertisementClicked = true;
    }

    void OnInterstitialDismissEvent(ChartboostSDK.CBLocation cbLocation)
    {
		if(Manager<AdvertisementManager>.Instance.DebugMode)
			Debug.Log(string.Format("[{0}>OnInterstitialDismissEvent] Location: {1}", name, cbLocation));

		// For interstitials, dismiss resumes the game while the separate close event performs the
		// reset, so the two steps are split across callbacks.
		Manager<AdvertisementManager>.Instance.ResumeGame();
	}
    
    void OnInterstitialCloseEvent(ChartboostSDK.CBLocation cbLocation)
    {
		if(Manager<AdvertisementManager>.Instance.DebugMode)
			Debug.Log(string.Format("[{0}>OnInterstitialCloseEvent] Location: {1}", name, cbLocation));
		
		Manager<AdvertisementManager>.Instance.ResetAdvertisement(true);
	}

    void OnInterstitialFailToLoadEvent(ChartboostSDK.CBLocation cbLocation, ChartboostSDK.CBImpressionError cbImpressionError)
    {
		if(Manager<AdvertisementManager>.Instance.DebugMode)
        	Debug.Log(string.Format("[{0}>OnInterstitialFailToLoadEvent] Location: {1} Error: {2}", name, cbLocation, cbImpressionError));

		// The reset passes true only when the manager's fallback still returned this provider; if
		// another provider was chosen, it resets with false.
		AdvertisementProvider provider = Manager<AdvertisementManager>.Instance.TryFallback(AdvertisementType.AdsAndVideoInterstitial, this);
		Manager<AdvertisementManager>.Instance.ResetAdvertisement(provider == this);	
	}
    
	void OnRewardedVideoCompleteEvent(ChartboostSDK.CBLocation cbLocation, int reward)
	{
		if(Manager<AdvertisementManager>.Instance.DebugMode)
			Debug.Log(string.Format("[{0}>OnRewardedVideoCompleteEvent] Location: {1} Reward: {2}", name, cbLocation, reward));

		// Completion only sets the flag; the payout is attempted in OnRewardedVideoCloseEvent.
		Manager<AdvertisementManager>.Instance.CompletedVideoReward = true;
	}

    void OnRewardedVideoFailToLoadEvent(ChartboostSDK.CBLocation cbLocation, ChartboostSDK.CBImpressionError impressionError)
    {
		if(Manager<AdvertisementManager>.Instance.DebugMode)
        	Debug.Log(string.Format("[{0}>OnRewardedVideoFailToLoadEvent] Location: {1} Error: {2}", name, cbLocation, impressionError));

		// Unlike the interstitial failure, this resets with false before asking for a fallback and
		// ignores which provider the fallback returns.
		Manager<AdvertisementManager>.Instance.ResetAdvertisement(false);	
		Manager<AdvertisementManager>.Instance.TryFallback(AdvertisementType.RewardedVideo, this);
	}

    void OnRewardedVideoDismissEvent(ChartboostSDK.CBLocation cbLocation)
    {
		if(Manager<AdvertisementManager>.Instance.DebugMode)
			Debug.Log(string.Format("[{0}>OnRewardedVideoDismissEvent] Location: {1}", name, cbLocation));

		// Dismiss both resumes the game and resets, always with false for rewarded videos.
		Manager<AdvertisementManager>.Instance.ResumeGame();	
		Manager<AdvertisementManager>.Instance.ResetAdvertisement(false);	
	}

    void OnRewardedVideoCloseEvent(ChartboostSDK.CBLocation cbLocation)
    {
		if(Manager<AdvertisementManager>.Instance.DebugMode)
			Debug.Log(string.Format("[{0}>OnRewardedVideoCloseEvent] Location: {1}", name, cbLocation));

		// Payout is attempted here, and CompletedVideoReward is set only by
		// OnRewardedVideoCompleteEvent.
		Manager<AdvertisementManager>.Instance.TryGiveRewardedVideoReward();
	}

	void OnRewardedVideoDisplayEvent(ChartboostSDK.CBLocation cbLocation)
	{
		if(Manager<AdvertisementManager>.Instance.DebugMode)
			Debug.Log(string.Format("[{0}>OnRewardedVideoDisplayEvent] Location: {1}", name, cbLocation));

		// Rewarded videos pause on display, and the matching resume is in
		// OnRewardedVideoDismissEvent.
		Manager<AdvertisementManager>.Instance.PauseGame();	
	}
    #endregion

	#region Coroutines
	System.Collections.IEnumerator EditorShowCoroutine()
	{
		Debug.Log(string.Format("[{0}>ShowAd] Editor Advertisement show (wait 5 seconds to end).", name));
		// The editor path always waits five seconds and then only clears IsShowing; no manager
		// reset, pause or reward happens here.
		yield return new WaitForSeconds(5f);

		IsShowing = false;
	}
	#endregion
}
