/*
 * Represents one tier of a daily challenge's rewards. A tier becomes redeemable once today's
 * challenge points reach pointsRequired, and stays redeemable only until it is redeemed. Refresh
 * rolls a new dynamic reward and resets the redeemed flag. Redeem picks a feedback message from
 * what the reward contains, shows it, and then grants the reward. The dynamic reward's own
 * hashtable is saved nested under "Reward".
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DailyChallengeReward : SavableHashtable
{
	#region Vars
	public enum RewardTypes
	{
		Small,
		Medium,
		Big
	}

	#region Values
	private bool isRedeemed;

	[SerializeField] private RewardTypes rewardType;
	[SerializeField] private int pointsRequired = 25;
	/// <summary>
	/// Each tier owns its own dynamic reward configuration and the reward rolled from it.
	/// </summary>
	[SerializeField] private DailyChallengeDynamicReward dailyChallengeDynamicReward = new DailyChallengeDynamicReward();

	#region Get & Set
	public RewardTypes RewardType
	{
		get { return rewardType; }
	}

	public int PointsRequired
	{
		get { return pointsRequired; }
		set { pointsRequired = value; }
	}

	public DailyChallengeDynamicReward DailyChallengeDynamicReward
	{
		get { return dailyChallengeDynamicReward; }
	}

	public bool IsRedeemed
	{
		get { return isRedeemed; }
	}

	public bool IsRedeemable
	{
		// For example, 30 points today against a requirement of 25 makes the tier redeemable,
		// provided it was not already redeemed.
		get { return !isRedeemed && Manager<DailyChallengeManager>.Instance.TodaysPoints >= pointsRequired; }
	}
	#endregion
	#endregion
	#endregion

	#region General
	public void Refresh()
	{
		// CreateReward with no data always rolls a new random reward and replaces the one saved
		// earlier.
		DailyChallengeDynamicReward.CreateReward();
		isRedeemed = false;
	}

	public void Redeem()
	{
		// The flag is set first, so IsRedeemable is false from this point on.
		isRedeemed = true;

		Reward reward = dailyChallengeDynamicReward.Reward;

		// Only one message is chosen, checked in this order: items, then gems, then pearls, then
		// speed-ups. The message is shown even if none of these apply.
		if (reward.RewardedItems.IsFilled())
		{
			(Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage") as FeedbackMessage).UpdateMessage(FeedbackMessage.MessageTypes.ItemBought);
		}
		else if (reward.GemRewardExists)
		{
			(Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage") as FeedbackMessage).UpdateMessage(FeedbackMessage.MessageTypes.PurchaseSuccessfulGems, reward.GemReward);
		}
		else if (reward.PearlRewardExists)
		{
			(Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage") as FeedbackMessage).UpdateMessage(FeedbackMessage.MessageTypes.PurchaseSuccessfulPearls, reward.PearlReward);
		}
		else if (reward.SpeedUpRewardExists)
		{
			(Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage") as FeedbackMessage).UpdateMessage(FeedbackMessage.MessageTypes.PurchaseSuccessfulSpeedups, reward.SpeedUpReward);
		}

		Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage");

		// The reward is granted only after the feedback message has been shown.
		reward.HandleReward(true);
	}
	#endregion

	#region Data
	protected override void SetData()
	{
		isRedeemed = HandleData.StringToBool(false, saveData.Get("IsRedeemed"));
		// The nested hashtable goes to the dynamic reward, so it restores the saved amounts
		// instead of rolling a new reward.
		dailyChallengeDynamicReward.SetData(saveData.GetHashtable("Reward"));
	}

	public override Hashtable GetData()
	{
		// IsRedeemed is written only when true; a missing key loads as false.
		saveData.SetIf("IsRedeemed", isRedeemed, isRedeemed);
		saveData.Set("Reward", dailyChallengeDynamicReward.GetData());

		return base.GetData();
	}
	#endregion
}
