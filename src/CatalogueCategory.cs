using System.Collections.Generic;

/// <summary>
/// A category of a store tab (catalogue or outfits) as the tab builds it from the store's
/// categories: what it shows (its content), its items (its subcategories' included) and its
/// subcategories, also by ID.
/// </summary>
public class CatalogueCategory
{
    private string id;
    private CatalogueContent content;
    private List<Item> items = new List<Item>();
    private List<CatalogueCategory> subcategories = new List<CatalogueCategory>();
    private Dictionary<string, CatalogueCategory> subCategoryDictionary = new Dictionary<string, CatalogueCategory>();

    public CatalogueCategory(string _id, CatalogueContent _content)
    {
        id = _id;
        content = _content;
    }

    public string ID
    {
        get { return id; }
    }

    public CatalogueContent Content
    {
        get { return content; }
    }

    public CatalogueContent.ContentTypes Type
    {
        get { return content.ContentType; }
    }

    public List<Item> Items
    {
        get { return items; }
        set { items = value; }
    }

    /// <summary>
    /// The items that can be bought now (upgrades taken into account).
    /// </summary>
    public List<Item> PurchasableItems
    {
        get { return items.FindAll(i => i.Data.IsPurchasable(true, false, false, false)); }
    }

    public List<CatalogueCategory> Subcategories
    {
        get { return subcategories; }
    }

    public Dictionary<string, CatalogueCategory> SubCategoryDictionary
    {
        get { return subCategoryDictionary; }
    }

    /// <summary>
    /// A category has something to show: a store front or currency page, or items.
    /// </summary>
    public bool IsActive
    {
        get { return Type != CatalogueContent.ContentTypes.Category || items.IsFilled(); }
    }

    public void AddSubcategory(CatalogueCategory subcategory)
    {
        subcategories.Add(subcategory);
        subCategoryDictionary.Set(subcategory.ID, subcategory);
    }
}
