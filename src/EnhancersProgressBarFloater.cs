using UnityEngine;

/// <summary>
/// The progress bar of a timed event (growing, upgrading), shown only while the timer option is on.
/// On the world map it turns into a banner (child "Banner") and shows there as well.
/// </summary>
public class EnhancersProgressBarFloater : ProgressBarFloater
{
	private bool bannerEnabled = false;

	public override void Initialize(string _id, FloaterObjects.FloaterTypes _type, Entity _entity, Vector3 _worldPosition)
	{
		base.Initialize(_id, _type, _entity, _worldPosition);

		cachedTransforms.Add("Banner", CachedTransform.FindChild("Banner"));
		cachedTransforms["Banner"].gameObject.SetActive(false);
	}

	public void UpdateBanner(bool isEnabled)
	{
		bannerEnabled = isEnabled;
		cachedTransforms["Banner"].gameObject.SetActive(isEnabled);
	}

	/// <summary>
	/// In the game the bar follows the timer option; a banner always shows on the map.
	/// </summary>
	public override bool GetHideFloater()
	{
		return base.GetHideFloater() || (!IsBannerShown && !Manager<DataManager>.Instance.Options.EnhancableTimers);
	}

	protected override bool IsTargetUIEnabled()
	{
		return base.IsTargetUIEnabled() || IsBannerShown;
	}

	private bool IsBannerShown
	{
		get { return bannerEnabled && Manager<MenuManager>.Instance.WorldMapMenu.Enabled; }
	}
}
