/*
 * Matches harvested plants by plant ID or, under the category filter, any plant whose category is
 * Crop. The required category ID and path are fixed crop values, and GetRequiredObjectID sets
 * objectType to Plant before returning the ID or null.
 */
using UnityEngine;

[System.Serializable]
public class ObjectiveHarvest : Objective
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
                return entity.Plant.Data.Category == PlantData.Categories.Crop;
        }

        return base.IsMatch(entity);
    }

    public override string GetRequiredObjectID()
    {
        objectType = Entity.Types.Plant;
        return filterType == FilterTypes.Specific ? id : null;
    }

    public override string GetRequiredCategoryID()
    {        
        return "Crop";
    }

    public override string GetRequiredCategoryPath()
    {
        return "Flora,Seedbox";
    }
}
