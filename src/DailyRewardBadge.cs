/*
 * Draws one day's tile in the daily reward sequence. UpdateBadge places the day before, on or
 * after DailyRewardManager's NumberOfSequencedDays, picks the label, clears the previous themepack
 * and reward visuals, then shows the reward for past days, today, and future theme unlocks.
 * Today's tile also updates the shared DailyRewardIcon, and the UpdateBadge overrides forward each
 * reward to that icon only when isToday is set.
 */
using UnityEngine;

public class DailyRewardBadge : RewardBadge
{
	private DailyRewardIcon dailyRewardIcon;

	private DailyRewardData dailyRewardData;

	private bool isHistory;

	private bool isToday;

	private bool isTomorrow;

	public DailyRewardData DailyRewardData
	{
		get
		{
			return dailyRewardData;
		}
	}

	public bool IsToday
	{
		get
		{
			return isToday;
		}
	}

	public override void InitializeBase()
	{
		base.InitializeBase();
		cachedTransforms.Add("History", CachedTransform.FindChild("Content/History"));
		cachedTransforms.Add("Today", CachedTransform.FindChild("Content/Today"));
		cachedTransforms.Add("DayBanner", CachedTransform.FindChild("Content/DayBanner"));
		cachedTransforms.Add("Selected", CachedTransform.FindChild("Content/Selected"));
		cachedTransforms.Add("SurpriseIcon", CachedTransform.FindChild("Content/SurpriseIcon"));
		cachedTransforms.Add("BigReward", CachedTransform.FindChild("Content/BigReward"));
		cachedTransforms.Add("Themepack", CachedTransform.FindChild("Content/Themepack"));
		cachedTransforms.Add("Theme", CachedTransform.FindChild("Content/Theme"));
		Enable();
	}

	public void UpdateBadge(DailyRewardData _dailyRewardData, int _day, DailyRewardIcon _dailyRewardIcon)
	{
		dailyRewardData = _dailyRewardData;
		dailyRewardIcon = _dailyRewardIcon;
		// With NumberOfSequencedDays at 3, days 0 to 2 are history, 3 is today and 4 is tomorrow;
		// the label shows _day + 1, so day 3 reads as 4.
		isHistory = _day < Manager<DailyRewardManager>.Instance.NumberOfSequencedDays;
		isToday = _day == Manager<DailyRewardManager>.Instance.NumberOfSequencedDays;
		isTomorrow = _day == Manager<DailyRewardManager>.Instance.NumberOfSequencedDays + 1;
		cachedTransforms["History"].gameObject.SetActive(isHistory);
		cachedTransforms["Today"].gameObject.SetActive(isToday);
		cachedTransforms["DayBanner"].gameObject.SetActive(!isHistory && !isToday);
		// Past days never count as big rewards, so their label stays on the History panel's plain
		// day text.
		bool isBigReward = !isHistory && dailyRewardData != null && dailyRewardData.IsBigReward;
		bool isThemeUnlock = isBigReward && dailyRewardData.Type == DailyRewardData.RewardTypes.UnlockTheme;
		LocalizedObject localizedObject = (isHistory ? cachedTransforms["History"].FindChild("Day").GetComponent<LocalizedObject>() : cachedTransforms["DayBanner"].FindChild("Day").GetComponent<LocalizedObject>());
		localizedObject.UpdateLabel(isBigReward ? (isThemeUnlock ? "UNLOCK_PACK" : "BIG_REWARD") : (isTomorrow ? "TOMORROW" : "DAY"), _day + 1);
		// Detaches the themepack instances added by the last update before new content is drawn.
		foreach (Transform item in cachedTransforms["Themepack"].transform)
		{
			item.gameObject.SetActive(false);
			item.parent = null;
		}
		ResetBadge();
		if (dailyRewardData != null)
		{
			cachedTransforms["Selected"].gameObject.SetActive(isToday);
			if (dailyRewardData.IsBigReward && dailyRewardData.Type == DailyRewardData.RewardTypes.UnlockTheme)
			{
				cachedTransforms["Theme"].gameObject.SetActive(true);
				cachedTransforms["Theme"].gameObject.GetComponent<LocalizedObject>().UpdateLabel(dailyRewardData.Theme.ToString().ToUpper());
				cachedTransforms["Theme"].gameObject.GetComponent<UILabel>().color = Manager<ThemeEventManager>.Instance.Events.Find((ThemeEvent t) => t.Theme == dailyRewardData.Theme).ThemeColor;
				// Runs on every update of today's tile: it marks the daily reward popup as having
				// unlocked a theme, passes the theme to the unlock popup and queues a story
				// notification.
				if (isToday)
				{
					((DailyRewardPopup)Manager<MenuManager>.Instance.Get<Popup>("DailyRewardPopup")).UnlockedTheme = true;
					((ThemeUnlockedPopup)Manager<MenuManager>.Instance.Get<Popup>("ThemeUnlockedPopup")).Theme = dailyRewardData.Theme;
					Manager<NotificationManager>.Instance.AddStoryNotification(StoryNotification.NotificationType.Unlock, dailyRewardData.Theme);
				}
			}
			// Other future days keep the surprise icon that ResetBadge turned on.
			if (isHistory || isToday || (dailyRewardData.IsBigReward && dailyRewardData.Type == DailyRewardData.RewardTypes.UnlockTheme))
			{
				AddReward(dailyRewardData);
			}
			// Today's tile is drawn at 1.1 times normal size and every other tile at 1.
			CachedTransform.localScale = ((!isToday) ? Vector3.one : new Vector3(1.1f, 1.1f, 1.1f));
		}
		if (isToday && dailyRewardData != null)
		{
			dailyRewardIcon.UpdateIcon(dailyRewardData);
		}
	}

	/// <summary>
	/// Any reward that gets added hides the surprise icon, whichever type it is.
	/// </summary>
	private void AddReward(DailyRewardData dailyRewardData)
	{
		switch (dailyRewardData.Type)
		{
		case DailyRewardData.RewardTypes.Reward:
			AddReward(dailyRewardData.Reward);
			break;
		case DailyRewardData.RewardTypes.UnlockTheme:
			AddReward(dailyRewardData.Theme);
			break;
		}
		cachedTransforms["SurpriseIcon"].gameObject.SetActive(false);
	}

	private void ResetBadge()
	{
		cachedTransforms["Currency"].gameObject.SetActive(false);
		cachedTransforms["Item"].gameObject.SetActive(false);
		cachedTransforms["XP"].gameObject.SetActive(false);
		cachedTransforms["Themepack"].gameObject.SetActive(false);
		cachedTransforms["SurpriseIcon"].gameObject.SetActive(true);
		cachedTransforms["Theme"].gameObject.GetComponent<UILabel>().text = string.Empty;
	}

	/// <summary>
	/// Without a reward the surprise icon stays. Otherwise the first match is shown, in this order:
	/// XP, gems, pearls, speed-ups, then the first rewarded item with its stack count.
	/// </summary>
	private void AddReward(Reward reward)
	{
		if (!reward.HasReward)
		{
			return;
		}
		if (reward.XPReward.IsPositive())
		{
			UpdateBadge(reward.XPReward);
			return;
		}
		if (reward.GemRewardExists)
		{
			UpdateBadge(Currency.Types.Gems, reward.GemRewardProcessed);
			return;
		}
		if (reward.PearlRewardExists)
		{
			UpdateBadge(Currency.Types.Pearls, reward.PearlReward);
			return;
		}
		if (reward.SpeedUpRewardExists)
		{
			UpdateBadge(Currency.Types.SpeedUps, reward.SpeedUpReward);
			return;
		}
		string itemId = reward.RewardedItems.First().ID;
		UpdateBadge(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[itemId].Component, reward.RewardedItems.First().Stacks);
	}

	/// <summary>
	/// Creates a new themepack instance under Themepack each call; the next UpdateBadge detaches
	/// it.
	/// </summary>
	private void AddReward(ItemInformationData.Themes theme)
	{
		cachedTransforms["Themepack"].gameObject.SetActive(true);
		Transform transform = Object.Instantiate(Manager<ThemeEventManager>.Instance.GetEvent(theme).ThemePackPrefab).transform;
		transform.parent = cachedTransforms["Themepack"];
		transform.gameObject.SetActive(true);
		transform.ResetLocal();
		SetLayer(transform.gameObject);
	}

	/// <summary>
	/// Draws through the base badge and mirrors the reward onto the daily icon only for today's
	/// tile.
	/// </summary>
	public override void UpdateBadge(Currency.Types currencyType, int amount)
	{
		base.UpdateBadge(currencyType, amount);
		if (isToday)
		{
			dailyRewardIcon.UpdateIcon(currencyType, amount);
		}
	}

	public override void UpdateBadge(int xp)
	{
		base.UpdateBadge(xp);
		if (isToday)
		{
			dailyRewardIcon.UpdateIcon(xp);
		}
	}

	public override void UpdateBadge(Item _item, int _amount = 1, bool _rewarded = true)
	{
		base.UpdateBadge(_item, _amount, _rewarded);
		if (isToday)
		{
			dailyRewardIcon.UpdateIcon(_item, _amount);
		}
	}
}
