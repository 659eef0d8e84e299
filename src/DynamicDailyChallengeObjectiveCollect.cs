/*
 * Defines a daily challenge to collect items, aimed at either one item ID or one item category.
 * IsAvailable picks a filter type at random that still has candidates and caches that candidate
 * list. When CreateObjective gets no save data, it draws its target from that cache. IsValid and
 * CreateObjective otherwise read back the FilterType, ID and Category keys that GetData writes. On
 * fresh activation, progress starts from matching items already in a collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DynamicDailyChallengeObjectiveCollect : DynamicDailyChallengeObjective
{
	public enum FilterTypes
	{
		Specific,
		Category
	}

	[SerializeField]
	protected List<ItemCategoryData> categories = new List<ItemCategoryData>();

	[HideInInspector, SerializeField]
	protected int[] categoryAmountRange = new int[]
	{
		1,
		1
	};

	[SerializeField, HideInInspector]
	protected int categoryRoundFactor = 1;

	/// <summary>
	/// Set either by HasAvailableFilterType during the availability check or from save data in
	/// CreateObjective; almost every member below branches on it.
	/// </summary>
	protected DynamicDailyChallengeObjectiveCollect.FilterTypes filterType;

	protected string id = string.Empty;

	/// <summary>
	/// Filled by IsFilterTypeAvailable or IsValid. CreateObjective draws a random target from these
	/// lists only when it gets no save data, so they must be filled before that call.
	/// </summary>
	private List<Item> availableItems;

	private List<DynamicQuestCategory> availableCategories;

	private ItemCategoryData category = new ItemCategoryData();

	/// <summary>
	/// Only collectable items become candidates for either filter type.
	/// </summary>
	private Predicate<Item> match = (Item i) => i.Data.IsCollectable;

	public override int Amount
	{
		get
		{
			// Category and Specific targets each have their own amount range and round factor.
			return (this.filterType != DynamicDailyChallengeObjectiveCollect.FilterTypes.Specific) ? this.GetAmount(this.categoryAmountRange, this.categoryRoundFactor) : this.GetAmount(this.specificAmountRange, this.specificRoundFactor);
		}
	}

	public override bool IsAvailable
	{
		get
		{
			return this.HasAvailableFilterType;
		}
	}

	public override bool IsValid(Hashtable saveData)
	{
		// A FilterType outside the enum makes the save invalid. Otherwise the saved ID, or the
		// saved category path, must still be among the current candidates.
		DynamicDailyChallengeObjectiveCollect.FilterTypes savedFilterType = (DynamicDailyChallengeObjectiveCollect.FilterTypes)((int)HandleData.StringToInt(0, saveData.Get("FilterType")));
		if (savedFilterType == DynamicDailyChallengeObjectiveCollect.FilterTypes.Specific)
		{
			this.availableItems = base.GetAvailableItemIds(this.match, this.categories);
			return this.availableItems.IsFilled<Item>() && this.availableItems.Find((Item i) => i.ID == saveData.Get("ID")) != null;
		}
		if (savedFilterType != DynamicDailyChallengeObjectiveCollect.FilterTypes.Category)
		{
			return false;
		}
		ItemCategoryData itemCategoryData = new ItemCategoryData(saveData.Get("Category"));
		this.availableCategories = base.GetAvailableItemCategories(this.match, this.categories);
		return this.availableCategories.IsFilled<DynamicQuestCategory>() && this.availableCategories.Find((DynamicQuestCategory c) => c.Path == itemCategoryData.Path) != null;
	}

	/// <summary>
	/// Tries filter types in random order without repeats: a type with no candidates is removed and
	/// another is drawn, so with two types at most two checks run. It returns false only when
	/// neither type has candidates, and filterType is then left at the last type tried.
	/// </summary>
	private bool HasAvailableFilterType
	{
		get
		{
			List<DynamicDailyChallengeObjectiveCollect.FilterTypes> list = new List<DynamicDailyChallengeObjectiveCollect.FilterTypes>(Enum.GetValues(typeof(DynamicDailyChallengeObjectiveCollect.FilterTypes)) as DynamicDailyChallengeObjectiveCollect.FilterTypes[]);
			while (list.IsFilled<DynamicDailyChallengeObjectiveCollect.FilterTypes>())
			{
				this.filterType = list.RandomEntry<DynamicDailyChallengeObjectiveCollect.FilterTypes>();
				if (this.IsFilterTypeAvailable)
				{
					return true;
				}
				list.Remove(this.filterType);
			}
			return false;
		}
	}

	/// <summary>
	/// Besides the test, this stores the fetched list in availableItems or availableCategories,
	/// which CreateObjective later uses.
	/// </summary>
	private bool IsFilterTypeAvailable
	{
		get
		{
			switch (this.filterType)
			{
			case DynamicDailyChallengeObjectiveCollect.FilterTypes.Specific:
				return (this.availableItems = base.GetAvailableItemIds(this.match, this.categories)).IsFilled<Item>();
			case DynamicDailyChallengeObjectiveCollect.FilterTypes.Category:
				return (this.availableCategories = base.GetAvailableItemCategories(this.match, this.categories)).IsFilled<DynamicQuestCategory>();
			default:
				return false;
			}
		}
	}

	protected override void CreateObjective(Hashtable saveData = null)
	{
		base.CreateObjective(null);
		// With save data the filter type comes from the save; without it, filterType keeps the
		// value HasAvailableFilterType chose.
		if (saveData.IsFilled())
		{
			this.filterType = (DynamicDailyChallengeObjectiveCollect.FilterTypes)((int)HandleData.StringToInt(0, saveData.Get("FilterType")));
		}
		switch (this.filterType)
		{
		case DynamicDailyChallengeObjectiveCollect.FilterTypes.Specific:
			this.id = (saveData.IsFilled() ? saveData.Get("ID") : base.GetRandomItemId(this.availableItems));
			break;
		case DynamicDailyChallengeObjectiveCollect.FilterTypes.Category:
			this.category = ((!saveData.IsFilled()) ? base.GetRandomItemCategory(this.availableCategories, this.categories) : new ItemCategoryData(saveData.Get("Category")));
			break;
		}
	}

	public override void Activate(bool fromData)
	{
		base.Activate(fromData);
		// A restored objective skips the seeding below.
		if (fromData)
		{
			return;
		}
		// Category targets count matches in the inventory. Specific targets count matches in the
		// collection that the target item's own data refers to.
		ItemCollection itemCollection = (this.filterType != DynamicDailyChallengeObjectiveCollect.FilterTypes.Specific) ? Manager<GameManager>.Instance.ItemSystem.Inventory : Manager<GameManager>.Instance.ItemSystem.Resources.Objects[this.id].Component.Data.Collection;
		itemCollection.Objects.HandleAction((Item i) => this.IsMatch(i), delegate(Item i)
		{
			// Each matching item adds the count its current stage reports through EffectiveStacks.
			this.Add(i.CurrentStage.InventoryData.EffectiveStacks(), i);
		});
	}

	public override bool IsMatch(Entity entity)
	{
		// Entities without an item never match, and a filter type outside the enum falls back to
		// the base match.
		if (entity.Item == null)
		{
			return false;
		}
		if (this.filterType == DynamicDailyChallengeObjectiveCollect.FilterTypes.Specific)
		{
			return entity.Item.Data.ID == this.id;
		}
		if (this.filterType != DynamicDailyChallengeObjectiveCollect.FilterTypes.Category)
		{
			return base.IsMatch(entity);
		}
		return this.category.IsMatch(entity.Item);
	}

	public override void UpdateBadge(DailyChallengeBadge dailyChallengeBadge)
	{
		switch (this.filterType)
		{
		case DynamicDailyChallengeObjectiveCollect.FilterTypes.Specific:
			dailyChallengeBadge.UpdateObject(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[this.id].Component);
			break;
		case DynamicDailyChallengeObjectiveCollect.FilterTypes.Category:
			// The badge is keyed by the last segment of the category path.
			dailyChallengeBadge.UpdateObject(this.category.GetCategories().Last<string>());
			break;
		}
	}

	public override string TargetId
	{
		get
		{
			switch (this.filterType)
			{
			case DynamicDailyChallengeObjectiveCollect.FilterTypes.Specific:
				// An ID missing from the item resources gives an empty name instead of a failed
				// lookup.
				return (!Manager<GameManager>.Instance.ItemSystem.Resources.Objects.ContainsKey(this.id)) ? string.Empty : Manager<GameManager>.Instance.ItemSystem.Resources.Objects[this.id].Component.LocalizedDisplayName;
			case DynamicDailyChallengeObjectiveCollect.FilterTypes.Category:
				// Category targets are named by the last path segment, in lower case.
				return this.category.GetCategories().Last<string>().ToLower();
			default:
				return base.TargetId;
			}
		}
	}

	public override string TargetPlural
	{
		get
		{
			switch (this.filterType)
			{
			case DynamicDailyChallengeObjectiveCollect.FilterTypes.Specific:
				return (!Manager<GameManager>.Instance.ItemSystem.Resources.Objects.ContainsKey(this.id)) ? string.Empty : Manager<GameManager>.Instance.ItemSystem.Resources.Objects[this.id].Component.LocalizedDisplayNamePlural;
			case DynamicDailyChallengeObjectiveCollect.FilterTypes.Category:
				return this.category.GetCategories().Last<string>().ToLower().Pluralize(2);
			default:
				return base.TargetPlural;
			}
		}
	}

	public override bool CanBeViewed
	{
		get
		{
			// Specific targets need a catalogue entry for the item; category targets need the
			// catalogue tab at the category path.
			return (this.filterType != DynamicDailyChallengeObjectiveCollect.FilterTypes.Specific) ? base.HasCatalogueTab(this.category.Path) : base.HasCatalogueItem(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[this.id].Component);
		}
	}

	public override void HandleView()
	{
		base.FocusInCatalogue();
	}

	public override Hashtable GetData()
	{
		// ID and Category are written only for their own filter type, and these are the keys
		// IsValid and CreateObjective read back.
		this.saveData.Set("FilterType", (int)this.filterType);
		this.saveData.SetIf("ID", this.id, this.filterType == DynamicDailyChallengeObjectiveCollect.FilterTypes.Specific);
		this.saveData.SetIf("Category", this.category.Path, this.filterType == DynamicDailyChallengeObjectiveCollect.FilterTypes.Category);
		return base.GetData();
	}
}
