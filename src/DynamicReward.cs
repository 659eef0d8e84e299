/*
 * Rolls or restores a quest reward of XP, gems, pearls, speed-ups and items, and saves it back to
 * a hashtable. CreateReward either reads every value from saved data, or starts from an optional
 * source reward and adds amounts rolled from the range fields of a DynamicReward, which is this
 * one by default. The Reward property and GetData both create the reward lazily. Items are stored
 * as "id,stacks" strings that GetList writes and SetList parses.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[Serializable]
public class DynamicReward : SavableHashtable
{
	[SerializeField]
	private int[] xpRewardRange = new int[] { 15, 50 };
	[SerializeField]
	private int[] gemRewardRange = new int[] { 50, 1000 };
	/// <summary>
	/// Left as {0, 0}, so pearl and speed-up rolls give 0 until a range is configured.
	/// </summary>
	[SerializeField]
	private int[] pearlRewardRange = new int[2];
	[SerializeField]
	private int[] speedUpRewardRange = new int[2];
	/// <summary>
	/// The chance is compared against a roll from 0 to 1, so 0.5 grants puzzle pieces about half
	/// the time.
	/// </summary>
	[SerializeField]
	private float puzzlePieceChance = 0.5f;
	/// <summary>
	/// With {0, 2} this rolls 0 or 1 pieces, and a roll of 0 adds nothing.
	/// </summary>
	[SerializeField]
	private int[] puzzlePieceCountRange = new int[] { 0, 2 };
	[SerializeField]
	private float itemChance = 0.5f;
	[SerializeField]
	private int[] itemCountRange = new int[] { 0, 3 };
	[SerializeField]
	private int[] rewardCountPerItem = new int[] { 1, 3 };
	/// <summary>
	/// When this is false, item lookups get a price of 0 instead of a roll from itemGemPriceRange;
	/// the pearl flag works the same way.
	/// </summary>
	[SerializeField]
	private bool limitGemPriceRange;
	[SerializeField]
	private int[] itemGemPriceRange = new int[2];
	[SerializeField]
	private bool limitPearlPriceRange;
	[SerializeField]
	private int[] itemPearlPriceRange = new int[2];

	private Reward reward;
	/// <summary>
	/// Shared buffer of "id,stacks" strings, replaced by SetList and rebuilt by GetList.
	/// </summary>
	private ArrayList itemRewardList = new ArrayList();

	// JSON

	public int[] XPRewardRange { get { return xpRewardRange; } set { xpRewardRange = value; } }
	public int[] GemRewardRange { get { return gemRewardRange; } set { gemRewardRange = value; } }
	public int[] PearlRewardRange { get { return pearlRewardRange; } set { pearlRewardRange = value; } }
	public int[] SpeedUpRewardRange { get { return speedUpRewardRange; } set { speedUpRewardRange = value; } }
	public float PuzzlePieceChance { get { return puzzlePieceChance; } set { puzzlePieceChance = value; } }
	public int[] PuzzlePieceCountRange { get { return puzzlePieceCountRange; } set { puzzlePieceCountRange = value; } }
	public float ItemChance { get { return itemChance; } set { itemChance = value; } }
	public int[] ItemCountRange { get { return itemCountRange; } set { itemCountRange = value; } }
	public int[] RewardCountPerItem { get { return rewardCountPerItem; } set { rewardCountPerItem = value; } }
	public bool LimitGemPriceRange { get { return limitGemPriceRange; } set { limitGemPriceRange = value; } }
	public int[] ItemGemPriceRange { get { return itemGemPriceRange; } set { itemGemPriceRange = value; } }
	public bool LimitPearlPriceRange { get { return limitPearlPriceRange; } set { limitPearlPriceRange = value; } }
	public int[] ItemPearlPriceRange { get { return itemPearlPriceRange; } set { itemPearlPriceRange = value; } }

	public Reward Reward {
		get {
			if(reward == null)
			{
				CreateReward();
			}

			return reward;
		}
	}

	// Create

	public void CreateReward(Hashtable data = null, DynamicReward sourceDynamicReward = null, Reward sourceReward = null)
	{
		if(sourceDynamicReward == null)
		{
			sourceDynamicReward = this;
		}

		// A source reward is copied only when rolling; loading from data starts from a new empty
		// reward and ignores sourceReward.
		reward = data == null && sourceReward != null ? new Reward(sourceReward) : new Reward();
		// Rolled values are added on top of any copied source values, and XP and gems are rounded
		// to multiples of 5.
		reward.XPReward = data != null ? HandleData.StringToInt(0, data.Get("XPReward")) : reward.XPReward + GetAmount(sourceDynamicReward.XPRewardRange, 5);
		reward.GemReward = data != null ? HandleData.StringToInt(0, data.Get("GemReward")) : reward.GemReward + GetAmount(sourceDynamicReward.GemRewardRange, 5);
		reward.PearlReward = data != null ? HandleData.StringToInt(0, data.Get("PearlReward")) : reward.PearlReward + GetAmount(sourceDynamicReward.PearlRewardRange);
		reward.SpeedUpReward = data != null ? HandleData.StringToInt(0, data.Get("SpeedUpReward")) : reward.SpeedUpReward + GetAmount(sourceDynamicReward.SpeedUpRewardRange);

		if(data != null)
		{
			// A save without an Items key leaves the reward with no items.
			if(data.ContainsKey("Items"))
			{
				sourceDynamicReward.SetList(data["Items"].ToArrayList());
			}
		}
		else
		{
			if(UnityEngine.Random.Range(0f, 1f) <= sourceDynamicReward.PuzzlePieceChance)
			{
				AddItemReward("PUZZLE_PIECE", GetAmount(sourceDynamicReward.PuzzlePieceCountRange));
			}

			if(UnityEngine.Random.Range(0f, 1f) <= sourceDynamicReward.ItemChance)
			{
				int itemCount = GetAmount(sourceDynamicReward.ItemCountRange);
				int itemGemPrice = sourceDynamicReward.LimitGemPriceRange ? GetAmount(sourceDynamicReward.ItemGemPriceRange) : 0;
				int itemPearlPrice = sourceDynamicReward.LimitPearlPriceRange ? GetAmount(sourceDynamicReward.ItemPearlPriceRange) : 0;

				List<Item> items = Manager<QuestManager>.Instance.GetDynamicQuestRewards(itemCount, itemGemPrice, itemPearlPrice);

				foreach(Item item in items)
				{
					// A non-stackable item always gets a single stack; a stackable one rolls from
					// rewardCountPerItem, which gives 1 or 2 with the defaults.
					AddItemReward(item.ID, item.CurrentStage.InventoryData.IsStackable ? GetAmount(sourceDynamicReward.RewardCountPerItem) : 1);
				}
			}
		}
	}

	public void AddItemReward(string id, int stacks)
	{
		// Zero or negative counts are dropped, so a roll of 0 adds no entry.
		if(stacks > 0)
		{
			reward.AddItem(id, stacks);
		}
	}

	public int GetAmount(int[] array, int roundFactor = 1)
	{
		// Rolls in [min, max) and snaps the result to the nearest multiple of roundFactor. With XP
		// {15, 50} and factor 5, a roll of 49 gives 9.8, which rounds to 10 and yields 50, while a
		// roll of 17 gives 3.4 and yields 15.
		return Mathf.RoundToInt((float)UnityEngine.Random.Range(array[0], array[1]) / (float)roundFactor) * roundFactor;
	}

	// XML - JSON

	protected override void SetData()
	{
		// Rebuilds the reward from the saved hashtable; nothing is rolled on this path.
		CreateReward(saveData);
	}

	public void SetList(ArrayList _itemRewardList)
	{
		itemRewardList = _itemRewardList;

		foreach(object entry in itemRewardList)
		{
			// Each entry must have the form "id,stacks"; an entry with no comma has no parts[1].
			string[] parts = entry.ToString().Split(new char[] { ',' });
			reward.AddItem(parts[0], HandleData.StringToInt(1, parts[1]));
		}
	}

	public override Hashtable GetData()
	{
		if(reward == null)
		{
			CreateReward();
		}

		// Only positive values are written, so a zero field is absent from the save.
		saveData.SetIf("XPReward", reward.XPReward, reward.XPReward > 0);
		saveData.SetIf("GemReward", reward.GemReward, reward.GemReward > 0);
		saveData.SetIf("PearlReward", reward.PearlReward, reward.PearlReward > 0);
		saveData.SetIf("SpeedUpReward", reward.SpeedUpReward, reward.SpeedUpReward > 0);
		saveData.SetIf("Items", GetList(), reward.ItemCount > 0);

		return base.GetData();
	}

	private ArrayList GetList()
	{
		itemRewardList.Clear();

		for(int i = 0; i < reward.RewardedItems.Count; i++)
		{
			itemRewardList.Add(reward.RewardedItems[i].ID + "," + reward.RewardedItems[i].Stacks);
		}

		return itemRewardList;
	}

	public void Clear()
	{
		// The reward must already exist; after this, the next read of Reward rolls a new one.
		reward.Clear();
		reward = null;
	}
}
