using UnityEngine;

/// <summary>
/// The bar shown while a fish is on the line; the fish system fills it as the catch goes on.
/// </summary>
public class CatchFishBarFloater : ProgressBarFloater
{
	/// <summary>
	/// The bar stands at the bobber, with no entity: it shows while the fish system holds it for a
	/// bite.
	/// </summary>
	public override bool GetHideFloater()
	{
		return Manager<GameManager>.Instance.FishSystem.CatchFishBarFloater != this || Manager<GameManager>.Instance.CameraSystem.IsTransitioning || !IsTargetUIEnabled();
	}
}
