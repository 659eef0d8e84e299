/*
 * Defines a daily challenge objective to destroy either one specific plant or any target from an
 * entity or plant category. IsAvailable checks two equipment actions, then picks a filter type at
 * random. The check for that type fills the cached dictionaries and prunes possibleTypes. Without
 * save data, CreateObjective draws its target from those caches, so IsAvailable must run first.
 * GetData writes the type, filter and target under the keys that IsValid and CreateObjective read
 * back.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using CustomExtensions;

public class DynamicDailyChallengeObjectiveDestroy: DynamicDailyChallengeObjective
{
  public enum FilterTypes
  {
    Specific, 

    Category
  }

  /// <summary>
  /// Entity types a category challenge may draw from. IsFilterTypeAvailable removes any type whose
  /// categories are empty and adds a type back only once the list is empty, so this serialized list
  /// changes at runtime.
  /// </summary>
  [SerializeField]
  private List<Entity.Types> possibleTypes = new List<Entity.Types>
  {
    Entity.Types.Entity,
    Entity.Types.Plant
  };

  [SerializeField]
  private List<Entity.Categories> entityCategories = new List<Entity.Categories>
  {
    Entity.Categories.Rock,
    Entity.Categories.Cobweb
  };

  [SerializeField]
  private List<PlantData.Categories> plantCategories = new List<PlantData.Categories>();

  [HideInInspector]
  [SerializeField]
  protected int[] categoryAmountRange = new int[2] { 1, 1 };

  [HideInInspector]
  [SerializeField]
  protected int categoryRoundFactor = 1;

  protected FilterTypes filterType;

  protected string id = string.Empty;

  private Entity.Types type;

  private Entity.Categories entityCategory = Entity.Categories.Rock;

  private PlantData.Categories plantCategory;

  /// <summary>
  /// Filled by IsFilterTypeAvailable or IsValid. Each available category maps to a count that
  /// CreateObjective applies to amount.
  /// </summary>
  private Dictionary<Entity.Categories, int> availableEntityCategories;

  /// <summary>
  /// Plant IDs and their counts from PlantSystem.GetPlants, filtered by plantCategories. The keys
  /// are the pool for a specific target.
  /// </summary>
  private Dictionary<string, int> availablePlants = new Dictionary<string, int>();

  private Dictionary<PlantData.Categories, int> availablePlantCategories;

  public override int Amount { get { return filterType == FilterTypes.Specific ? GetAmount(specificAmountRange, specificRoundFactor) : GetAmount(categoryAmountRange, categoryRoundFactor); } }

  public override bool IsAvailable
  {
    get
    {
      if (!IsEquipmentUsable(ItemEquipmentData.Actions.Cleaning))
      {
        return false;
      }
      if (!IsEquipmentUsable(ItemEquipmentData.Actions.Damaging))
      {
        return false;
      }
      return HasAvailableFilterType;
    }
  }

  public override bool IsValid(Hashtable saveData)
  {
    // Restores the saved filter and checks that its stored target is still offered by the current
    // plant or entity system, refreshing the matching cache as it goes. An unknown filter or type
    // returns false.
    FilterTypes _filterType = (FilterTypes)HandleData.StringToInt(0, saveData.Get("FilterType"));
    switch (_filterType)
    {
      case FilterTypes.Specific:
        availablePlants = Manager<GameManager>.Instance.PlantSystem.GetPlants(plantCategories);
        return availablePlants.IsFilled() && availablePlants.ContainsKey(saveData.Get("ID"));

      case FilterTypes.Category:
        Entity.Types _type = (Entity.Types)HandleData.StringToInt(0, saveData.Get("Type"));
        switch (_type)
        {
          case Entity.Types.Entity:
            Entity.Categories _category = (Entity.Categories)HandleData.StringToInt(0, saveData.Get("EntityCategory"));
            availableEntityCategories = Manager<GameManager>.Instance.EntitySystem.GetCategories(entityCategories);
            return availableEntityCategories.IsFilled() && availableEntityCategories.ContainsKey(_category);

          case Entity.Types.Plant:
            PlantData.Categories _plantCategory = (PlantData.Categories)HandleData.StringToInt(0, saveData.Get("PlantCategory"));
            availablePlantCategories = Manager<GameManager>.Instance.PlantSystem.GetCategories(plantCategories);
            return availablePlantCategories.IsFilled() && availablePlantCategories.ContainsKey(_plantCategory);
        }
        break;
    }
    return false;
  }

  /// <summary>
  /// Tries the filter types in random order without repeats and leaves filterType on the first one
  /// whose check succeeds. If none succeeds, it returns false and filterType keeps the last one
  /// tried.
  /// </summary>
  private bool HasAvailableFilterType { get { List<FilterTypes> _list = new List<FilterTypes>(System.Enum.GetValues(typeof(FilterTypes)) as FilterTypes[]); while (_list.IsFilled()) { filterType = _list.RandomEntry(); if (IsFilterTypeAvailable) { return true; } _list.Remove(filterType); } return false; } }

  /// <summary>
  /// Category queries only the types that possibleTypes allows, or both if it is empty, then drops
  /// any type whose cache is empty. For example, with {Entity, Plant} and no plant categories,
  /// Plant is removed and Category still succeeds on entities. Specific needs Plant allowed and at
  /// least one plant.
  /// </summary>
  private bool IsFilterTypeAvailable { get { switch (filterType) { case FilterTypes.Category: if (possibleTypes.IsEmpty() || possibleTypes.Contains(Entity.Types.Entity)) { availableEntityCategories = Manager<GameManager>.Instance.EntitySystem.GetCategories(entityCategories); if (!possibleTypes.Contains(Entity.Types.Entity) && availableEntityCategories.IsFilled()) { possibleTypes.Add(Entity.Types.Entity); } } if (possibleTypes.IsEmpty() || possibleTypes.Contains(Entity.Types.Plant)) { availablePlantCategories = Manager<GameManager>.Instance.PlantSystem.GetCategories(plantCategories); if (!possibleTypes.Contains(Entity.Types.Plant) && availablePlantCategories.IsFilled()) { possibleTypes.Add(Entity.Types.Plant); } } if (availableEntityCategories.IsEmpty()) { possibleTypes.SafelyRemove(Entity.Types.Entity); } if (availablePlantCategories.IsEmpty()) { possibleTypes.SafelyRemove(Entity.Types.Plant); } return availableEntityCategories.IsFilled() || availablePlantCategories.IsFilled(); case FilterTypes.Specific: return (possibleTypes.IsEmpty() || possibleTypes.Contains(Entity.Types.Plant)) && (availablePlants = Manager<GameManager>.Instance.PlantSystem.GetPlants(plantCategories)).IsFilled(); } return false; } }

  protected override void CreateObjective(Hashtable saveData = null)
  {
    base.CreateObjective();
    if (saveData.IsFilled())
    {
      filterType = (FilterTypes)HandleData.StringToInt(0, saveData.Get("FilterType"));
    }
    // A new specific challenge always targets a plant. A new category challenge picks from
    // possibleTypes as pruned by IsFilterTypeAvailable.
    type = saveData.IsFilled() ? (Entity.Types)HandleData.StringToInt(0, saveData.Get("Type")) : (filterType == FilterTypes.Specific ? Entity.Types.Plant : possibleTypes.RandomEntry());
    switch (filterType)
    {
      case FilterTypes.Specific:
        id = saveData.IsFilled() ? saveData.Get("ID") : new List<string>(availablePlants.Keys).RandomEntry();
        if (saveData.IsEmpty())
        {
          // Only a new objective adjusts amount here, through the Max extension, against the count
          // reported for the chosen plant. A restored objective skips this step.
          amount = amount.Max(availablePlants[id]);
        }
        break;

      case FilterTypes.Category:
        switch (type)
        {
          case Entity.Types.Entity:
            entityCategory = saveData.IsFilled() ? (Entity.Categories)HandleData.StringToInt(0, saveData.Get("EntityCategory")) : new List<Entity.Categories>(availableEntityCategories.Keys).RandomEntry();
            if (saveData.IsEmpty())
            {
              // The fallback of 1 applies when the chosen category is not a key of the cache.
              amount = amount.Max(availableEntityCategories.ContainsKey(entityCategory) ? availableEntityCategories[entityCategory] : 1);
            }
            break;

          case Entity.Types.Plant:
            plantCategory = saveData.IsFilled() ? (PlantData.Categories)HandleData.StringToInt(0, saveData.Get("PlantCategory")) : new List<PlantData.Categories>(availablePlantCategories.Keys).RandomEntry();
            if (saveData.IsEmpty())
            {
              amount = amount.Max(availablePlantCategories.ContainsKey(plantCategory) ? availablePlantCategories[plantCategory] : 1);
            }
            break;
        }
        break;
    }
  }

  public override void Activate(bool fromData)
  {
    base.Activate(fromData);
    // An entity target is always treated as a category challenge, whatever filter was set.
    if (type == Entity.Types.Entity)
    {
      filterType = FilterTypes.Category;
    }
    // For a specific tree, the tree child of its last stage is stored and deactivated. UpdateBadge
    // later passes it to the badge in place of a mesh.
    if (filterType == FilterTypes.Specific && type == Entity.Types.Plant && Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.Data.Category == PlantData.Categories.Tree)
    {
      requiredGameObject = Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.LastStage.TreeData.TreeChildWithoutShadow;
      requiredGameObject.gameObject.SetActive(false);
    }
  }

  public override bool IsMatch(Entity entity)
  {
    if (entity.Type != type)
    {
      return false;
    }
    switch (filterType)
    {
      case FilterTypes.Specific:
        return entity.ID == id;

      case FilterTypes.Category:
        // Entity targets compare the entity's own category. Plant targets compare the category in
        // the entity's plant data.
        return type == Entity.Types.Entity ? entity.Category == entityCategory : entity.Plant.Data.Category == plantCategory;

      default:
        return base.IsMatch(entity);
    }
  }

  public override void UpdateBadge(DailyChallengeBadge dailyChallengeBadge)
  {
    switch (filterType)
    {
      case FilterTypes.Specific:
        // Trees use the object prepared in Activate. Other plants pass the last stage's transform
        // data, growth mesh and materials.
        if (Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.Data.Category == PlantData.Categories.Tree)
        {
          dailyChallengeBadge.UpdateObject(Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.LastStage.TransformData, requiredGameObject);
        }
        else
        {
          dailyChallengeBadge.UpdateObject(Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.LastStage.TransformData, Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.LastStage.GrowthMesh, Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].GetMaterials());
        }
        break;

      case FilterTypes.Category:
        // The badge key joins Destroy and the enum name, for example DestroyRock for the Rock
        // category.
        dailyChallengeBadge.UpdateObject("Destroy" + (type == Entity.Types.Entity ? entityCategory.ToString() : plantCategory.ToString()));
        break;
    }
  }

  /// <summary>
  /// Category targets use the lowercased enum name, such as rock; TargetPlural passes it through
  /// Pluralize(2).
  /// </summary>
  public override string TargetId { get { switch (filterType) { case FilterTypes.Specific: return Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.LocalizedDisplayName; case FilterTypes.Category: return (type == Entity.Types.Entity ? entityCategory.ToString() : plantCategory.ToString()).ToLower(); } return base.TargetId; } }

  public override string TargetPlural { get { switch (filterType) { case FilterTypes.Specific: return Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.LocalizedDisplayNamePlural; case FilterTypes.Category: return type == Entity.Types.Entity ? entityCategory.ToString().ToLower().Pluralize(2) : plantCategory.ToString().ToLower().Pluralize(2); } return base.TargetPlural; } }

  public override bool CanBeViewed { get { return filterType == FilterTypes.Specific ? HasCatalogueItem(Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.ResourceItem) : HasCategory; } }

  /// <summary>
  /// Only the plant categories Crop, Flower and Tree map to a catalogue tab, so a category
  /// challenge on entities can never be viewed.
  /// </summary>
  private bool HasCategory
  {
    get
    {
      if (type == Entity.Types.Plant)
      {
        switch (plantCategory)
        {
          case PlantData.Categories.Crop:
            return HasCatalogueTab("Flora,Seedbox");

          case PlantData.Categories.Flower:
            return HasCatalogueTab("Flora,FlowerBulb");

          case PlantData.Categories.Tree:
            return HasCatalogueTab("Consumption,Fruit");
        }
      }
      return false;
    }
  }

  public override void HandleView()
  {
    FocusInCatalogue();
  }

  public override Hashtable GetData()
  {
    // Type and FilterType are always written. ID and the one category that applies are written
    // only when they fit the filter, and then the base result is returned.
    saveData.Set("Type", (int)type);
    saveData.Set("FilterType", (int)filterType);
    saveData.SetIf("ID", id, filterType == FilterTypes.Specific);
    saveData.SetIf("PlantCategory", (int)plantCategory, filterType == FilterTypes.Category && type == Entity.Types.Plant);
    saveData.SetIf("EntityCategory", (int)entityCategory, filterType == FilterTypes.Category && type == Entity.Types.Entity);
    return base.GetData();
  }
}
