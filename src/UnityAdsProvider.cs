/*
 * Connects Unity Ads to the shared advertisement manager, mapping interstitials and rewarded
 * videos to two zones. InitializeProvider seeds a per-type cache record and starts the SDK when
 * the platform supports it, in test mode inside the editor or when TestMode is set. HasCached asks
 * the SDK whether a zone is ready and keeps the answer for CacheRefreshTime seconds. CacheAds
 * makes no load request, leaving loading to SDK precaching. ShowAd pauses the game and shows the
 * zone, and the result callbacks grant the reward, resume and reset.
 */
using UnityEngine;

public class UnityAdsProvider : AdvertisementProvider
{
	#region Constants
	/// <summary>
	/// Zone names used by both HasCached and ShowAd, so each type's readiness check and display
	/// refer to the same zone.
	/// </summary>
	public const string INTERSTITIALZONE = "defaultVideoAndPictureZone";
	public const string REWARDEDVIDEOZONE = "rewardedVideoZone";
	#endregion

	#region Vars
    #region Properties
    public bool TestMode;
    public string AppId = "APP_ID_HERE";
    #endregion
    #region Hidden Properties
    #endregion
    #endregion

    #region MonoBehaviour
	#endregion

	#region Initialization
    protected override void InitializeProvider()
    {
		foreach(AdvertisementType aType in Manager<AdvertisementManager>.Instance.AdvertisementTypes)
		{
			// Seeded with an expiry of now, so the first readiness check for each type goes to the
			// SDK.
			LastCacheResult.TryAdd(aType, new System.Collections.Generic.KeyValuePair<System.DateTime, bool>(System.DateTime.UtcNow, false));
		}

        if(UnityEngine.Advertisements.Advertisement.isSupported)
        {
            // Precaching lets the SDK load ads by itself, and for that reason CacheAds requests
            // nothing.
            UnityEngine.Advertisements.Advertisement.allowPrecache = true;
            UnityEngine.Advertisements.Advertisement.Initialize(AppId, Application.isEditor || TestMode);

			if(Manager<AdvertisementManager>.Instance.DebugMode)
 				Debug.Log(string.Format("[{0}>InitializeProvider] Initialized Advertisement with Test = {1}", name, Application.isEditor || TestMode));
        }
		else if(Manager<AdvertisementManager>.Instance.DebugMode)
				Debug.Log(string.Format("[{0}>InitializeProvider] Failed to initialized Advertisement", name));
    }

	public override bool HasCached(AdvertisementType type, AdvertisementRewardType rType = AdvertisementRewardType.Standard)
	{
		bool hasCached = false;
		// Unlike the other providers there is no editor shortcut here, so the SDK is queried in
		// the editor as well.
		if(System.DateTime.UtcNow > LastCacheResult[type].Key)
		{	
			switch(type)
			{
				case AdvertisementType.AdsAndVideoInterstitial: hasCached = UnityEngine.Advertisements.Advertisement.isReady(INTERSTITIALZONE); break;
				case AdvertisementType.RewardedVideo: hasCached = UnityEngine.Advertisements.Advertisement.isReady(REWARDEDVIDEOZONE); break;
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

		// Only the CanCache flag changes; no SDK call is made.
		Data[type].CanCache = false;
	}

	public override void ShowAd(AdvertisementType type, bool forced, AdvertisementRewardType rType = AdvertisementRewardType.Standard, System.Action cancelled = null, params object[] objects)
	{
		if(forced || HasCached(type))
		{
			IsShowing = true;

			switch(type)
			{
				case AdvertisementType.AdsAndVideoInterstitial: 
					// The game is paused before Show, and the result callbacks resume it for every
					// outcome.
					Manager<AdvertisementManager>.Instance.PauseGame();	
				    UnityEngine.Advertisements.Advertisement.Show(INTERSTITIALZONE, new UnityEngine.Advertisements.ShowOptions { pause = true, resultCallback = InterstitialCallback});
					break;

				case AdvertisementType.RewardedVideo: 
					Manager<AdvertisementManager>.Instance.PauseGame();	
					UnityEngine.Advertisements.Advertisement.Show(REWARDEDVIDEOZONE, new UnityEngine.Advertisements.ShowOptions { pause = true, resultCallback = RewardedVideoCallback});
					break;
			}
		}
	}
    #endregion

	#region Getters

	#endregion

	#region Callbacks

	void RewardedVideoCallback(UnityEngine.Advertisements.ShowResult showResult)
	{
	    switch(showResult)
		{
	        case UnityEngine.Advertisements.ShowResult.Failed:
	            break;             
	        case UnityEngine.Advertisements.ShowResult.Skipped:
	            break;             
	        // Only a finished view sets CompletedVideoReward and tries the payout; Failed and
	        // Skipped give nothing.
	        case UnityEngine.Advertisements.ShowResult.Finished:
                Manager<AdvertisementManager>.Instance.CompletedVideoReward = true;
                Manager<AdvertisementManager>.Instance.TryGiveRewardedVideoReward();
	            break;
	    }

		// These run for every result, so the game resumes and the state resets even on failure.
		// Rewarded videos reset with false, and interstitials reset with true.
		Manager<AdvertisementManager>.Instance.ResumeGame();	
		Manager<AdvertisementManager>.Instance.ResetAdvertisement(false);
	}

	void InterstitialCallback(UnityEngine.Advertisements.ShowResult showResult)
	{
	    switch(showResult)
		{
	        case UnityEngine.Advertisements.ShowResult.Failed:
	            break;             
	        case UnityEngine.Advertisements.ShowResult.Skipped:
	            break;             
	        case UnityEngine.Advertisements.ShowResult.Finished:
	            break;
	    }

		Manager<AdvertisementManager>.Instance.ResumeGame();	
		Manager<AdvertisementManager>.Instance.ResetAdvertisement(true);
	}
	#endregion

	#region Coroutines
	#endregion
}
