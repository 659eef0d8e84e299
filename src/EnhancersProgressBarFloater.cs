using UnityEngine;

/// <summary>
/// The progress bar of a timed event (growing, upgrading); the bar shows only while the timer option
/// is on. On the world map it turns into a banner (child "Banner") and shows there as well. Its buttons
/// finish the timer at once: "SpeedUps" with speed-ups, "Gems" with gems ("Pearls" with pearls in
/// a build with pearls), each showing the price left in its "Amount" label.
/// </summary>
public class EnhancersProgressBarFloater : ProgressBarFloater
{
	private bool bannerEnabled = false;

	public override void Initialize(string _id, FloaterObjects.FloaterTypes _type, Entity _entity, Vector3 _worldPosition)
	{
		base.Initialize(_id, _type, _entity, _worldPosition);

		cachedTransforms.Add("Banner", CachedTransform.FindChild("Banner"));
		cachedTransforms["Banner"].gameObject.SetActive(false);

		cachedTransforms.Add("SpeedUps", CachedTransform.FindChild("SpeedUps"));
		cachedTransforms.Add("Gems", CachedTransform.FindChild("Gems"));
		cachedTransforms.Add("Pearls", CachedTransform.FindChild("Pearls"));
		cachedTransforms["SpeedUps"].gameObject.SetActive(BuildProfile.Instance.SpeedupsActive);
		cachedTransforms["Gems"].gameObject.SetActive(!BuildProfile.Instance.PearlsActive);
		cachedTransforms["Pearls"].gameObject.SetActive(BuildProfile.Instance.PearlsActive);
	}

	public void UpdateBanner(bool isEnabled)
	{
		bannerEnabled = isEnabled;
		cachedTransforms["Banner"].gameObject.SetActive(isEnabled);
	}

	/// <summary>
	/// The bar moves on and the prices fall with the time left.
	/// </summary>
	public override void UpdateProgress()
	{
		base.UpdateProgress();

		if (TimeEvent != null)
		{
			cachedTransforms["SpeedUps"].FindChild("Amount").GetComponent<UILabel>().text = TimeEvent.SpeedUpsRequired(true).ToString();
			cachedTransforms["Gems"].FindChild("Amount").GetComponent<UILabel>().text = TimeEvent.GemsRequired(true).ToString();
			cachedTransforms["Pearls"].FindChild("Amount").GetComponent<UILabel>().text = TimeEvent.PearlsRequired(true).ToString();
		}
	}

	public void EnhanceWithSpeedUps()
	{
		TimeEvent.EnhanceWithSpeedUps();
	}

	public void EnhanceWithGems()
	{
		TimeEvent.EnhanceWithGems();
	}

	public void EnhanceWithPearls()
	{
		TimeEvent.EnhanceWithPearls();
	}

	/// <summary>
	/// The buttons show while the timer runs; in the game the bar follows the timer option, a
	/// banner always shows on the map.
	/// </summary>
	public override void UpdatePosition(bool positionOnly = false)
	{
		cachedTransforms["Bar"].gameObject.SetActive(IsBannerShown || Manager<DataManager>.Instance.Options.EnhancableTimers);
		base.UpdatePosition(positionOnly);
	}

	protected override bool IsTargetUIEnabled()
	{
		return base.IsTargetUIEnabled() || IsBannerShown;
	}

	private bool IsBannerShown
	{
		get { return bannerEnabled && Manager<MenuManager>.Instance.WorldMapMenu.Enabled; }
	}

	/// <summary>
	/// The timer of the object the bar stands over.
	/// </summary>
	private TimeEvent TimeEvent
	{
		get { return entity != null ? entity.GameEvent as TimeEvent : null; }
	}
}
