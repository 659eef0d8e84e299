/*
 * Drives a daily challenge reward button that shows a points price, "free" or "redeemed", and
 * redeems the reward when pressed. UpdateDailyChallengeReward stores the reward and must run
 * before UpdateButton or HandleReward.
 */
using UnityEngine;

public class DailyChallengeRewardBadge : RewardBadge
{
	private DailyChallengeReward dailyChallengeReward;

	private Button rewardButton;

	public override void InitializeBase()
	{
		base.InitializeBase();
		rewardButton = CachedTransform.FindChild("RewardButton").GetComponent<Button>();
		cachedTransforms.Add("Points", rewardButton.transform.FindChild("Points"));
		cachedTransforms.Add("Redeemed", rewardButton.transform.FindChild("Redeemed"));
		cachedTransforms.Add("Free", rewardButton.transform.FindChild("Free"));
		cachedTransforms.Add("IconActive", cachedTransforms["Points"].FindChild("Icon/Active"));
		cachedTransforms.Add("IconInactive", cachedTransforms["Points"].FindChild("Icon/Inactive"));
	}

	public void UpdateDailyChallengeReward(DailyChallengeReward dailyChallengeReward)
	{
		this.dailyChallengeReward = dailyChallengeReward;
		cachedTransforms["Points"].FindChild("Price").GetComponent<UILabel>().text = dailyChallengeReward.PointsRequired.ToString();
		// Re-centres after the price text changes, because the label width changes with it.
		cachedTransforms["Points"].GetComponent<CenterContent>().Center();
		UpdateButton();
	}

	/// <summary>
	/// Points and Free are both hidden once the reward is redeemed. Otherwise the button's
	/// IsActive, read after UpdateState, chooses between them and between the two icons.
	/// </summary>
	public void UpdateButton()
	{
		rewardButton.UpdateState((!dailyChallengeReward.IsRedeemable) ? Button.States.Disabled : Button.States.Enabled);
		cachedTransforms["Points"].gameObject.SetActive(!dailyChallengeReward.IsRedeemed && !rewardButton.IsActive);
		cachedTransforms["Free"].gameObject.SetActive(!dailyChallengeReward.IsRedeemed && rewardButton.IsActive);
		cachedTransforms["Redeemed"].gameObject.SetActive(dailyChallengeReward.IsRedeemed);
		cachedTransforms["IconActive"].gameObject.SetActive(rewardButton.IsActive);
		cachedTransforms["IconInactive"].gameObject.SetActive(!rewardButton.IsActive);
	}

	public void HandleReward()
	{
		// Redeems only when both the reward and the button allow it, then refreshes the button to
		// show the redeemed state.
		if (dailyChallengeReward.IsRedeemable && rewardButton.IsActive)
		{
			dailyChallengeReward.Redeem();
			UpdateButton();
		}
	}
}
