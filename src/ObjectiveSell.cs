/*
 * Matches sold items by exact item ID or by the configured item category. The required category ID
 * is the last entry of that category's list, and GetRequiredObjectID sets objectType to Item
 * before returning the ID or null.
 */
using UnityEngine;

[System.Serializable]
public class ObjectiveSell : Objective
{
    [SerializeField] ItemCategoryData category = new ItemCategoryData();

    public ItemCategoryData Category
    {
        get { return category; }
        set { category = value; }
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
                return category.IsMatch(entity.Item);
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
        return category.GetCategories().Last();
    }
}
