/*
 * Matches destroyed entities by entity type first, then by ID or by category. Generic entities are
 * matched on entity category, and Activate forces them to the category filter. Other types are
 * matched as plants on plant category and, optionally, growth state. For a specific plant ID that
 * is a tree, Activate builds a hidden copy of its last-stage tree object, which Deactivate
 * destroys. The required category ID and path follow the entity type and plant category.
 */
using UnityEngine;

[System.Serializable]
public class ObjectiveDestroy : Objective
{    
    [SerializeField] Entity.Types type;
    [SerializeField] PlantData.Categories category;
    /// <summary>
    /// When false, growthState is ignored and any stage of a plant in the matching category counts.
    /// </summary>
    [SerializeField] bool specificGrowthState = false;
    [SerializeField] PlantStageData.GrowthStates growthState;

    [SerializeField] Entity.Categories entityCategory = Entity.Categories.Rock;
    
    public Entity.Types Type
    {
        get { return type; }
        set { type = value; }
    }

    public Entity.Categories EntityCategory
    {
        get { return entityCategory; }
        set { entityCategory = value; }
    }

    public PlantData.Categories Category
    {
        get { return category; }
        set { category = value; }
    }

    public bool SpecificGrowthState
    {
        get { return specificGrowthState; }
        set { specificGrowthState = value; }
    }

    public PlantStageData.GrowthStates GrowthState
    {
        get { return growthState; }
        set { growthState = value; }
    }

    public override bool IsMatch(Entity entity)
    {
        // An entity of another type never matches, even with the same ID.
        if(entity.Type != type)
            return false;

        switch(filterType)
        {
            case FilterTypes.Specific:
                return entity.ID == id;
            case FilterTypes.Category:
                switch(type)
                {
                    case Entity.Types.Entity:
                        return entity.Category == entityCategory;
                    // Every non-Entity type is read as a plant here, using its plant data and
                    // current stage.
                    default:
                        return entity.Plant.Data.Category == category &&
                               (!specificGrowthState || entity.Plant.CurrentStage.GrowthState == growthState);
                }
        }
        return base.IsMatch(entity);
    }

    public override void Activate(bool fromData = false)
    {
        // Generic entities take the category path, and the change is stored in filterType for
        // later IsMatch and GetRequiredObjectID calls. For example, a Rock objective set to
        // Specific then returns null as its required object ID.
        if(type == Entity.Types.Entity)
            filterType = FilterTypes.Category;

        switch(filterType)
        {
            case FilterTypes.Specific:
                switch(type)
                {
                    case Entity.Types.Plant:
                        // Only tree plants get a hidden copy; a known non-tree ID does nothing,
                        // and an unknown ID logs an error.
                        if (Manager<GameManager>.Instance.PlantSystem.Resources.Objects.ContainsKey(id) && Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.Data.Category == PlantData.Categories.Tree)
                        {
                            requiredGameObject = Object.Instantiate(Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.LastStage.TreeData.TreeObject).transform;
                            requiredGameObject.gameObject.SetActive(false);
                        }
                        else if(!Manager<GameManager>.Instance.PlantSystem.Resources.Objects.ContainsKey(id))
                        {
                            Debug.LogError(string.Format("[{0}][{1}] Object {2} not found", ObjectiveID, Description, id));
                        }
                        break;
                }
                break;
        }

        base.Activate(fromData);
    }

    public override void Deactivate()
    {
        if(requiredGameObject != null)
            Object.DestroyImmediate(requiredGameObject.gameObject);

        base.Deactivate();
    }

    public override string GetRequiredObjectID()
    {
        objectType = type;
        return filterType == FilterTypes.Specific ? id : null;
    }

    public override string GetRequiredCategoryID()
    {        
        return type == Entity.Types.Entity ? entityCategory.ToString() : category.ToString();
    }
        
    public override string GetRequiredCategoryPath()
    {
        // Only crop and flower plants have a path; every other case returns an empty string.
        switch(type)
        {
            case Entity.Types.Plant:
                switch(category)
                {
                    case PlantData.Categories.Crop:
                        return "Flora,Seedbox";
                    case PlantData.Categories.Flower:
                        return "Flora,FlowerBulb";
                }
                break;
        }

        return string.Empty;
    }
}
