/*
 * Matches purchased items by exact item ID or by an item category. It reports the required ID, the
 * last category in the category list and the category path. GetRequiredObjectID sets objectType to
 * Item and returns null under the category filter.
 */
using UnityEngine;

[System.Serializable]
public class ObjectivePurchase : Objective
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

    public override string GetRequiredCategoryPath()
    {
        return category.Path;
    }
}
