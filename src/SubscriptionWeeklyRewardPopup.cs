/*
 * Shows the weekly subscription reward assigned through WeeklyReward when the popup is enabled,
 * and on close has the subscription manager's weekly rewards handle the weekly reward; the ad
 * message is a fixed greeting.
 */
using UnityEngine;

public class SubscriptionWeeklyRewardPopup:RewardPopup
{
	private SubscriptionWeeklyReward weeklyReward;

	public SubscriptionWeeklyReward WeeklyReward
	{
		set
		{
			weeklyReward=value;
		}
	}

	public override string AdMessage
	{
		get
		{
			return "It's a new week!";
		}
	}

	public override void Enable()
	{
		base.Enable();
		UpdateRewards(weeklyReward.Reward, true, false);
	}

	public override void Close()
	{
		base.Close();
		Manager<SubscriptionManager>.Instance.WeeklyRewards.HandleWeeklyReward();
	}
}
