/*
 * Describes one store-front entry configured in the inspector and turns it into something to show
 * at runtime. Categories and currency resolve to a piece of catalogue content, while themes,
 * collections and single items resolve to a list of available items. A store tab calls Initialize
 * with its category dictionary and a shared content list; Initialize records which kind of store
 * it is and then dispatches on the entry type. Update can be called afterwards to rebuild
 * LatestUnlocked collections. IsAvailable and IsActive decide whether the entry shows, and the
 * badge members take their title and colours from the resolved content, item or theme event.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CatalogueStoreFrontSet : BaseClass
{
    /// <summary>
    /// Entry kind; it picks which Initialize branch runs and whether IsActive and the badge members
    /// read catalogueContent or availableItems.
    /// </summary>
    public enum Types
    {
        Category,
        Theme,
        Collection,
        Item,
        Currency,
    }

    /// <summary>
    /// InitializeTheme acts only on Specific and RandomPack; with any other value it adds no items,
    /// so a theme entry in those states stays inactive.
    /// </summary>
    public enum ThemeStates
    {
        ActiveThemes,
        ActiveHolidays,
        ActivePacks,
        RandomPack,
        Specific,
    }

    /// <summary>
    /// Specific and SubscriptionItems are filled in InitializeCollection, while LatestUnlocked is
    /// filled only by UpdateCollection.
    /// </summary>
    public enum CollectionStates
    {
        Specific,
        LatestUnlocked,
        SubscriptionItems,
    }

    public enum ObjectStates
    {
        Specific,
        Random,
    }

    /// <summary>
    /// Read by InitializeItem only when objectState is Random.
    /// </summary>
    public enum RandomFilters
    {
        AllItems,
        Category,
    }

    public enum ThemeFilters
    {
        All,
        Outfits,
        Items,
    }

    /// <summary>
    /// IsAvailable checks these only for collections; Always and Random, and every non-collection
    /// type, count as available.
    /// </summary>
    public enum AvailabilityTypes
    {
        Always,
        SpecificDates,
        ThemeEventDates,
        SeasonDates,
        Random,
    }

    /// <summary>
    /// InitializeCollectionPreview computes only the two random kinds; the others leave
    /// firstPreview and secondPreview at their serialized values.
    /// </summary>
    public enum CollectionPreviewTypes
    {
        OneRandomItem,
        TwoRandomItems,
        OneSpecificItem,
        TwoSpecificItems,
        CustomPrefab,
    }

    /// <summary>
    /// When set, BadgeTitle prefers the title and BadgeTitleColor returns the caller's default
    /// colour.
    /// </summary>
    [SerializeField, ReadOnly]
    bool hasTextBanner = false;
    [SerializeField]
    bool isEnabled = true;
    [SerializeField]
    bool hasCustomBadgeColor = false;
    [SerializeField]
    Color customBadgeColor = Color.white;
    [SerializeField, ReadOnly(false, "id")]
    private string id = null;
    [SerializeField, ReadOnly(false, "title")]
    private string title = null;
    [SerializeField, ReadOnly]
    Types type = Types.Category;
    /// <summary>
    /// Initialize overwrites this with "CATALOGUE" or "OUTFIT", and LocalizedTitle uses it as the
    /// lookup key alongside id.
    /// </summary>
    [ReadOnly(true), HideInInspector]
    string storeType = "CATALOGUE";
    /// <summary>
    /// Slash-separated category keys; "A/B" resolves to subcategory B under top-level category A.
    /// </summary>
    [SerializeField, ReadOnly(false, "categoryPath"), HideInInspector]
    string categoryPath = string.Empty;
    bool selectContent = false;
    [SerializeField, ReadOnly(true)]
    ThemeStates themeState = ThemeStates.ActiveThemes;
    [SerializeField, ReadOnly]
    ItemInformationData.Themes theme = ItemInformationData.Themes.Basic;
    [SerializeField, ReadOnly]
    SeasonEvent.Seasons season = SeasonEvent.Seasons.Spring;
    [SerializeField, ReadOnly(true)]
    ObjectStates objectState = ObjectStates.Specific;
    [SerializeField, ReadOnly(true)]
    CollectionStates collectionState = CollectionStates.Specific;
    [SerializeField, ReadOnly(true)]
    AvailabilityTypes availabilityType = AvailabilityTypes.Always;
    [SerializeField, ReadOnly(true)]
    CollectionPreviewTypes collectionPreviewType = CollectionPreviewTypes.OneRandomItem;
    [SerializeField, ReadOnly(true)]
    string firstPreview = string.Empty;
    [SerializeField, ReadOnly(true)]
    string secondPreview = string.Empty;
    [SerializeField, ReadOnly(true)]
    GameObject customCollectionPrefab = null;
    /// <summary>
    /// Scene instance created from customCollectionPrefab on the first read of
    /// CustomCollectionObject, then reused.
    /// </summary>
    Transform customCollectionObject = null;
    [SerializeField, ReadOnly]
    ThemeFilters themeFilter = ThemeFilters.All;
    [SerializeField, ReadOnly, HideInInspector]
    Date startDate = new Date();
    [SerializeField, ReadOnly, HideInInspector]
    Date endDate = new Date();
    [SerializeField, ReadOnly(true)]
    RandomFilters randomFilter = RandomFilters.AllItems;
    /// <summary>
    /// Length that items is updated to when Type changes; it is forced to 1 for every type except
    /// Collection.
    /// </summary>
    [SerializeField, ReadOnly(true), HideInInspector]
    int numberOfItems = 1;
    [SerializeField]
    ItemCategoryData category = new ItemCategoryData();
    /// <summary>
    /// Item IDs. Item entries read only the first one, and Specific collections check each of them.
    /// </summary>
    [SerializeField, ReadOnly(true), HideInInspector]
    List<string> items = new List<string>();

    /// <summary>
    /// Filled during initialization or update; whether it is filled decides IsActive for Theme,
    /// Collection and Item entries.
    /// </summary>
    List<Item> availableItems = new List<Item>();
    /// <summary>
    /// Resolved content for Category and Currency entries; null until Initialize finds some.
    /// </summary>
    CatalogueContent catalogueContent;

    public CatalogueStoreFrontSet() { }

    /// <summary>
    /// Builds a theme entry locked to one theme and filter, as AddTheme does; every other field
    /// keeps its default, so the entry is enabled and always available.
    /// </summary>
    public CatalogueStoreFrontSet(ItemInformationData.Themes theme, ThemeFilters themeFilter)
    {
        type = Types.Theme;
        themeState = ThemeStates.Specific;
        this.theme = theme;
        this.themeFilter = themeFilter;
    }

    public bool HasTextBanner
    {
        get
        {
            return hasTextBanner;
        }
    }

    /// <summary>
    /// Hides the base member so that reads and writes go to this class's serialized id.
    /// </summary>
    public new string Id
    {
        get
        {
            return id;
        }

        set
        {
            id = value;
        }
    }

    public new string Title
    {
        get
        {
            return title;
        }

        set
        {
            title = value;
        }
    }

    public string LocalizedTitle
    {
        get
        {
            // An empty id skips localization and returns the raw title; otherwise the lookup is
            // keyed by storeType and id and also receives the title.
            return (string.IsNullOrEmpty(id)) ? title : Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/StoreManager", storeType, id, title);
        }
    }

    public Types Type
    {
        get
        {
            return type;
        }

        // Assigning the current type does nothing, so items is left untouched; a real change
        // clamps numberOfItems to 1 for non-collections before items is updated with that count.
        set
        {
            if (type != value)
            {
                type = value;

                if (type != Types.Collection)
                {
                    numberOfItems = 1;
                }

                items.Update(string.Empty, numberOfItems);
            }
        }
    }

    public string CategoryPath
    {
        get
        {
            return categoryPath;
        }

        set
        {
            categoryPath = value;
        }
    }

    public ThemeStates ThemeState
    {
        get
        {
            return themeState;
        }
    }

    public ItemInformationData.Themes Theme
    {
        get
        {
            return theme;
        }
    }

    public SeasonEvent.Seasons Season
    {
        get
        {
            return season;
        }
    }

    public AvailabilityTypes AvailabilityType
    {
        get
        {
            return availabilityType;
        }
    }

    public CollectionPreviewTypes CollectionPreviewType
    {
        get
        {
            return collectionPreviewType;
        }
    }

    public string FirstPreview
    {
        get
        {
            return firstPreview;
        }
    }

    public string SecondPreview
    {
        get
        {
            return secondPreview;
        }
    }

    public GameObject CustomCollectionPrefab
    {
        get
        {
            return customCollectionPrefab;
        }
    }

    public Transform CustomCollectionObject
    {
        get
        {
            // With a prefab set, the first read instantiates it and caches the transform; without
            // a prefab this returns null.
            if (customCollectionPrefab != null && customCollectionObject == null)
            {
                customCollectionObject = Object.Instantiate(GameResources.GetGameObject(customCollectionPrefab)).transform;
            }

            return customCollectionObject;
        }
    }

    public ThemeFilters ThemeFilter
    {
        get
        {
            return themeFilter;
        }
    }

    public List<Item> AvailableItems
    {
        get
        {
            return availableItems;
        }
    }

    public CatalogueContent CatalogueContent
    {
        get
        {
            return catalogueContent;
        }
    }

    public bool SubscriptionRequired
    {
        get
        {
            // True only for collections built from subscription items.
            return (type == Types.Collection) && (collectionState == CollectionStates.SubscriptionItems);
        }
    }

    public bool IsAvailable
    {
        get
        {
            // A disabled entry is never available, whatever its type or dates.
            if (!isEnabled)
            {
                return false;
            }

            switch (type)
            {
                // Only collections have availability windows; for example, a SeasonDates
                // collection is available exactly while its season's IsActive is true.
                case Types.Collection:
                    {
                        switch (availabilityType)
                        {
                            case AvailabilityTypes.SpecificDates:
                                {
                                    return TimeData.IsWithinDates(startDate, endDate, false, 0);
                                }

                            case AvailabilityTypes.ThemeEventDates:
                                {
                                    return Manager<ThemeEventManager>.Instance.GetEvent(theme).IsActive;
                                }

                            case AvailabilityTypes.SeasonDates:
                                {
                                    return Manager<ThemeEventManager>.Instance.GetSeason(season).IsActive;
                                }
                        }

                        break;
                    }
            }

            return true;
        }
    }

    public bool IsActive
    {
        get
        {
            // Availability is checked first, so a collection outside its dates is inactive even
            // when it has items.
            if (!IsAvailable)
            {
                return false;
            }

            switch (type)
            {
                // Category and Currency entries count as active once Initialize has found content
                // for them.
                case Types.Category:
                    {
                        return catalogueContent != null;
                    }

                case Types.Currency:
                    {
                        return catalogueContent != null;
                    }

                case Types.Theme:
                case Types.Collection:
                case Types.Item:
                    {
                        return availableItems.IsFilled();
                    }
            }

            return false;
        }
    }

    public string BadgeTitle
    {
        get
        {
            // A text banner with a non-empty title wins; otherwise the title is derived from the
            // type, and Collection falls through to an empty string.
            if (hasTextBanner && !string.IsNullOrEmpty(title))
            {
                return title;
            }

            switch (type)
            {
                case Types.Category:
                case Types.Currency:
                    {
                        return (catalogueContent != null) ? catalogueContent.Title : string.Empty;
                    }

                case Types.Item:
                    {
                        // Looks up the first ID in items; if the lookup returns null, the badge
                        // title is empty.
                        ObjectResourceData<Item> item = Manager<GameManager>.Instance.ItemSystem.Resources.Objects.Get(items.First());
                        return (item != null) ? item.Component.LocalizedDisplayName : string.Empty;
                    }

                case Types.Theme:
                    {
                        return Manager<ThemeEventManager>.Instance.GetEvent(theme).LocalizedDisplayName;
                    }
            }

            return string.Empty;
        }
    }

    public Color BadgeTitleColor(Color defaultColor)
    {
        // Banner entries and collections use the caller's default colour; Item entries use the
        // first entry of the menu text colours.
        if (hasTextBanner)
        {
            return defaultColor;
        }

        switch (type)
        {
            case Types.Category:
            case Types.Currency:
                {
                    return (catalogueContent != null) ? catalogueContent.TitleColor : defaultColor;
                }

            case Types.Item:
                {
                    return Manager<MenuManager>.Instance.TextColors[0].Color;
                }

            case Types.Theme:
                {
                    return Manager<ThemeEventManager>.Instance.GetEvent(theme).ThemeColor;
                }
        }

        return defaultColor;
    }

    public Color BadgeColor(Color defaultColor)
    {
        // A custom badge colour overrides every type-based choice.
        if (hasCustomBadgeColor)
        {
            return customBadgeColor;
        }

        switch (type)
        {
            case Types.Category:
            case Types.Currency:
                {
                    return (catalogueContent != null) ? catalogueContent.BadgeColor : defaultColor;
                }

            case Types.Item:
                {
                    return defaultColor;
                }

            case Types.Theme:
                {
                    return Manager<ThemeEventManager>.Instance.GetEvent(theme).ThemeBadgeColor;
                }
        }

        return defaultColor;
    }

    public void Initialize<T>(StoreTab<T> store, Dictionary<string, CatalogueCategory> categories, List<CatalogueContent> catalogueContent, CatalogueCategory parentCategory) where T : UIObject
    {
        // Set before the dispatch so that LocalizedTitle uses the key matching this store.
        storeType = store is CatalogueTab ? "CATALOGUE" : "OUTFIT";

        switch (type)
        {
            case Types.Category:
                {
                    // The content list is shared with other sets; InitializeCategory removes
                    // random picks from it.
                    InitializeCategory(categories, catalogueContent);
                    break;
                }

            case Types.Collection:
                {
                    InitializeCollection(store, parentCategory);
                    break;
                }

            case Types.Item:
                {
                    InitializeItem(store, catalogueContent);
                    break;
                }

            case Types.Theme:
                {
                    InitializeTheme();
                    break;
                }

            case Types.Currency:
                {
                    // Stays null when the store has no currency category, which leaves the entry
                    // inactive.
                    this.catalogueContent = (store.CurrencyCategory != null) ? store.CurrencyCategory.Content : null;
                    break;
                }
        }
    }

    void InitializeCategory(Dictionary<string, CatalogueCategory> categories, List<CatalogueContent> catalogueContent)
    {
        switch (objectState)
        {
            case ObjectStates.Specific:
                {
                    if (!string.IsNullOrEmpty(categoryPath))
                    {
                        // A fresh list is built on each call because FindCatalogueContent removes
                        // the segments it consumes.
                        this.catalogueContent = FindCatalogueContent(categories, new List<string>(categoryPath.Split('/')));
                    }

                    break;
                }

            case ObjectStates.Random:
                {
                    // A random pick is removed from the caller's list so that later random sets
                    // using the same list get different content. An empty list leaves
                    // catalogueContent null.
                    if (catalogueContent.IsFilled())
                    {
                        this.catalogueContent = catalogueContent.RandomEntry();
                        catalogueContent.Remove(this.catalogueContent);
                    }

                    break;
                }
        }
    }

    void InitializeCollection<T>(StoreTab<T> store, CatalogueCategory parentCategory) where T : UIObject
    {
		switch (collectionState)
        {
            case CollectionStates.Specific:
                {
                    // Keeps only the IDs whose item passes the purchasable check, adding their
                    // Item components in the order of items.
                    items.FindAll(i => Manager<GameManager>.Instance.ItemSystem.Resources.Objects[i].Component.Data.IsPurchasable(true, false, false, true)).HandleAction(i => availableItems.Add(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[i].Component));
                    InitializeCollectionPreview();
                    break;
                }

            case CollectionStates.SubscriptionItems:
                {
                    // Searches the parent's subcategories, or all store categories when there is
                    // no parent, for purchasable items that need VIP, then orders them with
                    // SortItems.
                    List<Item> items = store.GetAllItems(new List<Item>(), parentCategory == null ? store.Categories : parentCategory.Subcategories, i => i.CurrentStage.InformationData.VIPRequired && i.Data.IsPurchasable(true, false, false, true));
                    items.Sort(SortItems);
                    items.HandleAction(i => availableItems.Add(i));
                    InitializeCollectionPreview();
                    break;
                }
        }
    }

    void InitializeCollectionPreview()
    {
        // Previews are chosen only while the collection is available; otherwise the previous
        // preview IDs stay.
        if (IsAvailable)
        {
            switch (collectionPreviewType)
            {
                case CollectionPreviewTypes.OneRandomItem:
                    {
                        firstPreview = availableItems.RandomEntry().ID;
                        break;
                    }

                case CollectionPreviewTypes.TwoRandomItems:
                    {
                        firstPreview = availableItems.RandomEntry().ID;

                        if (availableItems.Count > 1)
                        {
                            // Excludes the first pick so that the two previews differ by ID; with
                            // a single item, secondPreview keeps its earlier value.
                            secondPreview = availableItems.FindAll(i => i.ID != firstPreview).RandomEntry().ID;
                        }

                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Descends one dictionary level per path segment and removes each consumed segment from the
    /// list passed in. For ["A","B"], A is found with two segments left, so the search moves into
    /// A's subcategories and drops "A"; then B, as the last segment, returns B's content. A missing
    /// key or an empty path gives null.
    /// </summary>
    public CatalogueContent FindCatalogueContent(Dictionary<string, CatalogueCategory> categories, List<string> path)
    {
        while (path.IsFilled())
        {
            string category = path.First();

            if (categories.ContainsKey(category))
            {
                if (path.Count == 1)
                {
                    return categories[category].Content;
				}
				else
                {
                    categories = categories[category].SubCategoryDictionary;
                    path.Remove(category);
                }
            }
            else
            {
                return null;
            }
        }

        return null;
    }

    void InitializeItem<T>(StoreTab<T> store, List<CatalogueContent> catalogueContent) where T : UIObject
    {
        switch (objectState)
        {
            case ObjectStates.Specific:
                {
                    // Only the first ID is used; if that item is missing or not purchasable,
                    // availableItems stays empty.
                    ObjectResourceData<Item> item = Manager<GameManager>.Instance.ItemSystem.Resources.Objects.Get(items.First());

                    if ((item != null) && item.Component.Data.IsPurchasable(true, false, false, false))
                    {
                        availableItems.Add(item.Component);
                    }

                    break;
                }

            case ObjectStates.Random:
                {
                    switch (randomFilter)
                    {
                        case RandomFilters.AllItems:
                            {
                                // Picks a random content whose linked category has purchasable
                                // items, then a random item from that category. Nothing is removed
                                // from the shared list, so two random items can come from the same
                                // content.
                                List<CatalogueContent> purchasableContent = catalogueContent.FindAll(c => c.LinkedCategory.PurchasableItems.IsFilled());

                                if (purchasableContent.IsFilled())
                                {
                                    availableItems.Add(purchasableContent.RandomEntry().LinkedCategory.PurchasableItems.RandomEntry());
                                }

                                break;
                            }

                        case RandomFilters.Category:
                            {
                                CatalogueCategory catalogueCategory = store.GetCategory(category);
                                // The store category for this entry is further filtered to the
                                // items that category.IsMatch accepts.
                                List<Item> purchasableItems = (catalogueCategory != null) ? catalogueCategory.PurchasableItems.FindAll(i => category.IsMatch(i)) : null;

                                if ((catalogueCategory != null) && purchasableItems.IsFilled())
                                {
                                    // After a successful pick the state becomes Specific, so
                                    // GetLabel shows Specific and any later InitializeItem call
                                    // would read items instead of drawing again.
                                    objectState = ObjectStates.Specific;
                                    availableItems.Add(purchasableItems.RandomEntry());
                                }

                                break;
                            }
                    }

                    break;
                }
        }
    }

    public void InitializeTheme(List<ItemResourceData> themeObjects = null)
    {
        // Once items exist this returns at once, so a set pre-filled by AddTheme is not rebuilt
        // when Initialize calls this again without a list.
        if (availableItems.IsFilled())
        {
            return;
        }

        switch (themeState)
        {
            case ThemeStates.Specific:
                {
                    // When themeObjects is empty, the theme's purchasable objects are loaded here;
                    // AddTheme passes a list it has already filtered.
                    if (themeObjects.IsEmpty())
                    {
                        themeObjects = ((ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources).ThemeObjects[theme].FindAll(t => t.Component.Data.IsPurchasable(true, false, false, false));
                    }

                    switch (themeFilter)
                    {
                        case ThemeFilters.All:
                            {
                                themeObjects.HandleAction(t => availableItems.Add(t.Component));
                                break;
                            }

                        case ThemeFilters.Items:
                            {
                                // Items keeps everything except outfits and Outfits keeps only
                                // outfits, the same split that AddTheme checks before adding a
                                // set.
                                themeObjects.FindAll(t => t.Component.CurrentStage.InformationData.Category != ItemInformationData.Categories.Outfit).HandleAction(t => availableItems.Add(t.Component));
                                break;
                            }

                        case ThemeFilters.Outfits:
                            {
                                themeObjects.FindAll(t => t.Component.CurrentStage.InformationData.Category == ItemInformationData.Categories.Outfit).HandleAction(t => availableItems.Add(t.Component));
                                break;
                            }
                    }

                    break;
                }

            case ThemeStates.RandomPack:
                {
                    // Turns the entry into a Specific theme with a random active non-default theme
                    // but adds no items in this call; IsActive stays false until InitializeTheme
                    // runs again. With no matching events the theme is unchanged.
                    themeState = ThemeStates.Specific;
                    List<ThemeEvent> packEvents = Manager<ThemeEventManager>.Instance.Events.FindAll(t => t.IsActiveSet && (t.Theme != ItemInformationData.Themes.Default));

                    if (packEvents.IsFilled())
                    {
                        theme = packEvents.RandomEntry().Theme;
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Only collections do work here, and only LatestUnlocked among them; every other entry keeps
    /// what Initialize produced.
    /// </summary>
    public void Update<T>(StoreTab<T> store, CatalogueCategory parentCategory) where T : UIObject
    {
        switch (type)
        {
            case Types.Collection:
                {
                    UpdateCollection(store, parentCategory);
                    break;
                }

            case Types.Item:
                {
                    break;
                }
        }
    }

    void UpdateCollection<T>(StoreTab<T> store, CatalogueCategory parentCategory) where T : UIObject
    {
        switch (collectionState)
        {
            case CollectionStates.LatestUnlocked:
                {
                    // Rebuilt from scratch on each call, choosing the last level whose index is
                    // below the current level and which has unlocks. At level 5, with unlocks on
                    // levels 2 and 4, level 4 is used.
                    availableItems.Clear();
                    LevelData level = Manager<LevelManager>.Instance.data.FindLast(l => Manager<LevelManager>.Instance.data.IndexOf(l) < Manager<LevelManager>.Instance.Level && l.Unlocks.IsFilled());
                    List<Item> latest = level.Unlocks.FindAll(u => u.Data.IsPurchasable(true, false, false, true));
                    latest.Sort(SortItems);
                    latest.HandleAction(i => availableItems.Add(i));
                    InitializeCollectionPreview();
                    break;
                }
        }
    }

    /// <summary>
    /// Inspector label of the title plus its state fields; a collection titled "Sale" in Specific
    /// state shows "Sale [Collection,Specific]".
    /// </summary>
    protected override string GetLabel()
    {
        switch (type)
        {
            case Types.Category:
                {
                    return string.Format("{0} [{1},{2}]", title, type, objectState);
                }

            case Types.Collection:
                {
                    return string.Format("{0} [{1},{2}]", title, type, collectionState);
                }

            case Types.Item:
                {
                    return string.Format("{0} [{1},{2}]", title, type, objectState);
                }

            case Types.Theme:
                {
                    return string.Format("{0} [{1},{2},{3}]", title, type, themeState, themeFilter);
                }

            case Types.Currency:
                {
                    return string.Format("{0} [{1}]", title, type);
                }
        }

        return base.GetLabel();
    }

    /// <summary>
    /// Items with their required equipment owned come first, because false sorts before true.
    /// Unlocked items come before locked ones, since b is compared with a. Then items are ordered
    /// by LevelRequiredFormatted, then by localized name. Two owned items, one unlocked and one
    /// locked, put the unlocked item first.
    /// </summary>
    int SortItems(Item a, Item b)
    {
        var result = a.CurrentStage.DoesNotOwnRequiredEquipment.CompareTo(b.CurrentStage.DoesNotOwnRequiredEquipment);
        result = result != 0 ? result : b.CurrentStage.InformationData.IsUnlocked.CompareTo(a.CurrentStage.InformationData.IsUnlocked);
        result = result != 0 ? result : a.CurrentStage.InformationData.LevelRequiredFormatted.CompareTo(b.CurrentStage.InformationData.LevelRequiredFormatted);

        return result != 0 ? result : a.LocalizedDisplayName.CompareTo(b.LocalizedDisplayName);
    }
}
