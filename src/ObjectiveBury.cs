/*
 * Matches items for a bury objective, either by exact item ID or by an item category. It reports
 * the required item ID, the last category name and the category path for that filter.
 * GetRequiredObjectID also sets objectType to Item, so objectType holds that value only after the
 * call.
 */
using UnityEngine;

[System.Serializable]
public class ObjectiveBury : Objective
{
    [SerializeField] ItemCategoryData category = new ItemCategoryData();

    public ItemCategoryData Category
    {
        get { return category; }
        set { category = value; }
    }

    public override bool IsMatch(Entity entity)
    {
        // Entities that carry no item never match, whatever the filter.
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
        return filterType == FilterTypes.Specific ? id : string.Empty;
    }

    public override string GetRequiredCategoryID()
    {        
        return category.GetCategories().Last();
    }

    public override string GetRequiredCategoryPath()
    {
        return category.Path;
    }
}
