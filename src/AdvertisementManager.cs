using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Handles advertisements.
/// </summary>
public class AdvertisementManager : Manager<AdvertisementManager>
{
	private const int FallBackTime = 15;
	private const float RewardedVideoLoopTime = 15f;
	public const float CacheRefreshTime = 5f;

	public int		EnableAtSessions		= 1;
	public float	AdsLoopTime				= 150;
	public float	AdsPreloadTime			= 15;
    public bool     DebugMode;
    public bool     SimulateInEditor;

	/// <summary>
	/// All providers.
	/// </summary>
	private List<AdvertisementProvider>	_providers						= new List<AdvertisementProvider>();

	/// <summary>
	/// All advertisement types; cached at first hit.
	/// </summary>
	private AdvertisementType[]			_advertisementTypes;

	/// <summary>
	/// How much time has passed since the last Interstitial advertisement was shown.
	/// </summary>
	private float						currentAdsTime					= 0;

	/// <summary>
	/// How much time has passed since the last time we checked for refreshing the ADS RewardedVideo.
	/// </summary>
	private float						rewardedVideoTime				= 0;

	/// <summary>
	/// The type of the last advertisement that was shown.
	/// </summary>
	private AdvertisementType			lastShownAdvertisementType;

	/// <summary>
	/// The reward given when a rewarded video has been completed.
	/// </summary>
	private Action						rewardAction;

	/// <summary>
	/// Current advertisement providers, which are shown when an ad is shown.
	/// </summary>
	private readonly Dictionary<AdvertisementType, AdvertisementProvider> _currentRotation     = new Dictionary<AdvertisementType, AdvertisementProvider>();

	/// <summary>
	/// Player can cancel ads (they have no use.)
	/// </summary>
	/// <value><c>true</c> if paused; otherwise, <c>false</c>.</value>
	public bool											Paused							{ get; set; }

    public bool                                         AdvertisementClicked            { get; set; }

    public bool                                         CompletedVideoReward            { get; set; }

	/// <summary>
	/// Gets the type of the last advertisement that was shown.
	/// </summary>
	public AdvertisementType LastShownAdvertisementType
	{
		get
		{
			return lastShownAdvertisementType;
		}
	}

	/// <summary>
	/// Gets or sets the list of all providers.
	/// </summary>
	/// <value>The providers.</value>
	public List<AdvertisementProvider> Providers
	{
		get
		{
			return _providers;
		}
		set
		{
			_providers = value;
		}
	}

	/// <summary>
	/// Returns true if there are automatic ads providers.
	/// </summary>
	/// <value><c>true</c> if automatic ads enabled; otherwise, <c>false</c>.</value>
	public bool AutomaticAdsEnabled
	{
		get
		{
			if (_providers.Find(p => p.HasAutomaticAds) != null) return true;
			
			return false;
		}
	}

	/// <summary>
	/// Retrieves all advertisement types, cached from the Enum. Added too because
	/// Enum.Values raises unnecessary garbage.
	/// </summary>
	/// <value>The advertisement types.</value>
	public AdvertisementType[] AdvertisementTypes
	{
		get
		{
			return _advertisementTypes;
		}
		set
		{
			_advertisementTypes = value;
		}
	}

    public bool HasRewardedVideo(bool checkAdTimer = false, bool checkAdRefill = false, bool checkAdLastChance = false, bool checkSession = false, bool checkTutorial = false)
    {
        if (!BuildProfile.Instance.AdvertisementsEnabled) return false;

        if (Manager<DataManager>.Instance.Options.Ads == false) return false;

        // Sessions are compared with <=, so with EnableAtSessions at 1 rewarded videos become
        // available from the second session on.
        if (checkSession && HandleData.NumberOfSessions <= EnableAtSessions) return false;
        if (checkTutorial && Manager<TutorialManager>.Instance.TutorialChainActive) return false;

        // The editor always reports a rewarded video so the flow can be exercised without a
        // provider cache.
        if (Application.isEditor) return true;

        return HasCached(AdvertisementType.RewardedVideo);
    }

	/// <summary>
	/// true if ONE OR MORE ads are shown on screen.
	/// </summary>
	/// <value><c>true</c> if is showing advertisement; otherwise, <c>false</c>.</value>
	public bool IsShowingAdvertisement
	{
		get
		{
			foreach (AdvertisementProvider provider in _providers)
			{
				if (provider.IsShowing)
				{
					return true;
				}
			}

			return false;
		}
	}

	/// <summary>
	/// Is the manager currently able to show an Ads?
	/// </summary>
	/// <value><c>true</c> if ads enabled; otherwise, <c>false</c>.</value>
	public bool AdsEnabled
	{
		get
		{
			return BuildProfile.Instance.AdvertisementsEnabled
                    && Manager<SubscriptionManager>.Instance.IsSubscribed == false
                    && HandleData.NumberOfSessions > EnableAtSessions
                    && Manager<InAppPurchaseManager>.Instance.InAppPurchaseCount <= 0
                    && !Manager<TutorialManager>.Instance.TutorialChainActive;
		}
	}

	/// <summary>
	/// All providers with their rotation. Might not be all of their types; check dictionary for all.
	/// </summary>
	/// <value>The current rotation.</value>
	public Dictionary<AdvertisementType, AdvertisementProvider> CurrentRotation
	{
		get
		{
			return _currentRotation;
		}
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
        // Overrides whatever value was set in the inspector on every start.
        DebugMode = true;

		_providers = GetComponentsInChildren<AdvertisementProvider>().ToList();
		// Cached once here so later loops over the types allocate no garbage.
		_advertisementTypes = (AdvertisementType[])Enum.GetValues(typeof(AdvertisementType));
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
        if (!BuildProfile.Instance.AdvertisementsEnabled) return;

        currentAdsTime += Time.deltaTime;

        // Cache the rewarded video ad if we're looping and its enabled.
        if (Manager<GameManager>.Instance.CurrentGameState == GameManager.GameState.INGAME)
        {
            rewardedVideoTime += Time.deltaTime;
            // Tops up the rewarded video cache every 15 seconds of in-game time. The timer pauses
            // outside the INGAME state.
            if (rewardedVideoTime >= RewardedVideoLoopTime)
            {
                CacheAds(AdvertisementType.RewardedVideo);
                rewardedVideoTime = 0;
            }
        }
	}

	/// <summary>
	/// This function will randomly pick a random provider within based rotation>
	/// </summary>
	/// <param name="type">Type.</param>
	public void RandomizeRotation(AdvertisementType type)
	{
        // With no providers the rotation for this type stays as it was, and may be missing
        // entirely.
        if (_providers.Count > 0)
        {
            // Draws 0..99; each active provider owns a band of width PriorityPercentage, so with
            // 50/50 a draw of 30 lands in the first band. Inactive providers take no band at all.
            int max = UnityEngine.Random.Range(0, 100);

            // Pick.
            int min = 0;
            foreach (AdvertisementProvider provider in _providers)
            {
                if (!provider.Active) continue;

                // Both band ends are inclusive, so a draw exactly on a boundary matches two
                // providers and the later one wins. A draw past the summed priorities matches
                // nothing and leaves the old rotation entry in place.
                if (max >= min && max <= provider.PriorityPercentage + min)
                {
                    if (_currentRotation.ContainsKey(type))
                    {
                        _currentRotation[type] = provider;
                    }
                    else
                    {
                        _currentRotation.Add(type, provider);
                    }
                }
				// Grows only for active providers, so the bands of the remaining providers shift
				// down when one is inactive.
				min += provider.PriorityPercentage;
            }
        }
	}

	/// <summary>
	/// Caches the ads.
	/// </summary>
	/// <param name="type">Type.</param>
	public void CacheAds(AdvertisementType type)
	{
        foreach (AdvertisementProvider provider in _providers)
        {
            if (!provider.Active) continue;
            if (provider.Data.ContainsKey(type) == false) continue;
            if (!provider.Data[type].CanCache) continue;
			

			// Providers with zero priority are never drawn by RandomizeRotation, so no cache is
			// requested for them.
			if (provider.PriorityPercentage <= 0) continue;

            bool hasCache = provider.HasCached(type, AdvertisementRewardType.Neutral);
            if (hasCache) continue;

            provider.CacheAds(type, AdvertisementRewardType.Neutral);
        }
	}

	/// <summary>
	/// Determines whether this instance has cached the specified type.
	/// </summary>
	/// <returns><c>true</c> if this instance has cached the specified type; otherwise, <c>false</c>.</returns>
	/// <param name="type">Type.</param>
	public bool HasCached(AdvertisementType type)
	{
		// Types that never entered the rotation report no cache, so HasRewardedVideo is false for
		// them outside the editor.
		if (_currentRotation.ContainsKey(type) == false) return false;

		AdvertisementProvider provider = _currentRotation[type];

        // In case the provider does not have a cached ads; move to another one.
        AdvertisementProvider secondProvider = null;
        // Keeps the last cached active provider in list order, not the first one found.
        foreach (AdvertisementProvider p in _providers)
        {
            if (p.Active && p.HasCached(type, AdvertisementRewardType.Neutral))
			{
                secondProvider = p;
            }
        }

        // The return value reflects only the provider that was in rotation on entry. A swap to
        // secondProvider takes effect from the next call.
        bool hasCached = provider.Active && provider.HasCached(type, AdvertisementRewardType.Neutral);
        if (!hasCached && secondProvider != null)
        {
            _currentRotation[type] = secondProvider;
        }

        return hasCached;
	}

	/// <summary>
	/// Shows a forced advertisement and makes sure nothing weird happens.
	/// </summary>
	/// <param name="type">Type.</param>
    public void ShowAd(AdvertisementType type, bool forced, Action reward = null, AdvertisementRewardType rType = AdvertisementRewardType.Neutral, Action cancelled = null, params object[] objects)
	{
        // Stored before any check, so a request that never shows still replaces the pending
        // reward.
        rewardAction = reward;

        if (DebugMode)
        {

            Debug.Log(string.Format("[ShowAd] Type: {0} Forced: {1}", type, forced));
            Debug.Log(string.Format("[ShowAd] AdsEnabled: {0} [{1}/{2}]", AdsEnabled, currentAdsTime, AdsLoopTime));
            Debug.Log(string.Format("[ShowAd] BuildProfile.Instance.InterstitialAdsEnabled: {0}", BuildProfile.Instance.AdvertisementsEnabled));
            Debug.Log(string.Format("[ShowAd] SubscriptionManager.Instance.IsSubscribed: {0}", Manager<SubscriptionManager>.Instance.IsSubscribed));
            Debug.Log(string.Format("[ShowAd] HandleData.NumberOfSessions > EnableAtSessions: {0}", HandleData.NumberOfSessions));
            Debug.Log(string.Format("[ShowAd] InAppPurchaseManager.Instance.InAppPurchaseCount: {0}", Manager<InAppPurchaseManager>.Instance.InAppPurchaseCount));
            Debug.Log(string.Format("[ShowAd] TutorialManager.Instance.TutorialChainActive: {0}", Manager<TutorialManager>.Instance.TutorialChainActive));
        }

		// A forced ad skips AdsEnabled and the interstitial timer. currentAdsTime grows in Update
		// and is reset to zero after an interstitial.
		if (forced || (AdsEnabled && currentAdsTime >= AdsLoopTime))
		{
            if (_currentRotation.ContainsKey(type) == false) return;

			// Store the type in case we want to reset the timer later on.
			lastShownAdvertisementType = type;
			
			// Show in the current specified provider.
			AdvertisementProvider provider = _currentRotation[type];

			// In case the provider does not have a cached ads; move to another one.
			if (provider.Active && HasCached(type))
			{
                provider.ShowAd(type, forced, rType, cancelled, objects);
			}
			
			else
			{
				// Falls back to the first other active provider with a cached ad. If none has one,
				// nothing is shown, and the reward action stored above still waits for
				// CompletedVideoReward.
				foreach (AdvertisementProvider p in _providers)
				{
					if (provider == p) continue;
				    if (p.Active == false) continue;

					if (p.HasCached(type, AdvertisementRewardType.Neutral))
					{
						_currentRotation[type] = p;

                        p.ShowAd(type, forced, rType, cancelled, objects);
						break;
					}
				}
			}

			// Picks a fresh provider for the next show, whether or not this one showed.
			RandomizeRotation(type);
		}
	}

	/// <summary>
	/// Falls back to another Fallback if the current one did not get a cached version.
	/// If it is on cooldown, it will not use it.
	/// </summary>
	/// <returns>The fallback.</returns>
	/// <param name="exceptProvider">Except provider.</param>
	public AdvertisementProvider TryFallback(AdvertisementType type, AdvertisementProvider exceptProvider)
	{
        foreach (AdvertisementProvider provider in _providers)
        {
            if (provider == exceptProvider) continue;
            if (provider.Active == false) continue;

            AdvertisementProvider.ProviderData data = provider.Data.ContainsKey(type) ? provider.Data[type] : null;
            if (data == null) continue;

            // Each matching provider overwrites the rotation entry, so the last eligible one in
            // list order wins. Every eligible provider has its cooldown pushed out by FallBackTime
            // seconds, even if a later provider replaces it.
            if (DateTime.UtcNow > data.FallbackTime)
            {
                _currentRotation[type] = provider;
                if (DebugMode) Debug.Log("[TryFallback] Fallbacking to provider: " + provider.ProviderName + " for type: " + type);
                data.FallbackTime = DateTime.UtcNow.AddSeconds(FallBackTime);
            }
        }
        // Throws if no provider ever set this type and none was eligible here.
        return _currentRotation[type];
	}

	/// <summary>
	/// Setups the advertisement priority if this is the first time we start up.
	/// </summary>
	/// <param name="json">Json.</param>
	public void SetupAdvertisementPriority(string json = null)
	{
		if (string.IsNullOrEmpty(json))
		{
			// An empty stored value counts as first startup, so defaults are applied and nothing
			// is saved.
			if (PlayerPrefs.GetString("AdsPrior", string.Empty) == string.Empty)
			{
				// First time startup, giving default priorities.
				foreach (AdvertisementProvider provider in _providers)
				{
					// Integer division, so three providers get 33 each and the bands cover only
					// 0..99; draws of 99 pick none.
					provider.PriorityPercentage = 100 / _providers.Count;
					provider.Init(_advertisementTypes);

					if (DebugMode) Debug.Log(string.Format("SetupAdvertisementPriority - Setting up default priority value {1} for provider {0}.", provider.ProviderName, 100 / _providers.Count));
				}

				foreach (AdvertisementType advertisementType in _advertisementTypes)
				{
					RandomizeRotation(advertisementType);
				}
				return;
			}

			json = PlayerPrefs.GetString("AdsPrior");
		}
		
		else
		{
			// Store the value we got in the correct location for restoration.
			PlayerPrefs.SetString("AdsPrior", json);
		}

		// It does not like Dictionaries that well.
		ArrayList ads = Prime31.Json.jsonDecode(json) as ArrayList;

		// Throws if the text does not decode to a JSON array. Providers not named in it keep their
		// priority and are not initialised.
		foreach (Hashtable data in ads)
		{
			foreach (AdvertisementProvider provider in _providers)
			{
                int priorityPercentage = 0;
				// Matched by name string; a duplicate entry for the same provider overrides the
				// earlier one and calls Init again.
				if (data.Get("type") == provider.ProviderName.ToString()
				    && int.TryParse(data.Get("priority"), out priorityPercentage))
				{
					provider.PriorityPercentage = priorityPercentage;

					provider.Init(_advertisementTypes);

					if (DebugMode) Debug.Log(string.Format("SetupAdvertisementPriority - Setting up priority value {1} for provider {0}.", provider.ProviderName, priorityPercentage));
				}
			}
		}

		// Randomize.
		foreach (AdvertisementType advertisementType in _advertisementTypes)
		{
			RandomizeRotation(advertisementType);
		}
	}

	/// <summary>
	/// Allow player to press the back button and hide ads.
	/// </summary>
	public void PauseGame()
	{
		// Muting only when music is on keeps Mute and Unmute paired with ResumeGame, provided the
		// option does not change in between.
		if (Manager<DataManager>.Instance.Options.MusicEnabled)
		{
			Manager<AudioManager>.Instance.Mute();
		}
		Paused = true;
	}

	/// <summary>
	/// Resumes back to gameplay from ads.
	/// </summary>
	public void ResumeGame()
	{
        //Reset any walk speed we hard coded to the player
	    Manager<GameManager>.Instance.Player.StopLinearWalk();

		if (Manager<DataManager>.Instance.Options.MusicEnabled)
		{
			Manager<AudioManager>.Instance.Unmute();
		}
		Paused = false;
	}

	private void OnApplicationPause(bool paused)
	{
        // If the player clicked the ad and leaves the app.
	    if (paused == false && this.AdvertisementClicked)
	    {
            ResetAdvertisement(false);
            AdvertisementClicked = false;
	    }
	}

	public void ResetAdvertisement(bool resetTime)
	{
	    foreach (AdvertisementProvider provider in _providers)
	    {
            provider.IsShowing = false;
            // Only the type last shown gets caching re-enabled; other types keep their CanCache
            // state.
            if (provider.Data.ContainsKey(lastShownAdvertisementType))
            {
                provider.Data[lastShownAdvertisementType].CanCache = true;
            }
		}
		
		// Only interstitials restart the loop timer, so rewarded videos never delay the next
		// interstitial.
		if (resetTime && lastShownAdvertisementType == AdvertisementType.Interstitial)
		{
			currentAdsTime = 0;

			if (DebugMode) Debug.Log("[ResetAdvertisement] Resetting time of Interstitial ads.");
		}
	}

    public void TryGiveRewardedVideoReward()
    {
        // Pays out at most once per completion. The action is cleared so a second call does
        // nothing until a new ShowAd stores one.
        if (this.CompletedVideoReward)
        {
            if (rewardAction != null) rewardAction();
            rewardAction = null;

            CompletedVideoReward = false;
        }
    }
}
