/*
 * Matches caught items by exact item ID or, under the category filter, by being a Collectable of
 * the configured collectable type. The collectable type's enum name serves as the required
 * category ID, and GetRequiredObjectID sets objectType to Item before returning the ID or null.
 */
using UnityEngine;

[System.Serializable]
public class ObjectiveCatch : Objective
{
    [SerializeField] ItemCollectableData.CollectableTypes collectableType;

    public ItemCollectableData.CollectableTypes CollectableType
    {
        get { return collectableType; }
        set { collectableType = value; }
    }

    public override bool IsMatch(Entity entity)
    {
        if(entity.Item == null)
            return false;

        switch(filterType)
        {
            case FilterTypes.Specific:
                return entity.Item.Data.ID == id;
            case FilterTypes.Category:
                // Both checks read the item's current stage, so an item matches only while that
                // stage is a collectable of the chosen type.
                return entity.Item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Collectable &&
                       entity.Item.CurrentStage.CollectableData.CollectableType == collectableType;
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
        return collectableType.ToString();
    }
}
