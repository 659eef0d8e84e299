/// <summary>
/// The kinds of advertisement a provider can cache and show; the manager keeps one rotation entry
/// per kind.
/// </summary>
public enum AdvertisementType
{
	Interstitial,
	AdsAndVideoInterstitial,
	RewardedVideo
}
