/*
 * Tracks a collect objective against item collections. Activate picks the collection to watch: the
 * specific item's own collection, or the whole inventory under the category filter. When not
 * restoring from data, it counts matching items already held. Matching needs a positive effective
 * stack count. On completion it can remove the required amount of matching items from those same
 * collections before base completion runs, so HandleComplete relies on the list that Activate
 * filled.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectiveCollect : Objective
{
    [SerializeField] ItemCategoryData category = new ItemCategoryData();
    [SerializeField] bool removeCollected = true;

    /// <summary>
    /// Collections watched by this objective; rebuilt on every Activate and read again by
    /// HandleComplete.
    /// </summary>
    List<ItemCollection> collections = new List<ItemCollection>();    

    public ItemCategoryData Category
    {
        get { return category; }
        set { category = value; }
    }    

    public bool RemoveCollected
    {
        get { return removeCollected; }
        set { removeCollected = value; }
    }

    public override void Activate(bool fromData = false)
    {
        base.Activate(fromData);

        // Cleared first so a repeated Activate doesn't keep collections from an earlier
        // activation.
        collections.Clear();

        switch(filterType)
        {
            case FilterTypes.Specific:
                collections.Add(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component.Data.Collection);
                break;
            case FilterTypes.Category:
                collections.Add(Manager<GameManager>.Instance.ItemSystem.Inventory);
                break;
        }

        //Add existing items
        if(!fromData)
        {   
            // Each matching item adds its effective stack count, so two matching items of 3 and 4
            // stacks add 7 toward progress.
            foreach (ItemCollection collection in collections)
            {                
                foreach (Item i in collection.Objects)
                {                    
                    if(IsMatch(i))
                    {
                        Add(i, i.CurrentStage.InventoryData.EffectiveStacks());
                    }
                }
            }
        }
    }
        
    public override bool IsMatch(Entity entity)
    {
        // Items with zero or fewer effective stacks never match, so they are neither counted on
        // activation nor picked for removal.
        if(entity.Item == null || !entity.Item.CurrentStage.InventoryData.EffectiveStacks().IsPositive())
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
    
    public override void HandleComplete()
    {
        if(removeCollected)
        {
            // Takes up to RequiredAmount objects across matching items. For example, a requirement
            // of 3 with items of 2 and 5 stacks removes two from the first item and one from the second.
            int removeAmount = RequiredAmount;
            
            foreach (ItemCollection collection in collections)
            {
                // Matches are gathered into a separate list first, because removing objects can
                // change collection.Objects and a List can't be changed while a foreach walks it.
                List<Item> removeItems = collection.Objects.FindAll(i => IsMatch(i));

                foreach (Item i in removeItems)
                {
                    // Removes one object per pass until the requirement is used up; the Contains
                    // check stops the loop once the item is no longer in the collection.
                    for(; removeAmount > 0 && i != null && collection.Objects.Contains(i); removeAmount--)
                    {
                        i.RemoveObject();
                    }

                    // Once the requirement is met, no further items are visited in this
                    // collection, and later collections remove nothing.
                    if(removeAmount == 0)
                        break;
                }
            }
        }

        base.HandleComplete();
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
