using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The daily login calendar: playing on following days counts up the sequence of days, each new
/// day brings one reward and the last day of the calendar a big one. A missed day starts the
/// sequence over.
/// </summary>
public class DailyRewardManager : Manager<DailyRewardManager>
{
	#region Fields
	[SerializeField] private int numberOfDays = 7;
	[SerializeField] private DailyReward dailyRewards = new DailyReward();
	[SerializeField] private DailyReward bigRewards = new DailyReward();

	/// <summary>
	/// Index of today in the calendar: days before it are history.
	/// </summary>
	private int numberOfSequencedDays;
	private string lastRewardDate = string.Empty;
	private List<DailyRewardData> rewards = new List<DailyRewardData>();
	private bool hasRewards;
	#endregion

	#region Properties
	public int NumberOfSequencedDays { get { return numberOfSequencedDays; } }

	/// <summary>
	/// A reward for today waits to be shown and handed out.
	/// </summary>
	public bool HasRewards { get { return hasRewards && TodaysReward != null; } }

	/// <summary>
	/// The rewards of the calendar's days so far; the last one is today's.
	/// </summary>
	public List<DailyRewardData> Rewards { get { return rewards; } }

	private DailyRewardData TodaysReward { get { return numberOfSequencedDays < rewards.Count ? rewards[numberOfSequencedDays] : null; } }
	#endregion

	#region Methods
	/// <summary>
	/// The first day of a new game counts as rewarded, so the calendar starts tomorrow.
	/// </summary>
	public override void NewGame()
	{
		base.NewGame();

		numberOfSequencedDays = 0;
		lastRewardDate = TimeData.DateAndTime;
		rewards.Clear();
		hasRewards = false;
	}

	/// <summary>
	/// Counts today into the sequence when it was not rewarded yet and picks today's reward. It
	/// is handed out at once; the popup shows it.
	/// </summary>
	private void HandleDailyReward()
	{
		if (!string.IsNullOrEmpty(lastRewardDate) && TimeData.IsToday(lastRewardDate))
			return;

		bool nextDay = !string.IsNullOrEmpty(lastRewardDate) && DateTime.Parse(lastRewardDate).Date == TimeData.LocalTime.Date.AddDays(-1);

		if (nextDay && numberOfSequencedDays + 1 < numberOfDays && rewards.Count > 0)
		{
			numberOfSequencedDays++;
		}
		else
		{
			numberOfSequencedDays = 0;
			rewards.Clear();
		}

		// Rewards of days before today were lost with the last session, so they are filled in.
		while (rewards.Count <= numberOfSequencedDays)
			rewards.Add(null);

		bool isBigReward = numberOfSequencedDays == numberOfDays - 1;
		DailyRewardData reward = (isBigReward ? bigRewards : dailyRewards).GetReward(isBigReward);

		if (reward != null)
		{
			reward.IsBigReward = isBigReward;
			reward.HasBeenActive = true;
			reward.HandleReward();
		}

		rewards[numberOfSequencedDays] = reward;
		lastRewardDate = TimeData.DateAndTime;
		hasRewards = true;
	}

	/// <summary>
	/// Today's reward was shown.
	/// </summary>
	public override void Clear()
	{
		hasRewards = false;
	}
	#endregion

	#region SaveData
	protected override void SetData()
	{
		numberOfSequencedDays = HandleData.StringToInt(0, Manager<DailyRewardManager>.saveData.Get("SequencedDays"));
		lastRewardDate = Manager<DailyRewardManager>.saveData.Get("LastRewardDate");
		dailyRewards.SetData(Manager<DailyRewardManager>.saveData.GetHashtable("DailyRewards"));
		bigRewards.SetData(Manager<DailyRewardManager>.saveData.GetHashtable("BigRewards"));

		rewards.Clear();
		foreach (object id in Manager<DailyRewardManager>.saveData.GetArrayList("Calendar"))
			rewards.Add(FindReward(id.ToString()));

		HandleDailyReward();
	}

	private DailyRewardData FindReward(string id)
	{
		return dailyRewards.Rewards.Find(r => r.ID == id) ?? bigRewards.Rewards.Find(r => r.ID == id);
	}

	public override void GetData(Hashtable data)
	{
		ArrayList calendar = new ArrayList();
		rewards.ForEach(r => calendar.Add(r != null ? r.ID : string.Empty));

		Manager<DailyRewardManager>.saveData.Set("SequencedDays", numberOfSequencedDays);
		Manager<DailyRewardManager>.saveData.Set("LastRewardDate", lastRewardDate);
		Manager<DailyRewardManager>.saveData.Set("DailyRewards", dailyRewards.GetData());
		Manager<DailyRewardManager>.saveData.Set("BigRewards", bigRewards.GetData());
		Manager<DailyRewardManager>.saveData.Set("Calendar", calendar);

		base.GetData(data);
	}
	#endregion
}
