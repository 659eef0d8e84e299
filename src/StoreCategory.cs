/// <summary>
/// Store item category whose SortList repositions each forced-available item to index 0, then
/// repeats this in every subcategory.
/// </summary>
public class StoreCategory : ObjectCategory<Item, StoreCategory>
{
    public StoreCategory(string _id) : base(_id) { }

    public void SortList()
    {
        objects.FindAll(i => i.CurrentStage.StoreData.IsForcedAvailable).ForEach(i => objects.Reposition(i, 0));

        foreach (StoreCategory category in subcategories.Values)
        {
            category.SortList();
        }
    }
}
