/*
 * Defines a daily challenge to decorate with items, aimed at either one item ID or one item
 * category. Candidates are purchasable items whose current stage is decoratable. IsAvailable tries
 * the filter types in random order and caches the candidate list of the first type that has any.
 * CreateObjective either draws from that cache or restores the target from the FilterType, ID and
 * Category keys that GetData writes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DynamicDailyChallengeObjectiveDecorate : DynamicDailyChallengeObjective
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

	[HideInInspector, SerializeField]
	protected int categoryRoundFactor = 1;

	/// <summary>
	/// Written by HasAvailableFilterType or by CreateObjective from save data; all target-specific
	/// members branch on it.
	/// </summary>
	protected DynamicDailyChallengeObjectiveDecorate.FilterTypes filterType;

	protected string id = string.Empty;

	/// <summary>
	/// Candidate caches. IsFilterTypeAvailable or IsValid must fill the one for the current filter
	/// type before CreateObjective runs without save data.
	/// </summary>
	private List<Item> availableItems;

	private List<DynamicQuestCategory> availableCategories;

	private ItemCategoryData category = new ItemCategoryData();

	/// <summary>
	/// An item qualifies only if it passes this purchase check and its current stage can be
	/// decorated.
	/// </summary>
	private Predicate<Item> match = (Item i) => i.Data.IsPurchasable(false, true, true, false) && i.CurrentStage.IsDecoratable;

	public override int Amount
	{
		get
		{
			// Specific and Category targets draw from separate amount ranges and round factors.
			return (this.filterType != DynamicDailyChallengeObjectiveDecorate.FilterTypes.Specific) ? this.GetAmount(this.categoryAmountRange, this.categoryRoundFactor) : this.GetAmount(this.specificAmountRange, this.specificRoundFactor);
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
		// A saved type outside the enum is rejected. Otherwise the saved ID or category path must
		// still match a current candidate.
		DynamicDailyChallengeObjectiveDecorate.FilterTypes savedFilterType = (DynamicDailyChallengeObjectiveDecorate.FilterTypes)((int)HandleData.StringToInt(0, saveData.Get("FilterType")));
		if (savedFilterType == DynamicDailyChallengeObjectiveDecorate.FilterTypes.Specific)
		{
			this.availableItems = base.GetAvailableItemIds(this.match, this.categories);
			return this.availableItems.IsFilled<Item>() && this.availableItems.Find((Item i) => i.ID == saveData.Get("ID")) != null;
		}
		if (savedFilterType != DynamicDailyChallengeObjectiveDecorate.FilterTypes.Category)
		{
			return false;
		}
		ItemCategoryData itemCategoryData = new ItemCategoryData(saveData.Get("Category"));
		this.availableCategories = base.GetAvailableItemCategories(this.match, this.categories);
		return this.availableCategories.IsFilled<DynamicQuestCategory>() && this.availableCategories.Find((DynamicQuestCategory c) => c.Path == itemCategoryData.Path) != null;
	}

	/// <summary>
	/// Draws filter types at random and drops each one that has no candidates. It returns true at
	/// the first type that has some, and false once the list is empty.
	/// </summary>
	private bool HasAvailableFilterType
	{
		get
		{
			List<DynamicDailyChallengeObjectiveDecorate.FilterTypes> list = new List<DynamicDailyChallengeObjectiveDecorate.FilterTypes>(Enum.GetValues(typeof(DynamicDailyChallengeObjectiveDecorate.FilterTypes)) as DynamicDailyChallengeObjectiveDecorate.FilterTypes[]);
			while (list.IsFilled<DynamicDailyChallengeObjectiveDecorate.FilterTypes>())
			{
				this.filterType = list.RandomEntry<DynamicDailyChallengeObjectiveDecorate.FilterTypes>();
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
	/// Assigning inside the test keeps the fetched list for CreateObjective to draw from.
	/// </summary>
	private bool IsFilterTypeAvailable
	{
		get
		{
			switch (this.filterType)
			{
			case DynamicDailyChallengeObjectiveDecorate.FilterTypes.Specific:
				return (this.availableItems = base.GetAvailableItemIds(this.match, this.categories)).IsFilled<Item>();
			case DynamicDailyChallengeObjectiveDecorate.FilterTypes.Category:
				return (this.availableCategories = base.GetAvailableItemCategories(this.match, this.categories)).IsFilled<DynamicQuestCategory>();
			default:
				return false;
			}
		}
	}

	protected override void CreateObjective(Hashtable saveData = null)
	{
		base.CreateObjective(null);
		// Save data overrides the filter type. Without it, the type left by the availability check
		// is used.
		if (saveData.IsFilled())
		{
			this.filterType = (DynamicDailyChallengeObjectiveDecorate.FilterTypes)((int)HandleData.StringToInt(0, saveData.Get("FilterType")));
		}
		switch (this.filterType)
		{
		case DynamicDailyChallengeObjectiveDecorate.FilterTypes.Specific:
			// A fresh Specific objective draws its ID from availableItems, so IsAvailable must
			// have succeeded for this type first.
			this.id = (saveData.IsFilled() ? saveData.Get("ID") : base.GetRandomItemId(this.availableItems));
			break;
		case DynamicDailyChallengeObjectiveDecorate.FilterTypes.Category:
			this.category = ((!saveData.IsFilled()) ? base.GetRandomItemCategory(this.availableCategories, this.categories) : new ItemCategoryData(saveData.Get("Category")));
			break;
		}
	}

	public override bool IsMatch(Entity entity)
	{
		// Non-item entities never match, and an unknown filter type defers to the base match.
		if (entity.Item == null)
		{
			return false;
		}
		if (this.filterType == DynamicDailyChallengeObjectiveDecorate.FilterTypes.Specific)
		{
			return entity.Item.Data.ID == this.id;
		}
		if (this.filterType != DynamicDailyChallengeObjectiveDecorate.FilterTypes.Category)
		{
			return base.IsMatch(entity);
		}
		return this.category.IsMatch(entity.Item);
	}

	public override void UpdateBadge(DailyChallengeBadge dailyChallengeBadge)
	{
		switch (this.filterType)
		{
		case DynamicDailyChallengeObjectiveDecorate.FilterTypes.Specific:
			dailyChallengeBadge.UpdateObject(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[this.id].Component);
			break;
		case DynamicDailyChallengeObjectiveDecorate.FilterTypes.Category:
			// The badge shows the deepest segment of the category path.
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
			case DynamicDailyChallengeObjectiveDecorate.FilterTypes.Specific:
				// An unknown ID gives an empty display name instead of a failed lookup.
				return (!Manager<GameManager>.Instance.ItemSystem.Resources.Objects.ContainsKey(this.id)) ? string.Empty : Manager<GameManager>.Instance.ItemSystem.Resources.Objects[this.id].Component.LocalizedDisplayName;
			case DynamicDailyChallengeObjectiveDecorate.FilterTypes.Category:
				// Category targets are named by their last path segment, in lower case.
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
			case DynamicDailyChallengeObjectiveDecorate.FilterTypes.Specific:
				return (!Manager<GameManager>.Instance.ItemSystem.Resources.Objects.ContainsKey(this.id)) ? string.Empty : Manager<GameManager>.Instance.ItemSystem.Resources.Objects[this.id].Component.LocalizedDisplayNamePlural;
			case DynamicDailyChallengeObjectiveDecorate.FilterTypes.Category:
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
			// A specific item is viewable if it has a catalogue entry; a category is viewable if
			// its path has a catalogue tab.
			return (this.filterType != DynamicDailyChallengeObjectiveDecorate.FilterTypes.Specific) ? base.HasCatalogueTab(this.category.Path) : base.HasCatalogueItem(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[this.id].Component);
		}
	}

	public override void HandleView()
	{
		base.FocusInCatalogue();
	}

	public override Hashtable GetData()
	{
		// Each filter type saves only its own key, and these are the keys IsValid and
		// CreateObjective read back.
		this.saveData.Set("FilterType", (int)this.filterType);
		this.saveData.SetIf("ID", this.id, this.filterType == DynamicDailyChallengeObjectiveDecorate.FilterTypes.Specific);
		this.saveData.SetIf("Category", this.category.Path, this.filterType == DynamicDailyChallengeObjectiveDecorate.FilterTypes.Category);
		return base.GetData();
	}
}
