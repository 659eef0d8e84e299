using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The daily login calendar: a badge a day, the days played so far with their rewards, today's
/// marked, the days to come hidden. Today's reward is also shown large on the reward icon. When
/// today unlocks a theme, closing the calendar shows the theme unlocked popup.
/// </summary>
public class DailyRewardPopup : Popup
{
	#region Inspector Variables

	[SerializeField]
	private GameObject dailyRewardBadgePrefab;

	[SerializeField]
	private int numberOfDays = 7;

	#endregion

	#region Variables

	private List<DailyRewardBadge> dailyRewardBadges = new List<DailyRewardBadge>();
	private DailyRewardIcon dailyRewardIcon;
	private bool unlockedTheme;

	#endregion

	#region Properties

	/// <summary>
	/// Set by today's badge when today unlocks a theme.
	/// </summary>
	public bool UnlockedTheme
	{
		set
		{
			unlockedTheme = value;
		}
	}

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Days", cachedTransforms["PopupPanel"].FindChild("Content/Days"));

		dailyRewardIcon = cachedTransforms["PopupPanel"].FindChild("Content/DailyRewardIcon").GetComponent<DailyRewardIcon>();
		dailyRewardIcon.InitializeBase();
	}

	protected override void Initialize()
	{
		base.Initialize();

		InitializeObjects(dailyRewardBadges, numberOfDays, dailyRewardBadgePrefab, cachedTransforms["Days"]);
	}

	#endregion

	#region Visibility

	public override void Enable()
	{
		unlockedTheme = false;

		base.Enable();

		List<DailyRewardData> rewards = Manager<DailyRewardManager>.Instance.Rewards;

		for (int day = 0; day < dailyRewardBadges.Count; day++)
		{
			dailyRewardBadges[day].UpdateBadge(day < rewards.Count ? rewards[day] : null, day, dailyRewardIcon);
		}

		cachedTransforms["Days"].GetComponent<UIGrid>().Reposition();
	}

	public override void Close()
	{
		base.Close();

		if (unlockedTheme)
		{
			unlockedTheme = false;
			Manager<MenuManager>.Instance.Set<Popup>("ThemeUnlockedPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
		}
	}

	#endregion
}
