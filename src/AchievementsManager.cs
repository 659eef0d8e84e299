/*
 * Turns game events into named counters and unlocks achievements from them. Count adds an amount
 * to a plain counter, while CountUnique adds an id to that counter's list so that each id counts
 * once. Both then pass the counter name to CheckGoals, which compares GetCount against every goal
 * for that name. Initialize builds the Achievement objects. SetData restores counters, id lists
 * and achieved ids from saveData, and GetData writes them back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Counts what the player does (garbage collected, crops harvested, worlds visited, different
/// crops grown, ...) and unlocks an achievement when a counter reaches its goal. Counters of
/// different things (crops, fruits, flowers, worlds, donations, outfit parts, tools) count each
/// thing once.
/// </summary>
public class AchievementsManager : Manager<AchievementsManager>
{
	#region Classes
	/// <summary>
	/// An achievement unlocked when its counter reaches the amount.
	/// </summary>
	[Serializable]
	public class AchievementGoal
	{
		[SerializeField] private string id = string.Empty;
		[SerializeField] private string counter = string.Empty;
		[SerializeField] private int amount = 1;

		public string ID { get { return id; } }
		public string Counter { get { return counter; } }
		public int Amount { get { return amount; } }
	}
	#endregion

	#region Fields
	[SerializeField] private List<AchievementGoal> goals = new List<AchievementGoal>();

	private Dictionary<string, int> counters = new Dictionary<string, int>();
	private Dictionary<string, List<string>> uniqueCounters = new Dictionary<string, List<string>>();
	private List<Achievement> achievements = new List<Achievement>();
	private List<string> achievedIDs = new List<string>();
	#endregion

	#region Initialization
	public override void Initialize()
	{
		base.Initialize();

		// Goals that share an ID get a single Achievement, which unlocks when the first of those
		// goals is reached; achievedIDs then skips the rest.
		achievements = goals.Select(g => g.ID).Distinct().Select(id => new Achievement(id)).ToList();
	}
	#endregion

	#region Handlers
	public void HandleGarbageCollected() { Count("GarbageCollected"); }
	public void HandleCropHarvested() { Count("CropsHarvested"); }
	public void HandleWeedRemoved() { Count("WeedsRemoved"); }
	public void HandleStoneRemoved() { Count("StonesRemoved"); }
	public void HandleChitChatRead() { Count("ChitChatsRead"); }
	public void HandleIntroduceAchievement() { Count("Introductions"); }

	/// <summary>
	/// With fromData only the goals are checked again, nothing is counted.
	/// </summary>
	public void HandleCollectAchievement(bool fromData)
	{
		// Rechecks the current count against the goals without adding to it.
		if (fromData)
			CheckGoals("Collected");
		else
			Count("Collected");
	}

	public void HandleDonateAchievement(ItemCollectableData.CollectableTypes collectableType, bool fromData)
	{
		// The counter name is "Donated" followed by the enum value's name, so each collectable
		// type has its own counter and its own goals.
		if (fromData)
			CheckGoals("Donated" + collectableType);
		else
			Count("Donated" + collectableType);
	}

	public void HandleEquipmentAction(ItemEquipmentData.Actions action, bool fromData)
	{
		// Goals are checked in both cases; on the counting path CountUnique has already checked
		// them, so this second pass finds nothing new.
		if (!fromData)
			CountUnique("EquipmentActions", action.ToString());
		CheckGoals("EquipmentActions");
	}

	public void HandleOutfitPart(ItemOutfitData outfitData, bool fromData)
	{
		if (!fromData)
			CountUnique("OutfitParts", outfitData.OutfitType.ToString());
		CheckGoals("OutfitParts");
	}

	public void HandleCropGrown(string id) { CountUnique("CropsGrown", id); }
	public void HandleFruitGrown(string id) { CountUnique("FruitsGrown", id); }
	public void HandleFlowerGrown(string id) { CountUnique("FlowersGrown", id); }
	public void HandleWorldVisited(World3D.Worlds world) { CountUnique("WorldsVisited", world.ToString()); }

	/// <summary>
	/// Adds the profit of a sale; a loss counts nothing.
	/// </summary>
	public void HandleStockMarketProfit(int profit)
	{
		if (profit.IsPositive())
			Count("StockMarketProfit", profit);
	}

	/// <summary>
	/// The platform's achievement list needs a signed-in player, which this build never has.
	/// </summary>
	public void ShowAchievementList()
	{
		Debug.Log(string.Format("[AchievementsManager] {0} of {1} achievements unlocked; no player is signed in to show the list.", achievedIDs.Count, achievements.Count));
	}
	#endregion

	#region Counting
	private int GetCount(string counter)
	{
		// A plain counter wins. Otherwise the size of the unique list is used, and a name found in
		// neither gives 0.
		int count;
		if (counters.TryGetValue(counter, out count))
			return count;

		List<string> unique;
		return uniqueCounters.TryGetValue(counter, out unique) ? unique.Count : 0;
	}

	private void Count(string counter, int amount = 1)
	{
		// Example: "CropsHarvested" at 4 plus 1 becomes 5, and a goal of 5 on that counter unlocks
		// right away.
		counters[counter] = GetCount(counter) + amount;
		CheckGoals(counter);
	}

	private void CountUnique(string counter, string id)
	{
		List<string> unique;
		if (!uniqueCounters.TryGetValue(counter, out unique))
		{
			unique = new List<string>();
			uniqueCounters.Add(counter, unique);
		}

		// Duplicate ids are ignored, so visiting the same world twice still leaves "WorldsVisited"
		// at 1, but goals are checked anyway.
		if (!unique.Contains(id))
			unique.Add(id);

		CheckGoals(counter);
	}

	private void CheckGoals(string counter)
	{
		int count = GetCount(counter);

		// The test is count >= Amount rather than equality, so a count that jumps past a goal
		// still unlocks it; for example, a profit of 300 meets a goal of 100. Goals whose ID is
		// already achieved are skipped.
		foreach (AchievementGoal goal in goals.FindAll(g => g.Counter == counter && count >= g.Amount && !achievedIDs.Contains(g.ID)))
		{
			achievedIDs.Add(goal.ID);

			// The id is recorded even if no Achievement exists for it, so that goal is not checked
			// again.
			Achievement achievement = achievements.Find(a => a.Id == goal.ID);
			if (achievement != null)
				achievement.Unlock();
		}
	}
	#endregion

	#region SaveData
	protected override void SetData()
	{
		// Both maps are cleared first, so counters that are absent from the save data do not carry
		// over from before.
		counters.Clear();
		foreach (DictionaryEntry entry in Manager<AchievementsManager>.saveData.GetHashtable("Counters"))
			counters[(string)entry.Key] = HandleData.StringToInt(0, entry.Value.ToString());

		uniqueCounters.Clear();
		foreach (DictionaryEntry entry in Manager<AchievementsManager>.saveData.GetHashtable("Unique"))
			uniqueCounters[(string)entry.Key] = entry.Value.ToArrayList().ToList<string>();

		achievedIDs = Manager<AchievementsManager>.saveData.GetArrayList("Achieved").ToList<string>();
		// Restored achievements are flagged through Achieved directly, without calling Unlock.
		achievements.HandleAction(a => achievedIDs.Contains(a.Id), a => a.Achieved = true);
	}

	public override void GetData(Hashtable data)
	{
		Hashtable counterData = new Hashtable();
		foreach (KeyValuePair<string, int> counter in counters)
			counterData.Set(counter.Key, counter.Value);

		Hashtable uniqueData = new Hashtable();
		foreach (KeyValuePair<string, List<string>> counter in uniqueCounters)
			uniqueData.Set(counter.Key, new ArrayList(counter.Value));

		// Each key is written only when it has content.
		Manager<AchievementsManager>.saveData.SetIf("Counters", counterData, counterData.Count > 0);
		Manager<AchievementsManager>.saveData.SetIf("Unique", uniqueData, uniqueData.Count > 0);
		Manager<AchievementsManager>.saveData.SetIf("Achieved", new ArrayList(achievedIDs), achievedIDs.IsFilled());

		// The base call comes last, after saveData holds all three entries.
		base.GetData(data);
	}
	#endregion
}
