/// <summary>
/// Why an advertisement is shown, which decides the provider's placement: None for no placement,
/// Neutral for a plain ad, Standard for a rewarded video, Helper when the player is offered help,
/// Success after the player succeeded.
/// </summary>
public enum AdvertisementRewardType
{
	None,
	Neutral,
	Standard,
	Helper,
	Success
}
