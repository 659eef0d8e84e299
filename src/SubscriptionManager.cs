using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The VIP subscription: the store's subscription products, whether the player is subscribed, the
/// instant reward and shop discount of subscribers, and one reward each week. A subscription only
/// starts through a handled store purchase and ends when its period is over.
/// </summary>
public class SubscriptionManager : Manager<SubscriptionManager>
{
	#region Classes
	/// <summary>
	/// What a subscriber gets at once, and the discount on shop prices.
	/// </summary>
	[Serializable]
	public class InstantRewardHandler
	{
		[SerializeField] private Reward currentReward = new Reward();
		[SerializeField] private float discountPercentage = 0.2f;

		public Reward CurrentReward { get { return currentReward; } }

		/// <summary>
		/// A fraction: 0.2 takes 20% off.
		/// </summary>
		public float DiscountPercentage { get { return discountPercentage; } }

		public string DiscountPercentageFormatted { get { return Mathf.RoundToInt(discountPercentage * 100f) + "%"; } }
	}

	/// <summary>
	/// The weekly rewards of a subscriber: every full week since the last one brings the next
	/// reward of the list, shown in the weekly reward popup.
	/// </summary>
	[Serializable]
	public class WeeklyRewardHandler
	{
		[SerializeField] private List<SubscriptionWeeklyReward> rewards = new List<SubscriptionWeeklyReward>();

		private string lastRewardDate = string.Empty;
		private int rewardIndex;
		private int pendingRewards;

		public bool HasRewards { get { return pendingRewards > 0 && rewards.IsFilled(); } }

		private SubscriptionWeeklyReward CurrentReward { get { return rewards.IsFilled() ? rewards[rewardIndex % rewards.Count] : null; } }

		public string LastRewardDate { get { return lastRewardDate; } set { lastRewardDate = value; } }
		public int RewardIndex { get { return rewardIndex; } set { rewardIndex = value; } }

		/// <summary>
		/// Counts the weeks passed since the last reward and hands the popup the reward to show;
		/// with showPopup the popup opens at once.
		/// </summary>
		public void HandleWeeklyRewards(bool showPopup)
		{
			if (string.IsNullOrEmpty(lastRewardDate))
				lastRewardDate = TimeData.DateAndTime;

			pendingRewards = TimeData.GetDaysElapsed(lastRewardDate, TimeData.DateAndTime) / 7;

			if (HasRewards)
			{
				((SubscriptionWeeklyRewardPopup)Manager<MenuManager>.Instance.Get<Popup>("SubscriptionWeeklyRewardPopup")).WeeklyReward = CurrentReward;

				if (showPopup)
					Manager<MenuManager>.Instance.Set<Popup>("SubscriptionWeeklyRewardPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
			}
		}

		/// <summary>
		/// The shown reward is handed out and the week counts as rewarded.
		/// </summary>
		public void HandleWeeklyReward()
		{
			if (!HasRewards)
				return;

			CurrentReward.Reward.HandleReward(false);
			rewardIndex++;
			pendingRewards--;
			lastRewardDate = DateTime.Parse(lastRewardDate).AddDays(7).ToString();

			HandleData.SaveGame();
		}

		public void Reset()
		{
			lastRewardDate = TimeData.DateAndTime;
			pendingRewards = 0;
		}
	}
	#endregion

	#region Fields
	[SerializeField] private List<Subscription> subscriptions = new List<Subscription>();
	[SerializeField] private InstantRewardHandler instantReward = new InstantRewardHandler();
	[SerializeField] private WeeklyRewardHandler weeklyRewards = new WeeklyRewardHandler();

	private string subscriptionID = string.Empty;
	private string subscriptionDate = string.Empty;
	private bool isPremiumLifeTimeSubscription = true;
	#endregion

	#region Properties
	public List<Subscription> Subscriptions { get { return subscriptions; } }
	public InstantRewardHandler InstantReward { get { return instantReward; } }
	public WeeklyRewardHandler WeeklyRewards { get { return weeklyRewards; } }

	/// <summary>
	/// Whether the life time subscription is still offered.
	/// </summary>
	public bool IsPremiumLifeTimeSubscription { get { return isPremiumLifeTimeSubscription; } set { isPremiumLifeTimeSubscription = value; } }

	/// <summary>
	/// Subscribed while a handled subscription purchase is within its period: a month for a
	/// monthly subscription, for good for a life time one.
	/// </summary>
	public bool IsSubscribed
	{
		get
		{
			Subscription subscription = string.IsNullOrEmpty(subscriptionID) ? null : subscriptions.Find(s => s.ID == subscriptionID);
			if (subscription == null || string.IsNullOrEmpty(subscriptionDate))
				return false;

			return subscription.SubscriptionType == Subscription.SubscriptionTypes.LifeTime || DateTime.Parse(subscriptionDate).AddMonths(1) > TimeData.LocalTime;
		}
	}
	#endregion

	#region Methods
	/// <summary>
	/// A subscription purchase went through: the subscription starts now, the weekly rewards start
	/// counting, the subscriber NPC appears and the instant reward is shown.
	/// </summary>
	public void HandleSubscribed(Subscription subscription)
	{
		subscriptionID = subscription.ID;
		subscriptionDate = TimeData.DateAndTime;
		weeklyRewards.Reset();

		Manager<GameManager>.Instance.UpdateNPCs();
		Manager<MenuManager>.Instance.Set<Popup>("SubscriptionInstantRewardPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
	}
	#endregion

	#region SaveData
	protected override void SetData()
	{
		subscriptionID = Manager<SubscriptionManager>.saveData.Get("SubscriptionID");
		subscriptionDate = Manager<SubscriptionManager>.saveData.Get("SubscriptionDate");
		isPremiumLifeTimeSubscription = HandleData.StringToBool(true, Manager<SubscriptionManager>.saveData.Get("LifeTimeOffer"));
		weeklyRewards.LastRewardDate = Manager<SubscriptionManager>.saveData.Get("WeeklyRewardDate");
		weeklyRewards.RewardIndex = HandleData.StringToInt(0, Manager<SubscriptionManager>.saveData.Get("WeeklyRewardIndex"));

		if (IsSubscribed)
			weeklyRewards.HandleWeeklyRewards(false);
	}

	public override void GetData(Hashtable data)
	{
		Manager<SubscriptionManager>.saveData.SetIf("SubscriptionID", subscriptionID, !string.IsNullOrEmpty(subscriptionID));
		Manager<SubscriptionManager>.saveData.SetIf("SubscriptionDate", subscriptionDate, !string.IsNullOrEmpty(subscriptionDate));
		Manager<SubscriptionManager>.saveData.SetIf("LifeTimeOffer", isPremiumLifeTimeSubscription, !isPremiumLifeTimeSubscription);
		Manager<SubscriptionManager>.saveData.SetIf("WeeklyRewardDate", weeklyRewards.LastRewardDate, IsSubscribed);
		Manager<SubscriptionManager>.saveData.SetIf("WeeklyRewardIndex", weeklyRewards.RewardIndex, IsSubscribed && weeklyRewards.RewardIndex > 0);

		base.GetData(data);
	}
	#endregion
}
