using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A shop page of the inventory popup: a row of category buttons, a scrolling list of badges
/// (T) for the selected category, a gift button and a previous button that steps back through
/// the categories opened. A category shows its items, a store front page of sets, or the currency
/// offers (in-app purchases and converters). Subclasses fill the list with their own badges.
/// </summary>
public class StoreTab<T> : Tab where T : UIObject
{
	#region Nested Types

	/// <summary>
	/// The pooled badges of the list. The first Count of ObjectPool are shown, in list order; the
	/// others wait, disabled, to be reused.
	/// </summary>
	public class ScrollViewList
	{
		private List<ScrollViewObject<T>> objectPool = new List<ScrollViewObject<T>>();
		private int count;
		private Func<ScrollViewObject<T>> create;
		private UIGrid grid;

		public ScrollViewList(Func<ScrollViewObject<T>> create, UIGrid grid)
		{
			this.create = create;
			this.grid = grid;
		}

		public List<ScrollViewObject<T>> ObjectPool
		{
			get
			{
				return objectPool;
			}
		}

		public int Count
		{
			get
			{
				return count;
			}
		}

		/// <summary>
		/// Makes pooled badges until the pool holds the given number.
		/// </summary>
		public void Fill(int size)
		{
			while (objectPool.Count < size)
			{
				ScrollViewObject<T> scrollViewObject = create();
				scrollViewObject.Disable();
				objectPool.Add(scrollViewObject);
			}
		}

		/// <summary>
		/// Shows a free badge at the index of the list (past the end: at the end); enable shows it
		/// and update fills it.
		/// </summary>
		public void Insert(int index, Action<ScrollViewObject<T>> enable, Action<ScrollViewObject<T>> update)
		{
			Fill(count + 1);

			ScrollViewObject<T> scrollViewObject = objectPool[count];
			objectPool.RemoveAt(count);
			index = index < 0 ? 0 : (index > count ? count : index);
			objectPool.Insert(index, scrollViewObject);
			count++;

			enable(scrollViewObject);
			update(scrollViewObject);

			Reposition();
		}

		public void Add(Action<ScrollViewObject<T>> enable, Action<ScrollViewObject<T>> update)
		{
			Insert(count, enable, update);
		}

		/// <summary>
		/// Hides and frees every badge.
		/// </summary>
		public void Clear()
		{
			for (int i = 0; i < count; i++)
			{
				objectPool[i].Clear();
				objectPool[i].Disable();
			}

			count = 0;
			Reposition();
		}

		/// <summary>
		/// The grid sorts its children by name, so the names carry the list order.
		/// </summary>
		private void Reposition()
		{
			for (int i = 0; i < objectPool.Count; i++)
			{
				objectPool[i].name = string.Format("{0:000}_{1}", i, typeof(T).Name);
			}

			if (grid != null)
			{
				grid.Reposition();
			}
		}
	}

	#endregion

	#region Inspector Variables

	[SerializeField]
	protected GameObject badgePrefab;

	[SerializeField]
	protected GameObject tabButtonPrefab;

	/// <summary>
	/// The badges made when the game loads; the list makes more when a category needs them.
	/// </summary>
	[SerializeField]
	protected int badgeCount = 20;

	/// <summary>
	/// The content of the categories by id; a category without an entry shows its items.
	/// </summary>
	[SerializeField]
	protected List<CatalogueContent> catalogueContent = new List<CatalogueContent>();

	#endregion

	#region Variables

	/// <summary>
	/// With checkFilled, a category button is hidden while its category has nothing to show.
	/// </summary>
	protected bool checkFilled = true;

	protected ScrollViewList scrollViewList;
	protected GiftButton giftButton;
	protected CataloguePreviousButton previousButton;

	protected Dictionary<string, CatalogueCategory> categoryDictionary = new Dictionary<string, CatalogueCategory>();
	protected List<CatalogueCategory> categories = new List<CatalogueCategory>();
	protected CatalogueCategory selectedCategory;
	protected CatalogueCategory currencyCategory;

	private List<CatalogueTabButton> catalogueTabButtons = new List<CatalogueTabButton>();
	private List<CatalogueCategory> previousCategories = new List<CatalogueCategory>();
	private List<InAppPurchase> inAppPurchases = new List<InAppPurchase>();
	private List<CurrencyConverter> currencyConverters = new List<CurrencyConverter>();

	private Item selectedItem;
	private Item pendingFocus;

	#endregion

	#region Properties

	public List<CatalogueCategory> Categories
	{
		get
		{
			return categories;
		}
	}

	public List<CatalogueTabButton> CatalogueTabButtons
	{
		get
		{
			return catalogueTabButtons;
		}
	}

	public CatalogueCategory SelectedCategory
	{
		get
		{
			return selectedCategory;
		}
	}

	public CatalogueCategory CurrencyCategory
	{
		get
		{
			return currencyCategory;
		}
	}

	public CataloguePreviousButton PreviousButton
	{
		get
		{
			return previousButton;
		}
	}

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("TabButtons", CachedTransform.FindChild("Content/TabButtons"));
		cachedTransforms.Add("Badges", CachedTransform.FindChild("Content/ScrollView/Badges"));

		giftButton = CachedTransform.FindChild("Content/GiftButton").GetComponent<GiftButton>();
		giftButton.InitializeBase(GiftButton.Sources.Store);

		previousButton = CachedTransform.FindChild("Content/PreviousButton").GetComponent<CataloguePreviousButton>();
		previousButton.InitializeBase();

		scrollViewList = new ScrollViewList(CreateBadge, cachedTransforms["Badges"].GetComponent<UIGrid>());

		UpdateDragCamera(dragCamera);
	}

	private ScrollViewObject<T> CreateBadge()
	{
		return InitializeObject(badgePrefab, badgePrefab.name, cachedTransforms["Badges"]) as ScrollViewObject<T>;
	}

	/// <summary>
	/// Makes the pooled badges while the game loads, so opening the tab makes none.
	/// </summary>
	public void InitializeObjects()
	{
		scrollViewList.Fill(badgeCount);
	}

	/// <summary>
	/// Builds the tab's categories from the store's, with a button for each top category, and a
	/// currency category when a content entry asks for one. The store front pages are filled
	/// last, as their sets point at the other categories.
	/// </summary>
	public void InitializeCategories(Dictionary<string, StoreCategory> storeCategories)
	{
		categories.Clear();
		categoryDictionary.Clear();
		previousCategories.Clear();
		selectedCategory = null;

		foreach (StoreCategory storeCategory in storeCategories.Values)
		{
			CatalogueCategory category = CreateCategory(storeCategory);
			categories.Add(category);
			categoryDictionary.Add(category.ID, category);
		}

		CatalogueContent currencyContent = catalogueContent.Find(c => c.ContentType == CatalogueContent.ContentTypes.Currency);
		if (currencyContent != null)
		{
			currencyCategory = new CatalogueCategory(currencyContent.Id, currencyContent);
			currencyContent.LinkedCategory = currencyCategory;
			categories.Add(currencyCategory);
			categoryDictionary.Add(currencyCategory.ID, currencyCategory);
		}

		List<CatalogueContent> itemContent = new List<CatalogueContent>();
		AddItemContent(categories, itemContent);

		foreach (CatalogueCategory category in categories)
		{
			InitializeStoreFront(category, itemContent);
		}

		InitializeObjects(catalogueTabButtons, categories.Count, tabButtonPrefab, cachedTransforms["TabButtons"]);
		for (int i = 0; i < catalogueTabButtons.Count; i++)
		{
			catalogueTabButtons[i].Initialize(this);
			catalogueTabButtons[i].UpdateCategory(i < categories.Count ? categories[i] : null, checkFilled);
		}

		cachedTransforms["TabButtons"].GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// One category with its subcategories; each item is linked to the deepest category holding
	/// it, which is where focusing the item opens the shop.
	/// </summary>
	private CatalogueCategory CreateCategory(StoreCategory storeCategory)
	{
		CatalogueContent content = catalogueContent.Find(c => c.Id == storeCategory.ID) ?? new CatalogueContent(storeCategory.ID, CatalogueContent.ContentTypes.Category);
		CatalogueCategory category = new CatalogueCategory(storeCategory.ID, content);
		content.LinkedCategory = category;

		List<Item> items = new List<Item>(storeCategory.Objects);

		foreach (StoreCategory storeSubcategory in storeCategory.Subcategories.Values)
		{
			CatalogueCategory subcategory = CreateCategory(storeSubcategory);
			category.AddSubcategory(subcategory);
			subcategory.Items.FindAll(i => !items.Contains(i)).ForEach(i => items.Add(i));
		}

		category.Items = items;

		foreach (Item item in storeCategory.Objects)
		{
			if (this is CatalogueTab)
			{
				item.CurrentStage.StoreData.LinkedCatalogueCategory = category;
			}
			else
			{
				item.CurrentStage.StoreData.LinkedOutfitCategory = category;
			}
		}

		return category;
	}

	private void AddItemContent(List<CatalogueCategory> source, List<CatalogueContent> itemContent)
	{
		foreach (CatalogueCategory category in source)
		{
			if (category.Content.ContentType == CatalogueContent.ContentTypes.Category)
			{
				itemContent.Add(category.Content);
			}

			AddItemContent(category.Subcategories, itemContent);
		}
	}

	private void InitializeStoreFront(CatalogueCategory category, List<CatalogueContent> itemContent)
	{
		if (category.Content.IsStoreFront)
		{
			category.Content.StoreFront.Sets.HandleAction(s => s.Initialize(this, categoryDictionary, itemContent, category.Subcategories.IsFilled() ? category : null));
		}

		category.Subcategories.HandleAction(c => InitializeStoreFront(c, itemContent));
	}

	public void AddInAppPurchases(InAppPurchase inAppPurchase)
	{
		inAppPurchases.Add(inAppPurchase);
	}

	public void AddCurrencyConverter(CurrencyConverter currencyConverter)
	{
		currencyConverters.Add(currencyConverter);
	}

	#endregion

	#region Visibility

	/// <summary>
	/// The list is filled a frame after the tab is enabled, once the subclass has cleared it: on
	/// the category chosen before (with its focused item), or on the first category.
	/// </summary>
	public override void Enable()
	{
		base.Enable();

		StopCoroutine("ShowCategory");
		StartCoroutine("ShowCategory");
	}

	private IEnumerator ShowCategory()
	{
		yield return null;

		if (selectedCategory == null && categories.IsFilled())
		{
			UpdateSelectionWithFocus(catalogueTabButtons.Find(b => b.Category == categories.First()), null);
		}
		else if (selectedCategory != null)
		{
			UpdateButtons();
			HandleCategory(selectedCategory, pendingFocus);
		}

		pendingFocus = null;
	}

	/// <summary>
	/// Empties the list; enabling the tab fills it again.
	/// </summary>
	public override void Clear()
	{
		base.Clear();

		if (scrollViewList != null)
		{
			scrollViewList.Clear();
		}
	}

	#endregion

	#region Categories

	/// <summary>
	/// A tapped category button: a manual choice starts a new trail of categories.
	/// </summary>
	public void UpdateSelection(CatalogueTabButton selectedButton)
	{
		Item focusedItem = pendingFocus;
		pendingFocus = null;

		UpdateSelectionWithFocus(selectedButton, focusedItem);
	}

	/// <summary>
	/// Opens the button's category, or with no button the category already chosen, showing the
	/// focused item first.
	/// </summary>
	public virtual void UpdateSelectionWithFocus(CatalogueTabButton selectedButton, Item focusedItem)
	{
		if (selectedButton != null && selectedButton.Category != null && selectedButton.Category != selectedCategory)
		{
			previousCategories.Clear();
			selectedCategory = selectedButton.Category;
		}

		if (selectedCategory == null)
		{
			return;
		}

		UpdateButtons();
		HandleCategory(selectedCategory, focusedItem);
	}

	/// <summary>
	/// Chooses the category without showing it yet (UpdateSelection shows it). With
	/// addPrevious the category left is kept for the previous button; with resetSet a store
	/// front opens on its page rather than on a set.
	/// </summary>
	public void UpdateCategory(CatalogueCategory category, Item focusedItem, bool addPrevious, bool resetSet)
	{
		if (addPrevious && selectedCategory != null && selectedCategory != category)
		{
			previousCategories.Add(selectedCategory);
		}

		selectedCategory = category;
		pendingFocus = focusedItem;

		if (resetSet && category != null && category.Content.IsStoreFront)
		{
			category.Content.StoreFront.SelectedSet = null;
		}
	}

	/// <summary>
	/// Back to the category opened before; a store front showing a set goes back to its page.
	/// </summary>
	public void PreviousCategory()
	{
		if (selectedCategory != null && selectedCategory.Content.IsStoreFront && selectedCategory.Content.StoreFront.SelectedSet != null)
		{
			selectedCategory.Content.StoreFront.SelectedSet = null;
			RefreshCurrentCategory();
			return;
		}

		if (previousCategories.IsFilled())
		{
			CatalogueCategory previous = previousCategories.Last();
			previousCategories.Remove(previous);

			UpdateCategory(previous, null, false, false);
			UpdateSelectionWithFocus(null, null);
		}
	}

	public void RefreshCurrentCategory(Item focusedItem = null)
	{
		if (selectedCategory != null)
		{
			HandleCategory(selectedCategory, focusedItem);
		}
	}

	/// <summary>
	/// Fills the list for the category. Item categories are filled by the subclass; the base
	/// fills store fronts (their page of sets, or the items of the set opened) and the currency
	/// offers.
	/// </summary>
	public virtual void HandleCategory(CatalogueCategory selectedCategory, Item focusedItem = null)
	{
		this.selectedCategory = selectedCategory;

		Clear();
		UpdatePreviousButton();

		switch (selectedCategory.Type)
		{
		case CatalogueContent.ContentTypes.StoreFront:
			CatalogueStoreFrontSet selectedSet = selectedCategory.Content.StoreFront.SelectedSet;

			if (selectedSet != null)
			{
				HandleItems(new List<Item>(selectedSet.AvailableItems), focusedItem, true);
			}
			else
			{
				foreach (CatalogueStoreFrontSet set in selectedCategory.Content.StoreFront.Sets)
				{
					set.Update(this, selectedCategory.Subcategories.IsFilled() ? selectedCategory : null);

					if (set.IsActive && set.IsAvailable)
					{
						InsertStoreFront(set);
					}
				}
			}
			break;

		case CatalogueContent.ContentTypes.Currency:
			int index = 0;

			foreach (InAppPurchase inAppPurchase in inAppPurchases)
			{
				bool currency = inAppPurchase.ProductType == InAppPurchase.ProductTypes.Gems || (inAppPurchase.ProductType == InAppPurchase.ProductTypes.Pearls && BuildProfile.Instance.PearlsActive);

				if (currency && inAppPurchase.IsPurchasable)
				{
					InsertInAppPurchase(index++, inAppPurchase, inAppPurchase.RequiresSubscription);
				}
			}

			foreach (CurrencyConverter converter in currencyConverters)
			{
				InsertConverter(index++, converter);
			}
			break;
		}
	}

	/// <summary>
	/// Fills the list with the items; the focused item comes first.
	/// </summary>
	public virtual void HandleItems(List<Item> items, Item focusedItem = null, bool isStoreFrontCollection = false)
	{
	}

	protected virtual void InsertInAppPurchase(int index, InAppPurchase inAppPurchase, bool isVIP = false)
	{
	}

	protected virtual void InsertConverter(int index, CurrencyConverter converter)
	{
	}

	protected virtual void InsertStoreFront(CatalogueStoreFrontSet set)
	{
	}

	/// <summary>
	/// Shows the currency offers, as the gem and pearl counters and the store fronts ask.
	/// </summary>
	public void FocusCurrency()
	{
		if (currencyCategory == null)
		{
			return;
		}

		UpdateCategory(currencyCategory, null, true, true);
		UpdateSelection(catalogueTabButtons.Find(b => b.Category == currencyCategory));
	}

	/// <summary>
	/// Chooses the item's category with the item first in the list; the list shows it when the
	/// tab is enabled next.
	/// </summary>
	public void FocusItem(Item item, CatalogueCategory category)
	{
		previousCategories.Clear();
		UpdateCategory(category, item, false, true);
	}

	private bool Contains(CatalogueCategory parent, CatalogueCategory category)
	{
		return parent.Subcategories.Find(c => c == category || Contains(c, category)) != null;
	}

	/// <summary>
	/// The button of the top category holding the selected category shows as selected.
	/// </summary>
	private void UpdateButtons()
	{
		CatalogueCategory topCategory = categories.Find(c => c == selectedCategory || Contains(c, selectedCategory));

		catalogueTabButtons.HandleAction(b => b.UpdateSelected(b.Category != null && b.Category == topCategory));
	}

	private void UpdatePreviousButton()
	{
		bool setOpened = selectedCategory.Content.IsStoreFront && selectedCategory.Content.StoreFront.SelectedSet != null;
		string target = previousCategories.IsFilled() ? previousCategories.Last().ID : (setOpened ? selectedCategory.ID : null);

		previousButton.UpdateButton(target);
	}

	#endregion

	#region Getters

	/// <summary>
	/// A category by id, or by a path of ids such as "Decoration/Furniture".
	/// </summary>
	public CatalogueCategory GetCategory(string path)
	{
		Dictionary<string, CatalogueCategory> dictionary = categoryDictionary;
		CatalogueCategory category = null;

		foreach (string id in path.Split('/'))
		{
			if (dictionary == null || !dictionary.TryGetValue(id, out category))
			{
				return FindCategory(categories, path);
			}

			dictionary = category.SubCategoryDictionary;
		}

		return category;
	}

	private CatalogueCategory FindCategory(List<CatalogueCategory> source, string id)
	{
		foreach (CatalogueCategory category in source)
		{
			CatalogueCategory found = category.ID == id ? category : FindCategory(category.Subcategories, id);

			if (found != null)
			{
				return found;
			}
		}

		return null;
	}

	/// <summary>
	/// The deepest category holding an item of the given kind, so the most specific shelf opens.
	/// </summary>
	public CatalogueCategory GetCategory(ItemCategoryData categoryData)
	{
		return FindCategory(categories, categoryData);
	}

	private CatalogueCategory FindCategory(List<CatalogueCategory> source, ItemCategoryData categoryData)
	{
		foreach (CatalogueCategory category in source)
		{
			if (category.Items.Find(i => categoryData.IsMatch(i)) != null)
			{
				return FindCategory(category.Subcategories, categoryData) ?? category;
			}
		}

		return null;
	}

	/// <summary>
	/// Adds the items of the categories and their subcategories that pass the condition, each
	/// once.
	/// </summary>
	public List<Item> GetAllItems(List<Item> items, List<CatalogueCategory> source, Predicate<Item> condition)
	{
		foreach (CatalogueCategory category in source)
		{
			category.Items.FindAll(i => condition(i) && !items.Contains(i)).ForEach(i => items.Add(i));
			GetAllItems(items, category.Subcategories, condition);
		}

		return items;
	}

	public virtual List<ScrollViewObject<T>> GetBadges(string id)
	{
		return new List<ScrollViewObject<T>>();
	}

	public virtual T GetBadge(string id)
	{
		return null;
	}

	#endregion

	#region Selection

	/// <summary>
	/// Marks the item chosen in the list: its badge shows as selected, the one chosen before does
	/// not any more, and the gift button offers the item.
	/// </summary>
	public void UpdateSelectedItem(Item item, T badge = null)
	{
		if (selectedItem != null)
		{
			selectedItem.IsSelected = false;

			foreach (ScrollViewObject<T> previous in GetBadges(selectedItem.ID))
			{
				CatalogueBadge previousBadge = previous as CatalogueBadge;

				if (previousBadge != null)
				{
					previousBadge.ItemBadge.UpdateSelected(false);
				}
			}
		}

		selectedItem = item;

		if (item == null)
		{
			return;
		}

		item.IsSelected = true;

		CatalogueBadge catalogueBadge = (badge ?? GetBadge(item.ID)) as CatalogueBadge;

		if (catalogueBadge != null)
		{
			item.SelectedCurrency = catalogueBadge.ItemBadge.CurrencyType;
			catalogueBadge.ItemBadge.UpdateSelected(true);
			giftButton.UpdateButtonWithBadge(catalogueBadge);
		}
	}

	#endregion
}
