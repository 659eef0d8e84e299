/*
 * Builds harvest objectives that target either the crop category or one purchasable crop, with an
 * amount rolled from one of two ranges. Availability first needs usable ploughing equipment, then
 * defers to the base checks. IsSpecificAvailable and FilterTypeHandled refresh the availablePlants
 * cache, and CreateObjective picks a random plant from it, so one of them must run before an
 * objective is created without data. GetData writes Amount, FilterType and, for specific
 * objectives, PlantID, which are the keys CreateObjective reads back when rebuilding from saved
 * data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class DynamicObjectiveHarvest : DynamicObjective
{
	/// <summary>
	/// Unity's integer Random.Range excludes its upper bound, so the default {1, 2} always rolls 1.
	/// </summary>
	[SerializeField]
	private int[] specificAmountRange = new int[] { 1, 2 };
	[SerializeField]
	private int[] categoryAmountRange = new int[] { 1, 5 };

	/// <summary>
	/// Purchasable crops, cached by IsSpecificAvailable or FilterTypeHandled and used by
	/// CreateObjective.
	/// </summary>
	private List<Plant> availablePlants;

	private Predicate<Plant> match = (Plant p) => {
		return p.IsPurchasable;
	};

	// JSON

	public int[] SpecificAmountRange {
		get { return specificAmountRange; }
		set { specificAmountRange = value; }
	}

	public int[] CategoryAmountRange {
		get { return categoryAmountRange; }
		set { categoryAmountRange = value; }
	}

	public int Amount {
		get {
			// This is rolled again on every read, so two reads can differ; with the default ranges
			// a category goal is 1 to 4 and a specific goal is 1.
			return filterType == Objective.FilterTypes.Category ? UnityEngine.Random.Range(categoryAmountRange[0], categoryAmountRange[1]) : UnityEngine.Random.Range(specificAmountRange[0], specificAmountRange[1]);
		}
	}

	public override bool IsAvailable(NPC.NPCType npcType = NPC.NPCType.None)
	{
		if(!IsEquipmentUsable(ItemEquipmentData.Actions.Ploughing))
		{
			return false;
		}

		return base.IsAvailable(npcType);
	}

	protected override bool IsSpecificAvailable(Hashtable data)
	{
		availablePlants = Manager<GameManager>.Instance.PlantSystem.Categories[PlantData.Categories.Crop].FindAll(match);
		
		// Fails when no purchasable crop exists or when the saved PlantID is not among them.
		return availablePlants.IsFilled() && availablePlants.Find(p => p.ID == data.Get("PlantID")) != null;
	}

	// Create

	protected override bool FilterTypeHandled(Objective.FilterTypes _filterType)
	{
		// The result depends on the configured filterType field: Category is always accepted, and
		// Specific only when at least one purchasable crop exists, with the list found kept for
		// CreateObjective.
		switch(filterType)
		{
		case Objective.FilterTypes.Category:
		return true;
		case Objective.FilterTypes.Specific:
		return (availablePlants = Manager<GameManager>.Instance.PlantSystem.Categories[PlantData.Categories.Crop].FindAll(match)).IsFilled();
		default:
		return false;
		}
	}

	public override Objective CreateObjective(Hashtable data = null)
	{
		objective = base.CreateObjective(data);

		objective.FilterType = (Objective.FilterTypes)(data != null ? HandleData.StringToInt(0, data.Get("FilterType")) : (int)filterType);
		objective.Amount = data != null ? HandleData.StringToInt(0, data.Get("Amount")) : Amount;

		switch(objective.FilterType)
		{
		case Objective.FilterTypes.Specific:
		// Without data this draws from availablePlants, which only FilterTypeHandled or
		// IsSpecificAvailable set.
		objective.ID = data != null ? data.Get("PlantID") : availablePlants.RandomEntry().ID;
		break;
		}

		return objective;
	}

	// Target

	public override string TargetID()
	{
		switch(objective.FilterType)
		{
		case Objective.FilterTypes.Specific:
			// Goes from the plant to its last stage's ResourceID and shows that item's localized
			// name, so the target names the harvested product rather than the plant.
			return Manager<GameManager>.Instance.ItemSystem.Resources.Objects[Manager<GameManager>.Instance.PlantSystem.Resources.Objects[objective.ID].Component.LastStage.ResourceID].Component.LocalizedDisplayName;
		case Objective.FilterTypes.Category:
		return PlantData.Categories.Crop.ToString().ToLower();
		default:
		return string.Empty;
		}
	}

	public override string TargetPlural()
	{
		switch(objective.FilterType)
		{
		case Objective.FilterTypes.Specific:
			return Manager<GameManager>.Instance.ItemSystem.Resources.Objects[Manager<GameManager>.Instance.PlantSystem.Resources.Objects[objective.ID].Component.LastStage.ResourceID].Component.LocalizedDisplayNamePlural;
		case Objective.FilterTypes.Category:
		return PlantData.Categories.Crop.ToString().ToLower().Pluralize(2);
		default:
		return string.Empty;
		}
	}

	// XML - JSON

	public override Hashtable GetData()
	{
		saveData.Set("Amount", objective.Amount);
		saveData.Set("FilterType", (int)objective.FilterType);
		saveData.SetIf("PlantID", objective.ID, objective.FilterType == Objective.FilterTypes.Specific);

		return base.GetData();
	}
}
