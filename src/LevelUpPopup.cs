using UnityEngine;

/// <summary>
/// Shows the level reached and the reward of the level finished. The reward is handed out as
/// soon as the level is set, so a gain of several levels at once gives every level's reward.
/// </summary>
public class LevelUpPopup : RewardPopup
{
	#region Variables

	private LevelData levelData;
	private int level;

	private UILabel levelLabel;

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		levelLabel = cachedTransforms["PopupPanel"].FindChild("Content/Level").GetComponent<UILabel>();
	}

	#endregion

	#region Level

	/// <summary>
	/// The level finished (whose reward is given) and the number of the level reached.
	/// </summary>
	public void UpdateLevel(LevelData levelData, int level)
	{
		this.levelData = levelData;
		this.level = level;

		Manager<LevelManager>.Instance.HandleRewards(levelData);
	}

	public override void Enable()
	{
		base.Enable();

		levelLabel.text = level.ToString();
		UpdateRewards(levelData.Reward, true, false);
	}

	#endregion
}
