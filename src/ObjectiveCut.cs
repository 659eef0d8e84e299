/*
 * Matches plants for a cut objective, by plant ID or, under the category filter, any plant at all.
 * For a specific ID, Activate builds a hidden copy of that plant's last-stage tree object as
 * requiredGameObject and logs an error if the ID is unknown; Deactivate destroys the copy. The
 * required category is fixed as Tree, with a fixed category path.
 */
using UnityEngine;

[System.Serializable]
public class ObjectiveCut : Objective
{
    public override bool IsMatch(Entity entity)
    {
        if(entity.Plant == null)
            return false;

        switch(filterType)
        {
            case FilterTypes.Specific:
                return entity.Plant.Data.ID == id;
            case FilterTypes.Category:
                // Any plant counts here; no plant category is checked.
                return true;
        }

        return base.IsMatch(entity);
    }

    public override void Activate(bool fromData = false)
    {
        switch(filterType)
        {
            case FilterTypes.Specific:
                if (Manager<GameManager>.Instance.PlantSystem.Resources.Objects.ContainsKey(id))
                {
                    // The copy is made before base.Activate runs and is deactivated at once so it
                    // stays hidden in the scene.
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
        return "Tree";
    }

    public override string GetRequiredCategoryPath()
    {
        return "Consumption,Fruit";
    }
}
