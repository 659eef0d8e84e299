/*
 * Describes one daily reward, which either grants a Reward or unlocks a theme. IsAvailable filters
 * entries by whether they can repeat, whether they were active before, and, for themes, whether
 * the theme event can be unlocked. Saving writes only the ID, and only for a non-repeatable entry
 * that was rewarded. Loading such an entry marks it as active and rewarded, so IsAvailable no
 * longer offers it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DailyRewardData : SavableHashtable
{
	#region Vars
	public enum RewardTypes
	{
		Reward,
		UnlockTheme
	}

	#region Values
	[SerializeField] private string id = string.Empty;
	[SerializeField] private Reward reward = new Reward();
	[SerializeField] private bool isRepeatable;

	private RewardTypes type;
	private ItemInformationData.Themes theme;
	private DailyReward dailyReward;
	private bool isBigReward, hasBeenActive, isRewarded;

	#region Get & Set
	public string ID
	{
		get { return id; }
		set { id = value; }
	}

	public Reward Reward
	{
		get { return reward; }
	}

	public bool IsRepeatable
	{
		get { return isRepeatable; }
		set { isRepeatable = value; }
	}

	public RewardTypes Type
	{
		get { return type; }
		set { type = value; }
	}

	public ItemInformationData.Themes Theme
	{
		get { return theme; }
		set { theme = value; }
	}

	public DailyReward DailyReward
	{
		get { return dailyReward; }
		set { dailyReward = value; }
	}

	public bool IsBigReward
	{
		get { return isBigReward; }
		set { isBigReward = value; }
	}

	public bool HasBeenActive
	{
		get { return hasBeenActive; }
		set { hasBeenActive = value; }
	}
	
	public bool IsRewarded
	{
		get { return isRewarded; }
	}

	public bool IsUnlockable
	{
		get { return type == RewardTypes.UnlockTheme && Manager<ThemeEventManager>.Instance.GetEvent(theme).IsUnlockable; }
	}

	public bool IsAvailable
	{
		// For example, a non-repeatable entry that has been active is unavailable, and a theme
		// entry also needs its event to be unlockable.
		get { return (isRepeatable || !hasBeenActive) && (type == RewardTypes.Reward || IsUnlockable); }
	}
	#endregion
	#endregion
	#endregion

	#region Create & Destroy
	public DailyRewardData()
	{
	}

	public DailyRewardData(ItemInformationData.Themes _theme)
	{
		theme = _theme;
		// The ID is the upper-cased theme name, which DailyReward.SetReward uses to match saved
		// entries.
		id = theme.ToString().ToUpper();
		type = RewardTypes.UnlockTheme;
	}
	#endregion

	#region General
	public void HandleReward()
	{
		switch (type)
		{
			// Only the Reward type sets isRewarded here; a theme unlock does not, so GetData
			// returns null for it unless it was loaded as rewarded.
			case RewardTypes.Reward: isRewarded = true; reward.HandleReward(false); break;
			case RewardTypes.UnlockTheme: Manager<ThemeEventManager>.Instance.UnlockTheme(theme); break;
		}
	}
	#endregion

	#region Data
	protected override void SetData()
	{
		Debug.Log("SET: " + id);

		// Appearing in save data is enough to mark the entry; no other saved field is read.
		hasBeenActive = true;
		isRewarded = true;
	}

	public override Hashtable GetData()
	{
		// Repeatable entries are never saved, so they stay available after a reload.
		if (!isRepeatable && isRewarded)
		{
			saveData.Set("ID", id);

			return base.GetData();
		}

		return null;
	}

	public void Clear()
	{
		reward.Clear();
		reward = null;
	}
	#endregion
}
