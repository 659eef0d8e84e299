/*
 * Matches plants that reach a new stage, by plant ID or by plant category, optionally only when
 * fully grown. For a specific tree ID, Activate creates a hidden copy of the tree's last-stage
 * object as requiredGameObject, and Deactivate destroys it; unknown IDs are logged as errors. Crop
 * and flower categories map to fixed category paths.
 */
using UnityEngine;

[System.Serializable]
public class ObjectiveEvolve : Objective
{
    [SerializeField] PlantData.Categories category;
    [SerializeField] bool fullGrown;

    public PlantData.Categories Category
    {
        get { return category; }
        set { category = value; }
    }
    
    public bool FullGrown
    {
        get { return fullGrown; }
        set { fullGrown = value; }
    }

    public override bool IsMatch(Entity entity)
    {
        // With fullGrown set, plants not yet full grown are rejected before any filter runs; with
        // it unset, any stage passes this check.
        if(entity.Plant == null || (fullGrown && !entity.Plant.FullGrown))
            return false;

        switch(filterType)
        {
            case FilterTypes.Specific:
                return entity.Plant.Data.ID == id;
            case FilterTypes.Category:
                return entity.Plant.Data.Category == category;
        }

        return base.IsMatch(entity);
    }

    public override void Activate(bool fromData = false)
    {
        switch(filterType)
        {            
            case FilterTypes.Specific:        
                // The tree copy is built only when the ID exists and its plant category is Tree;
                // an existing non-tree ID falls through both branches without logging.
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
        objectType = Entity.Types.Plant;
        return filterType == FilterTypes.Specific ? id : null;
    }

    public override string GetRequiredCategoryID()
    {        
        return category.ToString();
    }
        
    public override string GetRequiredCategoryPath()
    {
        // For example, Crop gives "Flora,Seedbox", while Tree or any other category gives an empty
        // string.
        switch(category)
        {
            case PlantData.Categories.Crop:
                return "Flora,Seedbox";
            case PlantData.Categories.Flower:
                return "Flora,FlowerBulb";
        }

        return string.Empty;
    }
}
