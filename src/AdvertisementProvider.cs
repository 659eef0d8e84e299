/*
 * Base component for one advertisement provider; subclasses supply the setup, cache check, caching
 * and showing of ads. Init must run before use. It seeds per-type cache state for every type the
 * AdvertisementManager lists, adds provider data for the supported types passed in, and then
 * starts the provider only if it is active. Entries that already exist are kept, so calling Init
 * again does not reset them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AdvertisementProvider : MonoBehaviour
{
    [SerializeField]
    private string providerName = "ProviderName";

    [SerializeField]
    private bool hasAutomaticAds = false;

    /// <summary>
    /// Holds one entry for each type passed to Init, and each new entry starts with CanCache true.
    /// </summary>
    public System.Collections.Generic.Dictionary<AdvertisementType, ProviderData> Data = new System.Collections.Generic.Dictionary<AdvertisementType, ProviderData>();

    public int PriorityPercentage
    {
        get; set;
    }

    public bool HasAutomaticAds
    {
        get
        {
            return hasAutomaticAds;
        }
    }

    /// <summary>
    /// Maps each type to a time and a flag. Init seeds every entry with the current UTC time and
    /// false.
    /// </summary>
    protected Dictionary<AdvertisementType, KeyValuePair<DateTime, bool>> LastCacheResult = new Dictionary<AdvertisementType, KeyValuePair<DateTime, bool>>();
    public bool IsShowing{ get; set; }

    public class ProviderData
    {
        public bool CanCache
        {
            get; set;
        }

        public DateTime FallbackTime = DateTime.UtcNow;
    }

    public bool Active
    {
        // A PriorityPercentage of zero or below makes the provider inactive, so Init skips
        // InitializeProvider.
        get { return PriorityPercentage > 0; }
    }

    public string ProviderName
    {
        get { return providerName; }
    }

    protected AdvertisementProvider()
    {
    }

    public void Init(AdvertisementType[] types)
    {
        // Iterates the manager's full type list rather than the types argument, so cache state
        // exists even for types this provider does not support.
        foreach (AdvertisementType type in Manager<AdvertisementManager>.Instance.AdvertisementTypes)
        {
            if (!LastCacheResult.ContainsKey(type))
            {
                LastCacheResult.Add(type,
                    new KeyValuePair<DateTime, bool>(
                        DateTime.UtcNow,
                        false
                    )
                );
            }
        }

        foreach (AdvertisementType type in types)
        {
            if (!Data.ContainsKey(type))
            {
                Data.Add(type, new ProviderData
                {
                    CanCache = true,
                });
            }
        }

        if (!Active)
        {
            return;
        }
        InitializeProvider();
    }

    protected abstract void InitializeProvider();

    public abstract bool HasCached(AdvertisementType type, AdvertisementRewardType rType = AdvertisementRewardType.Standard);
    public abstract void CacheAds(AdvertisementType type, AdvertisementRewardType rType = AdvertisementRewardType.Standard);
    public abstract void ShowAd(AdvertisementType type, bool forced, AdvertisementRewardType rType = AdvertisementRewardType.Standard, Action cancelled = null, params object[] objects);
}
