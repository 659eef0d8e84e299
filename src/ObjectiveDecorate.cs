/*
 * Matches placed decoration items by item ID or by a two-level type filter: decoration type and,
 * for furniture, furniture type. Each level can be switched off with its specific flag. The
 * required category ID and path are derived from the same flags, so they name the narrowest level
 * in use.
 */
using UnityEngine;

[System.Serializable]
public class ObjectiveDecorate : Objective
{
    [SerializeField] ItemDecorationData.DecorationTypes decorationType;
    [SerializeField] ItemFurnitureData.FurnitureTypes furnitureType;
    [SerializeField] bool specificDecorationType = true;
    [SerializeField] bool specificFurnitureType = true;

    public bool SpecificDecorationType
    {
        get { return specificDecorationType; }
        set { specificDecorationType = value; }
    }

    public ItemDecorationData.DecorationTypes DecorationType
    {
        get { return decorationType; }
        set { decorationType = value; }
    }

    public bool SpecificFurnitureType
    {
        get { return specificFurnitureType; }
        set { specificFurnitureType = value; }
    }

    public ItemFurnitureData.FurnitureTypes FurnitureType
    {
        get { return furnitureType; }
        set { furnitureType = value; }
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
                // With specificDecorationType off, every item matches. Otherwise the decoration
                // type must match, and for furniture the furniture type is also checked unless
                // specificFurnitureType is off; non-furniture types ignore the furniture setting.
                return !specificDecorationType || (decorationType == entity.Item.CurrentStage.DecorationData.DecorationType &&
                       (decorationType != ItemDecorationData.DecorationTypes.Furniture || !specificFurnitureType || furnitureType == entity.Item.CurrentStage.DecorationData.FurnitureData.FurnitureType));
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
        // For example, Furniture with specificFurnitureType on gives the furniture type's name and
        // with it off gives "Furniture"; with specificDecorationType off the result is
        // "Decoration".
        return !specificDecorationType ? "Decoration" : (decorationType != ItemDecorationData.DecorationTypes.Furniture ? decorationType.ToString() : (!specificFurnitureType ? "Furniture" : furnitureType.ToString()));
    }

    public override string GetRequiredCategoryPath()
    {
        // Same choice as the category ID but written as a slash path, e.g. "Decoration/Furniture/"
        // followed by the furniture type's name.
        return !specificDecorationType ? "Decoration" : (decorationType != ItemDecorationData.DecorationTypes.Furniture ? "Decoration/" + decorationType.ToString() : (!specificFurnitureType ? "Decoration/Furniture" : "Decoration/Furniture/" + furnitureType.ToString()));
    }
}
