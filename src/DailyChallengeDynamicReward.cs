/*
 * Picks one random daily-challenge reward using weighted chances set per reward type, or rebuilds
 * a reward that was saved earlier. Each type with a positive chance and a valid range adds tickets
 * to a list, a random entry from that list decides the type, and an amount drawn from that type's
 * range fills the Reward. The Reward property creates the reward lazily. GetData stores gem, pearl
 * and speed-up amounts above zero, plus items as "id,stacks" strings. SetData hands saveData back
 * to CreateReward so the saved values are restored instead of rolled again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class DailyChallengeDynamicReward : SavableHashtable
{
	#region Vars
	public enum RewardTypes
	{
		Gems,
		Pearls,
		SpeedUps,
		PuzzlePieces,
		Items,
		Badge
	}

	private Reward reward;
	#endregion

	#region Values
	/// <summary>
	/// These are ticket weights, not percentages; the defaults add up to 50+5+5+5+5+35 = 105.
	/// </summary>
	[SerializeField] private int gemRewardChance = 50, pearlRewardChance = 5, speedUpRewardChance = 5, puzzlePieceRewardChance = 5, badgeRewardChance = 5, itemChance = 35;
	/// <summary>
	/// Each range is a two-element {min, max} pair. Every pair defaults to {0, 0}, which IsValid
	/// rejects, so any type left unconfigured can never be drawn.
	/// </summary>
	[SerializeField] private int[] gemRewardRange = new int[2], pearlRewardRange = new int[2], speedUpRewardRange = new int[2], puzzlePieceRewardCountRange = new int[2], badgeRewardCountRange = new int[2], itemCountRewardRange = new int[2], itemGemPriceRange = new int[2], itemPearlPriceRange = new int[2];
	private ArrayList itemRewardList = new ArrayList();

	#region Get & Set
	public int GemRewardChance
	{
		get { return gemRewardChance; }
		set { gemRewardChance = value; }
	}

	public int[] GemRewardRange
	{
		get { return gemRewardRange; }
		set { gemRewardRange = value; }
	}

	public int PearlRewardChance
	{
		get { return pearlRewardChance; }
		set { pearlRewardChance = value; }
	}

	public int[] PearlRewardRange
	{
		get { return pearlRewardRange; }
		set { pearlRewardRange = value; }
	}

	public int SpeedUpRewardChance
	{
		get { return speedUpRewardChance; }
		set { speedUpRewardChance = value; }
	}

	public int[] SpeedUpRewardRange
	{
		get { return speedUpRewardRange; }
		set { speedUpRewardRange = value; }
	}

	public int PuzzlePieceRewardChance
	{
		get { return puzzlePieceRewardChance; }
		set { puzzlePieceRewardChance = value; }
	}

	public int[] PuzzlePieceRewardCountRange
	{
		get { return puzzlePieceRewardCountRange; }
		set { puzzlePieceRewardCountRange = value; }
	}

	public int BadgeRewardChance
	{
		get { return badgeRewardChance; }
		set { badgeRewardChance = value; }
	}

	public int[] BadgeRewardCountRange
	{
		get { return badgeRewardCountRange; }
		set { badgeRewardCountRange = value; }
	}

	public int ItemChance
	{
		get { return itemChance; }
		set { itemChance = value; }
	}

	public int[] ItemCountRewardRange
	{
		get { return itemCountRewardRange; }
		set { itemCountRewardRange = value; }
	}

	public int[] ItemGemPriceRange
	{
		get { return itemGemPriceRange; }
		set { itemGemPriceRange = value; }
	}

	public int[] ItemPearlPriceRange
	{
		get { return itemPearlPriceRange; }
		set { itemPearlPriceRange = value; }
	}
	#endregion
	#endregion

	#region Percentages
	public int GetPercentage(int tickets)
	{
		// The total always includes all six chances, even when pearls or speed-ups are switched
		// off. With the defaults, 50 tickets out of 105 is 47.6, which rounds to 48.
		return IntExtensions.IsPositive(tickets) ? Mathf.RoundToInt((float)tickets / (float)(GemRewardChance + PearlRewardChance + SpeedUpRewardChance + PuzzlePieceRewardChance + BadgeRewardChance + ItemChance) * 100f) : 0;
	}
	#endregion

	#region Data
	public Reward Reward
	{
		get
		{
			// The first read rolls a new random reward when none has been created or loaded.
			if (reward == null) { CreateReward(); }

			return reward;
		}
	}

	public void CreateReward(Hashtable data = null)
	{
		this.reward = new Reward();

		// A null or empty data table falls through to the random roll, which is how Refresh and
		// the Reward property get a fresh reward.
		if (data.IsFilled())
		{
			reward.GemReward = HandleData.StringToInt(0, data.Get("GemReward"));
			reward.PearlReward = HandleData.StringToInt(0, data.Get("PearlReward"));
			reward.SpeedUpReward = HandleData.StringToInt(0, data.Get("SpeedUpReward"));

			// Items are only present when the saved reward contained any, because GetData writes
			// the key only in that case.
			if (data.ContainsKey("Items"))
			{
				SetList(data.GetArrayList("Items"));
			}
		}
		else
		{
			List<RewardTypes> rewards = new List<RewardTypes>();

			// Gems, puzzle pieces, badges and items are always eligible; pearls and speed-ups are
			// added only when the build profile turns them on.
			AddTickets(rewards, RewardTypes.Gems, GemRewardRange, GemRewardChance);
			AddTickets(rewards, RewardTypes.PuzzlePieces, PuzzlePieceRewardCountRange, PuzzlePieceRewardChance);
			AddTickets(rewards, RewardTypes.Badge, BadgeRewardCountRange, BadgeRewardChance);
			AddTickets(rewards, RewardTypes.Items, ItemCountRewardRange, ItemChance);

			if (BuildProfile.Instance.PearlsActive)
			{
				AddTickets(rewards, RewardTypes.Pearls, PearlRewardRange, PearlRewardChance);
			}

			if (BuildProfile.Instance.SpeedupsActive)
			{
				AddTickets(rewards, RewardTypes.SpeedUps, SpeedUpRewardRange, SpeedUpRewardChance);
			}

			// Each type's share of the list follows its ticket count, because AddTickets calls
			// Update with a target of the current count plus that type's tickets. For example,
			// Gems at 50 and then PuzzlePieces at 5 give targets of 50 and 55.
			RewardTypes rewardType = rewards.RandomEntry();

			switch (rewardType)
			{
				// Gem amounts are rounded to multiples of 5.
				case RewardTypes.Gems: reward.GemReward = GetAmount(GemRewardRange, 5); break;
				case RewardTypes.Pearls: reward.PearlReward = GetAmount(PearlRewardRange); break;
				case RewardTypes.SpeedUps: reward.SpeedUpReward = GetAmount(SpeedUpRewardRange); break;
				case RewardTypes.PuzzlePieces: AddItemReward("PUZZLE_PIECE", GetAmount(PuzzlePieceRewardCountRange)); break;
				case RewardTypes.Badge:

					// The draw picks among all item resources whose data is flagged IsBadge; the
					// null check leaves the reward empty when no badge is found.
					ObjectResourceData<Item> badge = new List<ObjectResourceData<Item>>(Manager<GameManager>.Instance.ItemSystem.Resources.Objects.Values).FindAll(i => i.Component.Data.IsBadge).RandomEntry();

					if (badge != null)
					{
						AddItemReward(badge.Component.ID, GetAmount(BadgeRewardCountRange));
					}
				break;
				case RewardTypes.Items:

					// QuestManager chooses the item from the gem and pearl price ranges; when it
					// returns null, this reward stays empty.
					Item item = Manager<QuestManager>.Instance.GetDynamicChallengeReward(itemGemPriceRange, itemPearlPriceRange);

					if (item != null)
					{
						AddItemReward(item.ID, GetAmount(ItemCountRewardRange));
					}
				break;
			}
		}
	}

	private bool IsValid(int[] range)
	{
		// A minimum of 0 marks a range as unset, and a maximum below the minimum is rejected too.
		return range[0] != 0 && range[1] >= range[0];
	}

	private void AddTickets(List<RewardTypes> list, RewardTypes type, int[] range, int tickets)
	{
		if (IntExtensions.IsPositive(tickets) && IsValid(range))
		{
			list.Update(type, list.Count + tickets);
		}
	}

	public void AddItemReward(string id, int stacks)
	{
		// Zero or negative stack counts are dropped, so a roll of 0 adds no item.
		if (stacks > 0)
		{
			reward.AddItem(id, stacks);
		}
	}

	public int GetAmount(int[] array, int roundFactor = 1)
	{
		// UnityEngine.Random.Range with ints excludes the maximum, and returns the minimum when
		// both ends are equal. The roll is then rounded to a multiple of roundFactor: 63 with
		// factor 5 gives 12.6, then 13, then 65.
		return Mathf.RoundToInt((float)UnityEngine.Random.Range(array[0], array[1]) / (float)roundFactor) * roundFactor;
	}

	protected override void SetData()
	{
		CreateReward(saveData);
	}

	public void SetList(ArrayList _itemRewardList)
	{
		itemRewardList = _itemRewardList;

		foreach (object obj in itemRewardList)
		{
			// Entries use the "id,stacks" form written by GetList; a stack count that cannot be
			// parsed becomes 1.
			string[] split = obj.ToString().Split(','); 
			reward.AddItem(split[0], HandleData.StringToInt(1, split[1]));
		}
	}

	public override Hashtable GetData()
	{
		// Amounts of zero are not written, and on load they come back as 0 through the StringToInt
		// default.
		saveData.SetIf("GemReward", reward.GemReward, reward.GemReward > 0);
		saveData.SetIf("PearlReward", reward.PearlReward, reward.PearlReward > 0);
		saveData.SetIf("SpeedUpReward", reward.SpeedUpReward, reward.SpeedUpReward > 0);
		saveData.SetIf("Items", GetList(), reward.RewardedItems.IsFilled());
		
		return base.GetData();
	}

	private ArrayList GetList()
	{
		// The same itemRewardList instance is cleared and refilled on each save, including the
		// list that was kept from loading.
		itemRewardList.Clear();

		for (int i = 0; i < reward.RewardedItems.Count; i++)
		{
			itemRewardList.Add(reward.RewardedItems[i].ID + "," + reward.RewardedItems[i].Stacks);
		}

		return itemRewardList;
	}

	public void Clear()
	{
		reward.Clear();
		// Dropping the reward means the next read of Reward rolls a new one.
		reward = null;
	}
	#endregion
}
