/*
 * Matches items used for farming by item ID or, under the category filter, any item whose current
 * stage is Flora of the Seedbox type. The required category ID and path are fixed Seedbox values,
 * and GetRequiredObjectID sets objectType to Item first.
 */
using UnityEngine;

[System.Serializable]
public class ObjectiveFarm : Objective
{
    public override bool IsMatch(Entity entity)
    {
        if(entity.Item == null)
            return false;

        switch(filterType)
        {
            case FilterTypes.Specific:
                return entity.Item.Data.ID == id;
            case FilterTypes.Category:
                return entity.Item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Flora &&
                       entity.Item.CurrentStage.FloraData.FloraType == ItemFloraData.FloraTypes.Seedbox;
        }

        return base.IsMatch(entity);
    }

    public override string GetRequiredObjectID()
    {
        objectType = Entity.Types.Item;
        return filterType == FilterTypes.Specific ? id : null;
    }

    public override string GetRequiredCategoryID()
    {        
        return "Seedbox";
    }

    public override string GetRequiredCategoryPath()
    {
        return "Flora,Seedbox";
    }
}
