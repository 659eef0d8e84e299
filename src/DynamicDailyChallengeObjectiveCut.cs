/*
 * Defines a daily challenge to cut trees, aimed at either one tree plant ID or any tree. It is
 * available whenever cutting equipment is usable. CreateObjective either picks a random filter
 * type and, for Specific, a random plant from the tree category, or restores both from the
 * FilterType and ID keys that GetData writes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DynamicDailyChallengeObjectiveCut : DynamicDailyChallengeObjective
{
	public enum FilterTypes
	{
		Specific,
		Category
	}

	[SerializeField, HideInInspector]
	protected int[] categoryAmountRange = new int[]
	{
		1,
		1
	};

	[SerializeField, HideInInspector]
	protected int categoryRoundFactor = 1;

	/// <summary>
	/// Chosen or restored in CreateObjective; matching, naming, badges and saving all branch on it.
	/// </summary>
	protected DynamicDailyChallengeObjectiveCut.FilterTypes filterType;

	protected string id = string.Empty;

	public override int Amount
	{
		get
		{
			return (this.filterType != DynamicDailyChallengeObjectiveCut.FilterTypes.Specific) ? this.GetAmount(this.categoryAmountRange, this.categoryRoundFactor) : this.GetAmount(this.specificAmountRange, this.specificRoundFactor);
		}
	}

	public override bool IsAvailable
	{
		get
		{
			return base.IsEquipmentUsable(ItemEquipmentData.Actions.Cutting);
		}
	}

	public override bool IsValid(Hashtable saveData)
	{
		// Any saved type other than Specific passes. A Specific save is valid only while its ID
		// still names a plant in the tree category.
		return (DynamicDailyChallengeObjectiveCut.FilterTypes)HandleData.StringToInt(0, saveData.Get("FilterType")) != DynamicDailyChallengeObjectiveCut.FilterTypes.Specific || Manager<GameManager>.Instance.PlantSystem.Categories[PlantData.Categories.Tree].Find((Plant p) => p.ID == saveData.Get("ID")) != null;
	}

	protected override void CreateObjective(Hashtable saveData = null)
	{
		base.CreateObjective(null);
		// Unlike the item objectives, the filter type is drawn from all enum values with no
		// per-type candidate check.
		this.filterType = ((!saveData.IsFilled()) ? new List<DynamicDailyChallengeObjectiveCut.FilterTypes>(Enum.GetValues(typeof(DynamicDailyChallengeObjectiveCut.FilterTypes)) as DynamicDailyChallengeObjectiveCut.FilterTypes[]).RandomEntry<DynamicDailyChallengeObjectiveCut.FilterTypes>() : ((DynamicDailyChallengeObjectiveCut.FilterTypes)HandleData.StringToInt(0, saveData.Get("FilterType"))));
		if (this.filterType == DynamicDailyChallengeObjectiveCut.FilterTypes.Specific)
		{
			// The random tree comes straight from the plant system's tree category and needs no
			// cached candidate list.
			this.id = (saveData.IsFilled() ? saveData.Get("ID") : Manager<GameManager>.Instance.PlantSystem.Categories[PlantData.Categories.Tree].RandomEntry<Plant>().ID);
		}
	}

	public override void Activate(bool fromData)
	{
		base.Activate(fromData);
		if (this.filterType == DynamicDailyChallengeObjectiveCut.FilterTypes.Specific)
		{
			// For a specific tree, the tree child object of its last growth stage is stored in
			// requiredGameObject and deactivated. This runs on restore as well as on fresh
			// activation, and UpdateBadge later passes the object to the badge.
			this.requiredGameObject = Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.id].Component.LastStage.TreeData.TreeChildWithoutShadow;
			this.requiredGameObject.gameObject.SetActive(false);
		}
	}

	public override bool IsMatch(Entity entity)
	{
		// Entities without a plant never match.
		if (entity.Plant == null)
		{
			return false;
		}
		if (this.filterType == DynamicDailyChallengeObjectiveCut.FilterTypes.Specific)
		{
			return entity.Plant.Data.ID == this.id;
		}
		if (this.filterType != DynamicDailyChallengeObjectiveCut.FilterTypes.Category)
		{
			return base.IsMatch(entity);
		}
		// Category mode counts any plant in the tree category.
		return entity.Plant.Data.Category == PlantData.Categories.Tree;
	}

	public override void UpdateBadge(DailyChallengeBadge dailyChallengeBadge)
	{
		switch (this.filterType)
		{
		case DynamicDailyChallengeObjectiveCut.FilterTypes.Specific:
			dailyChallengeBadge.UpdateObject(Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.id].Component.LastStage.TransformData, this.requiredGameObject);
			break;
		case DynamicDailyChallengeObjectiveCut.FilterTypes.Category:
			// Category badges use a fixed key instead of data from one plant.
			dailyChallengeBadge.UpdateObject("CutTree");
			break;
		}
	}

	public override string TargetId
	{
		get
		{
			switch (this.filterType)
			{
			case DynamicDailyChallengeObjectiveCut.FilterTypes.Specific:
				// A plant ID missing from the resources gives an empty name.
				return (!Manager<GameManager>.Instance.PlantSystem.Resources.Objects.ContainsKey(this.id)) ? string.Empty : Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.id].Component.LocalizedDisplayName;
			case DynamicDailyChallengeObjectiveCut.FilterTypes.Category:
				// Category targets are named from the Tree enum value, in lower case.
				return PlantData.Categories.Tree.ToString().ToLower();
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
			case DynamicDailyChallengeObjectiveCut.FilterTypes.Specific:
				return (!Manager<GameManager>.Instance.PlantSystem.Resources.Objects.ContainsKey(this.id)) ? string.Empty : Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.id].Component.LocalizedDisplayNamePlural;
			case DynamicDailyChallengeObjectiveCut.FilterTypes.Category:
				return PlantData.Categories.Tree.ToString().ToLower().Pluralize(2);
			default:
				return base.TargetPlural;
			}
		}
	}

	public override bool CanBeViewed
	{
		get
		{
			// The same catalogue tab is checked whatever the filter type.
			return base.HasCatalogueTab("Consumption,Fruit");
		}
	}

	public override void HandleView()
	{
		base.FocusInCatalogue();
	}

	public override Hashtable GetData()
	{
		this.saveData.Set("FilterType", (int)this.filterType);
		// Only Specific needs ID; Category always means trees, so it stores nothing more.
		this.saveData.SetIf("ID", this.id, this.filterType == DynamicDailyChallengeObjectiveCut.FilterTypes.Specific);
		return base.GetData();
	}
}
