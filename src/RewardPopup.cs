using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A popup that lists what a reward gives, one badge a kind: XP, gems, pearls, speed ups and
/// every rewarded item. Subclasses pick the reward and when it is handed out.
/// </summary>
public abstract class RewardPopup : Popup
{
	#region Inspector Variables

	[SerializeField]
	protected GameObject rewardBadgePrefab;

	#endregion

	#region Variables

	protected List<RewardBadge> rewardBadges = new List<RewardBadge>();

	private UIGrid rewardGrid;

	private int badgesUsed;

	#endregion

	#region Properties

	/// <summary>
	/// The title of the advertisement offered after the reward.
	/// </summary>
	public virtual string AdMessage
	{
		get
		{
			return "You got a reward!";
		}
	}

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Rewards", cachedTransforms["PopupPanel"].FindChild("Content/Rewards"));

		rewardGrid = cachedTransforms["Rewards"].GetComponent<UIGrid>();
	}

	#endregion

	#region Rewards

	/// <summary>
	/// Adds the reward's badges; with clear the badges of an earlier reward are taken off first.
	/// With showAd an advertisement with AdMessage follows, when one is due.
	/// </summary>
	public void UpdateRewards(Reward reward, bool clear, bool showAd)
	{
		if (clear)
		{
			rewardBadges.HandleAction(b => b.Disable());
			badgesUsed = 0;
		}

		if (reward != null && reward.HasReward)
		{
			if (reward.XPReward.IsPositive())
			{
				NextBadge().UpdateBadge(reward.XPReward);
			}

			if (reward.GemRewardExists)
			{
				NextBadge().UpdateBadge(Currency.Types.Gems, reward.GemRewardProcessed);
			}

			if (reward.PearlRewardExists)
			{
				NextBadge().UpdateBadge(Currency.Types.Pearls, reward.PearlReward);
			}

			if (reward.SpeedUpRewardExists)
			{
				NextBadge().UpdateBadge(Currency.Types.SpeedUps, reward.SpeedUpReward);
			}

			foreach (var rewardedItem in reward.RewardedItems)
			{
				NextBadge().UpdateBadge(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[rewardedItem.ID].Component, rewardedItem.Stacks, true);
			}
		}

		rewardGrid.Reposition();

		if (showAd)
		{
			Manager<AdvertisementManager>.Instance.ShowAd(AdvertisementType.Interstitial, false, null, AdvertisementRewardType.Success, null, AdMessage, "Enjoy your reward!");
		}
	}

	/// <summary>
	/// The first unused badge, shown; a new one is made when all are in use.
	/// </summary>
	private RewardBadge NextBadge()
	{
		InitializeObjects(rewardBadges, badgesUsed + 1, rewardBadgePrefab, cachedTransforms["Rewards"]);

		RewardBadge badge = rewardBadges[badgesUsed];
		badgesUsed++;
		badge.Enable();

		return badge;
	}

	#endregion
}
