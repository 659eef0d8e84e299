/*
 * Holds a configured list of DailyRewardData entries together with selection helpers for editing
 * them: labels, insert, remove and a selected index. GetReward draws one entry at random. For a
 * big reward it first tries themes that can be unlocked and have not been active; otherwise it
 * falls back to any available entry. Saving stores only the hashtables that entries choose to
 * return. Loading matches each saved table back to an entry by its ID.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class DailyReward : SavableHashtable
{
	#region Vars
	[SerializeField] private string id = string.Empty;
	[SerializeField] private List<DailyRewardData> rewards = new List<DailyRewardData>();
	[SerializeField] private int selectedReward;

	private ArrayList rewardsList = new ArrayList();
	private string[] rewardNames;

	#region Get & Set
	public string ID
	{
		get { return id; }
		set { id = value; }
	}

	public List<DailyRewardData> Rewards
	{
		get { return rewards; }
	}

	public int SelectedReward
	{
		get { return selectedReward; }
		set { selectedReward = value; }
	}

	public string[] RewardNames
	{
		get
		{
			// The array is reused while the count matches, so each read overwrites the labels
			// returned by the previous read.
			if (rewardNames == null || rewardNames.Length != rewards.Count)
			{
				rewardNames = new string[rewards.Count];
			}

			for (int i = 0; i < rewards.Count; i++)
			{
				// Labels are numbered from 1, for example "1) " followed by the first ID.
				rewardNames[i] = (i + 1) + ") " + rewards[i].ID;
			}

			return rewardNames;
		}
	}
	#endregion
	#endregion

	#region General
	public void AddReward(int index)
	{
		rewards.Insert(index, new DailyRewardData());
		selectedReward = index;
	}

	public void SetReward(Hashtable data)
	{
		// Saved data whose ID matches no configured entry is ignored, and with duplicate IDs only
		// the first match is updated.
		DailyRewardData dailyReward = rewards.Find(p => p.ID == data.Get("ID"));

		if (dailyReward != null)
		{
			dailyReward.SetData(data);
		}
	}

	public void RemoveReward(int index)
	{
		rewards.RemoveAt(index);

		// The selection only moves when the removed entry was the last one; it then goes to the
		// previous index through Min(0).
		if (index >= rewards.Count)
		{
			selectedReward = (index - 1).Min(0);
		}
	}

	/// <summary>
	/// Determines the reward.
	/// </summary>
	/// <returns>The reward.</returns>
	/// <param name="isBigReward">If set to <c>true</c> is big reward.</param>
	public DailyRewardData GetReward(bool isBigReward = false)
	{
		List<DailyRewardData> result = null;

		if (isBigReward)
		{
			result = rewards.FindAll(r => r.IsUnlockable && !r.HasBeenActive);
		}
		
		// result is still null when isBigReward is false, so this is the path for normal draws and
		// for big draws that found no unlockable theme.
		if (result.IsEmpty())
		{	
			result = rewards.FindAll(r => r.IsAvailable);
		}

		// Returns null when no entry is available.
		return result.IsFilled() ? result.RandomEntry() : null;
	}
	#endregion
	#region Data
	protected override void SetData()
	{
		SetList(saveData.GetArrayList("Rewards"));
	}

	private void SetList(ArrayList _rewardsList)
	{
		rewardsList = _rewardsList;

		foreach (object obj in rewardsList)
		{
			SetReward(obj.ToHashtable());
		}
	}

	public override Hashtable GetData()
	{
		saveData.Set("Rewards", GetList());

		return base.GetData();
	}

	private ArrayList GetList()
	{
		rewardsList.Clear();

		for (int i = 0; i < rewards.Count; i++)
		{
			Hashtable hashtable = rewards[i].GetData();

			// Entries return null when there is nothing to store for them, so only those that
			// return data are saved.
			if (hashtable != null)
			{
				rewardsList.Add(hashtable);
			}
		}

		return rewardsList;
	}

	public void Clear()
	{
		rewards.HandleAction(r => r.Clear());
	}
	#endregion
}
