/*
 * Connects the AppLovin SDK to the shared advertisement manager for interstitials and rewarded
 * videos. InitializeProvider seeds a per-type cache record and starts the SDK. HasCached answers
 * readiness from that record and refreshes it from the SDK once it expires, CacheAds asks the SDK
 * to load, and ShowAd displays. Results come back as strings to onAppLovinEventReceived, which
 * turns them into manager calls for pausing, resuming, rewards, clicks, fallback and reset. In the
 * editor no SDK call is made: ads count as cached, and showing runs a coroutine instead.
 */
using UnityEngine;

public class AppLovinProvider : AdvertisementProvider
{
	#region Constants
	#endregion

	#region Vars
    #region Properties

    public string Key_API;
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
			// Each seed stores the current time as its expiry with a false result, so the first
			// HasCached call for every type finds it expired and queries the SDK.
			LastCacheResult.TryAdd(aType, new System.Collections.Generic.KeyValuePair<System.DateTime, bool>(System.DateTime.UtcNow, false));
		}
		
        AppLovin.SetSdkKey(Key_API);
        // The listener is named after this GameObject, and the plugin's event strings reach
        // onAppLovinEventReceived through it.
        AppLovin.SetUnityAdListener(gameObject.name);
        AppLovin.InitializeSdk();
    }

	public override bool HasCached(AdvertisementType type, AdvertisementRewardType rType = AdvertisementRewardType.Standard)
	{
		bool hasCached = false;
		// The key is the time until which the stored result stays valid. If CacheRefreshTime were
		// 10, a live query at second 0 would store an expiry at second 10, and every call before
		// then would return the stored value without touching the SDK.
		if(System.DateTime.UtcNow > LastCacheResult[type].Key)
		{	
			if(Application.isEditor)
				hasCached = true;
			else
			{
				switch(type)
				{
					case AdvertisementType.AdsAndVideoInterstitial: hasCached = AppLovin.HasPreloadedInterstitial(); break;
                    case AdvertisementType.RewardedVideo: hasCached = AppLovin.IsIncentInterstitialReady(); break;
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
			// is already loaded and no load is requested.
			Data[type].CanCache = false;
			if(HasCached(type))
				return;

			switch(type)
			{
				case AdvertisementType.AdsAndVideoInterstitial:
                    AppLovin.PreloadInterstitial();
					break;
				case AdvertisementType.RewardedVideo:
                    AppLovin.LoadRewardedInterstitial();
					break;
			}
		}
	}

	public override void ShowAd(AdvertisementType type, bool forced, AdvertisementRewardType rType = AdvertisementRewardType.Standard, System.Action cancelled = null, params object[] objects)
	{
		// forced skips the readiness check, so the SDK is asked to show even when HasCached would
		// report nothing loaded.
		if(forced || HasCached(type))
		{
			IsShowing = true;

			if(Application.isEditor == false)
			{
				switch(type)
				{
                    case AdvertisementType.AdsAndVideoInterstitial: AppLovin.ShowInterstitial(); break;
                    case AdvertisementType.RewardedVideo: AppLovin.ShowRewardedInterstitial(); break;
				}
			}
			else
				StartCoroutine(EditorShowCoroutine());
		}
	}
    #endregion

	#region Getters

	#endregion

	#region Callbacks


    void onAppLovinEventReceived(string evt)
    {
        // Called from native plugin
        if(Manager<AdvertisementManager>.Instance.DebugMode)
            Debug.Log("[onAppLovinEventReceived] Received: " + evt);


        switch(evt)
        {
            case "LOADEDINTER":
                {
                    // A loaded interstitial that is not a video makes the manager try other
                    // providers for the interstitial type; a video interstitial is kept.
                    if(AppLovin.IsPreloadedInterstitialVideo())
                    {
                        if(Manager<AdvertisementManager>.Instance.DebugMode)
                            Debug.Log("[LOADEDINTER] Loaded a InterstitialVideo. Give priority on this");
                    }
                    else
                    {
                        if(Manager<AdvertisementManager>.Instance.DebugMode)
                            Debug.Log("[LOADEDINTER] The interstitial is not a video. We try other providers");
                        Manager<AdvertisementManager>.Instance.TryFallback(AdvertisementType.AdsAndVideoInterstitial, this);
                    }
                }
                break;

            case"LOADEDREWARDED": 
                {
                }
             break;

            case"DISPLAYEDINTER":
                Manager<AdvertisementManager>.Instance.PauseGame();
                break;

            // The reward attempt runs on this hide event, and REWARDAPPROVED is the only case here
            // that sets CompletedVideoReward.
            case"HIDDENINTER":
                Manager<AdvertisementManager>.Instance.TryGiveRewardedVideoReward();
                Manager<AdvertisementManager>.Instance.ResetAdvertisement(true);
                Manager<AdvertisementManager>.Instance.ResumeGame();
                break;

            case"HIDDENBANNER": 
                Manager<AdvertisementManager>.Instance.ResetAdvertisement(true);
                break;


            case"CLICKED":
                Manager<AdvertisementManager>.Instance.AdvertisementClicked = true;
                break;

            case"USERDECLINED":
                break;

            case"VIDEOBEGAN":
                break;

            case"VIDEOSTOPPED":
                break;

            case"REWARDAPPROVED":
                Manager<AdvertisementManager>.Instance.CompletedVideoReward = true;
                break;

            case"REWARDAPPROVEDINFO":
                break;

            case"LOADFAILED": 
            {
			    // The fallback uses the manager's last shown type, not a type taken from the
			    // event. The reset gets true only when the manager kept this provider and that
			    // type is the interstitial, so a failed rewarded video, or a fallback that picked
			    // another provider, resets with false.
			    AdvertisementProvider provider = Manager<AdvertisementManager>.Instance.TryFallback(Manager<AdvertisementManager>.Instance.LastShownAdvertisementType, this);
			    Manager<AdvertisementManager>.Instance.ResetAdvertisement(provider == this && Manager<AdvertisementManager>.Instance.LastShownAdvertisementType == AdvertisementType.AdsAndVideoInterstitial);
            }
            break;
        }
    }

    #endregion

	#region Coroutines
	System.Collections.IEnumerator EditorShowCoroutine()
	{
		// The five-second wait happens only when SimulateInEditor is set; otherwise the reset
		// follows at once.
		if(Manager<AdvertisementManager>.Instance.SimulateInEditor)
		{
			Debug.Log(string.Format("[{0}>ShowAd] Editor Advertisement show (wait 5 seconds to end).", name));
			yield return new WaitForSeconds(5f);
		}

		Manager<AdvertisementManager>.Instance.ResetAdvertisement(true);
	}
	#endregion
}
