using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The system of the plants: crops, flowers, trees, stumps and weeds. Besides placing and saving
/// them it groups the plant types by category and knows each tree's starting fruit.
/// </summary>
public class PlantSystem : ObjectSystem<Plant>
{
	#region Variables
	/// <summary>
	/// Weeds grown per day away, up to the maximum at once.
	/// </summary>
	private const int WEEDS_PER_DAY = 2;
	private const int MAX_WEEDS = 20;
	/// <summary>
	/// Trees and weeds growing on a new island.
	/// </summary>
	private const int NEW_GAME_TREES = 8;
	private const int NEW_GAME_WEEDS = 10;

	private Dictionary<PlantData.Categories, List<Plant>> categories = new Dictionary<PlantData.Categories, List<Plant>>();
	private Dictionary<string, string> startingFruit = new Dictionary<string, string>();
	private bool grownOnIsland;
	#endregion

	#region Properties
	/// <summary>
	/// The plant types (resource components) of each category.
	/// </summary>
	public Dictionary<PlantData.Categories, List<Plant>> Categories
	{
		get { return categories; }
	}

	/// <summary>
	/// The fruit a new tree of each tree type starts with, by plant ID.
	/// </summary>
	public Dictionary<string, string> StartingFruit
	{
		get { return startingFruit; }
	}
	#endregion

	#region Functions
	public override void Initialize(ObjectResources<Plant> _resources)
	{
		base.Initialize(_resources);

		categories.Clear();
		foreach (PlantData.Categories category in Enum.GetValues(typeof(PlantData.Categories)))
		{
			categories.Add(category, new List<Plant>());
		}

		startingFruit.Clear();
		foreach (ObjectResourceData<Plant> data in resources.Objects.Values)
		{
			categories[data.Component.Data.Category].Add(data.Component);

			// A tree's starting fruit is the fruit its last stage carries in the prefab.
			if (data.Component.Data.Category == PlantData.Categories.Tree)
			{
				FruitTree fruitTree = data.Component.LastStage.TreeData.TreeChild != null ? data.Component.LastStage.TreeData.TreeChild.GetComponent<FruitTree>() : null;
				if (fruitTree != null)
				{
					startingFruit.Set(data.ID, fruitTree.FruitType);
				}
			}
		}
	}

	/// <summary>
	/// How many placed plants there are of each plant ID within the given categories.
	/// </summary>
	public Dictionary<string, int> GetPlants(List<PlantData.Categories> _categories)
	{
		Dictionary<string, int> counts = new Dictionary<string, int>();

		foreach (Plant plant in objects)
		{
			if (_categories.IsEmpty() || _categories.Contains(plant.Data.Category))
			{
				counts.Set(plant.ID, counts.Get(plant.ID) + 1);
			}
		}
		return counts;
	}

	/// <summary>
	/// The plant types of the given categories (all categories when none are given) that match.
	/// </summary>
	public List<Plant> GetPlants(Predicate<Plant> match, List<PlantData.Categories> _categories)
	{
		List<Plant> plants = new List<Plant>();

		foreach (KeyValuePair<PlantData.Categories, List<Plant>> pair in categories)
		{
			if (_categories.IsEmpty() || _categories.Contains(pair.Key))
			{
				plants.AddRange(pair.Value.FindAll(match));
			}
		}
		return plants;
	}

	/// <summary>
	/// How many placed plants there are of each of the given categories; categories without any
	/// are left out.
	/// </summary>
	public Dictionary<PlantData.Categories, int> GetCategories(List<PlantData.Categories> _categories)
	{
		Dictionary<PlantData.Categories, int> counts = new Dictionary<PlantData.Categories, int>();

		foreach (Plant plant in objects)
		{
			if (_categories.IsEmpty() || _categories.Contains(plant.Data.Category))
			{
				counts.Set(plant.Data.Category, counts.Get(plant.Data.Category) + 1);
			}
		}
		return counts;
	}

	/// <summary>
	/// The categories (of the given ones, or all) that have at least one matching plant type.
	/// </summary>
	public List<PlantData.Categories> GetCategories(Predicate<Plant> match, List<PlantData.Categories> _categories)
	{
		List<PlantData.Categories> found = new List<PlantData.Categories>();

		foreach (KeyValuePair<PlantData.Categories, List<Plant>> pair in categories)
		{
			if ((_categories.IsEmpty() || _categories.Contains(pair.Key)) && pair.Value.Exists(match))
			{
				found.Add(pair.Key);
			}
		}
		return found;
	}

	/// <summary>
	/// A new island has grown trees and weeds on its grass.
	/// </summary>
	public override void NewGame()
	{
		grownOnIsland = true;
		SpawnOnIsland(categories[PlantData.Categories.Tree].ConvertAll(p => p.ID), NEW_GAME_TREES);
		grownOnIsland = false;
		SpawnOnIsland(categories[PlantData.Categories.Weed].ConvertAll(p => p.ID), NEW_GAME_WEEDS);
	}

	public override Plant CreateObject(string id, int x, int z, int layer = 0, bool fromData = false)
	{
		Plant plant = base.CreateObject(id, x, z, layer, fromData);

		if (plant != null && !fromData)
		{
			// The island's own trees stand full grown.
			if (grownOnIsland)
			{
				plant.GrowthIndex = plant.Data.Stages.Count - 1;
			}
			plant.UpdatePlant();
		}
		return plant;
	}

	/// <summary>
	/// Weeds grow on free ground of the island while the player is away: WEEDS_PER_DAY for each
	/// day, while fewer than MAX_WEEDS stand.
	/// </summary>
	public override void HandleInactivity()
	{
		if (TimeData.IsToday(HandleData.LastLoadDate) || categories[PlantData.Categories.Weed].IsEmpty())
		{
			return;
		}

		int days = TimeData.GetDaysElapsed(HandleData.LastLoadDate, TimeData.DateAndTime);
		int weeds = objects.FindAll(p => p.Data.Category == PlantData.Categories.Weed).Count;
		int amount = Mathf.Min(days * WEEDS_PER_DAY, MAX_WEEDS - weeds);

		SpawnOnIsland(categories[PlantData.Categories.Weed].ConvertAll(p => p.ID), amount);
	}
	#endregion
}
