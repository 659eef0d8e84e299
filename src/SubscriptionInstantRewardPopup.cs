/*
 * Each time the popup is enabled it grants the subscription's current instant reward through
 * HandleReward, then displays that same reward.
 */
using UnityEngine;

public class SubscriptionInstantRewardPopup:RewardPopup
{
	public override void Enable()
	{
		base.Enable();
		Manager<SubscriptionManager>.Instance.InstantReward.CurrentReward.HandleReward();
		UpdateRewards(Manager<SubscriptionManager>.Instance.InstantReward.CurrentReward, true, false);
	}
}
