/*
 * Displays one catalogue item in a badge, either as an owned item with a use button or as a store
 * offer priced in pearls, gems or an ad, and handles preview, purchase and equipping.
 * InitializeBase caches children, the object's mesh and renderer, and the positions the locked
 * layout uses. UpdateBadge(Item) builds the owned layout; the three-argument overload builds
 * either a purchasable layout or, when theme, equipment or level requirements are unmet, a locked
 * one. HandleItemPurchase leads to AdPurchaseHandled or PurchaseHandled, which may equip an outfit
 * through Use.
 */
using UnityEngine;

/// <summary>
/// Catalogue item badge.
/// </summary>
public class CatalogueItemBadge : CatalogueObjectBadge
{
	/// <summary>
	/// Initializers for item badge.
	/// </summary>
	private Item item;
	/// <summary>
	/// When set through IgnorePreview, TogglePreview leaves the selection alone and only hides the
	/// selected highlight.
	/// </summary>
	private bool ignorePreview;
	
	/// <summary>
	/// Renderer for item object.
	/// </summary>
	private Renderer cachedRenderer;

	/// <summary>
	/// Mesh filter.
	/// </summary>
	private MeshFilter cachedMeshFilter;
	
	/// <summary>
	/// Localized objects for renderer and mesh filter.
	/// </summary>
	private LocalizedObject requiredLevelLocalizedObject;
	private LocalizedObject useLocalizedObject;

	/// <summary>
	/// Positions for object and title.
	/// </summary>
	private Vector3 objectPosition = Vector3.zero;
	private Vector3 blackPosition = Vector3.zero;
	private Vector3 titlePosition = Vector3.zero;
	
	/// <summary>
	/// Default transforms.
	/// </summary>
	private OriginalTransform titleTransform;
	private OriginalTransform objectTransform;

	/// <summary>
	/// Buy button.
	/// </summary>
	private LocalizedObject buyLocalizedObject;
	
	/// <summary>
	/// Unique getter for item variable.
	/// </summary>
	public Item Item { get { return item; } }

	/// <summary>
	/// Unique setter for ignore preview.
	/// </summary>
	public bool IgnorePreview { set { ignorePreview = value; } }

	/// <summary>
	/// Base initializer for catalogue item badge.
	/// </summary>
	public override void InitializeBase()
	{
		base.InitializeBase ();
		contentType = CatalogueBadge.ContentTypes.Item;

		// Config components
		cachedTransforms.Add("Title", CachedTransform.FindChild("Title"));
		cachedTransforms.Add("Front", CachedTransform.FindChild("Front"));
		cachedTransforms.Add("Back", CachedTransform.FindChild("Back"));
		cachedTransforms.Add("Selected", CachedTransform.FindChild("Preview/Background"));
		// Active and Inactive sit under Front, so both are hidden whenever the information back
		// side is shown.
		cachedTransforms.Add("Active", cachedTransforms["Front"].FindChild("Active"));
		cachedTransforms.Add("Inactive", cachedTransforms["Front"].FindChild("Inactive"));
		
		// Config transforms
		cachedTransforms.Add("ObjectHolder", cachedTransforms["Front"].FindChild("ObjectHolder"));
		cachedTransforms.Add("Object", cachedTransforms["ObjectHolder"].FindChild("Object"));
		
		// Config buttons
		cachedTransforms.Add("BuyButton", cachedTransforms["Active"].FindChild("BuyButton"));
		cachedTransforms.Add("UseButton", cachedTransforms["Active"].FindChild("UseButton"));
		cachedTransforms.Add("VIP", cachedTransforms["Active"].FindChild("VIP"));
		
		// Config specials 
		cachedTransforms.Add("Upgrade", cachedTransforms["Active"].FindChild("Upgrade"));
		cachedTransforms.Add("Clock", cachedTransforms["Active"].FindChild("Clock"));
		
		// Config buy button
		buyLocalizedObject = cachedTransforms["BuyButton"].FindChild("Title").GetComponent<LocalizedObject>();
		
		// Config labels
		cachedLabels.Add("Title", cachedTransforms["Title"].GetComponent<UILabel>());
		cachedLabels.Add("Time", cachedTransforms["Clock"].FindChild("Time").GetComponent<UILabel>());
		
		// Config currency objects
		currencyObjects.Add("Gems", cachedTransforms["Active"].FindChild("Gems").GetComponent<CurrencyCatalogueObject>());
		currencyObjects.Add("Pearls", cachedTransforms["Active"].FindChild("Pearls").GetComponent<CurrencyCatalogueObject>());
		currencyObjects.Add("Ad", cachedTransforms["Active"].FindChild("Ad").GetComponent<CurrencyCatalogueObject>());

		// Config renderer and mesh filter
		cachedRenderer = cachedTransforms["Object"].GetComponent<Renderer>();
		cachedMeshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();

		// Config localized objects
		requiredLevelLocalizedObject = cachedTransforms["Inactive"].FindChild("RequiredLevel").GetComponent<LocalizedObject>();
		useLocalizedObject = cachedTransforms["UseButton"].FindChild("Title").GetComponent<LocalizedObject>();

		// Config transforms
		titleTransform = new OriginalTransform(cachedTransforms["Title"], true);
		// The recorded original transforms let the purchasable layout undo the holder and title
		// moves made by the locked layout.
		objectTransform = new OriginalTransform(cachedTransforms["ObjectHolder"], true);

		// Config positions
		objectPosition = cachedTransforms["ObjectHolder"].localPosition - new Vector3(0, 20, 0);
		// Offsets are taken from the holder's position at initialization: 20 units down for the
		// owned layout and 30 units down for the locked layout.
		blackPosition = cachedTransforms["ObjectHolder"].localPosition - new Vector3(0, 30, 0);
		titlePosition = cachedLabels["Title"].cachedTransform.localPosition;
		// The locked layout keeps the title's y and z but moves it to x = 0.
		titlePosition.x = 0;
		
		InitializeHeads(true);
	}

	/// <summary>
	/// Updators for item badge.
	/// </summary>
	public void UpdateBadge(Item item)
	{
		// Config values
		this.item = item;

		// Config default currency
		UpdateCurrency();

		// Config information
		UpdateInformation(item.InformationToggled);

		// Config positions
		cachedTransforms["ObjectHolder"].localPosition = objectPosition;
		
		// Config object
		cachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData);
		cachedLabels["Title"].text = item.LocalizedDisplayName;

		item.UpdateMesh(cachedMeshFilter);
		item.UpdateMaterials(cachedRenderer);
				
		// Config components
		SetActive(cachedTransforms["Active"].gameObject, true);
		// Owned layout: Active side with the use button, no buy button, and no upgrade or clock
		// markers.
		SetActive(cachedTransforms["Inactive"].gameObject, false);
		SetActive(cachedTransforms["UseButton"].gameObject, true);
		SetActive(cachedTransforms["BuyButton"].gameObject, false);
		SetActive(cachedTransforms["VIP"].gameObject, item.CurrentStage.InformationData.VIPRequired);

		SetActive(cachedTransforms["Upgrade"].gameObject, false);
		SetActive(cachedTransforms["Clock"].gameObject, false);

		// Config labels
		UpdateLabels();

		// Config heads
		UpdateHeads(item);
		
		// Clear objects
		ClearCurrencyObjects();

		// Config selected
		UpdateSelected(item.IsSelected);
	}
		
	/// <summary>
	/// Updator for item badge.
	/// </summary>
	public void UpdateBadge(Item item, Currency.Types currencyType, int amount)
	{
		// Config values
		this.item = item;
		// Stored so HandleItemPurchase charges this currency and amount, and so the highlight only
		// shows when the item's SelectedCurrency matches; an item offered for pearls and for an ad
		// highlights only the matching badge.
		this.currencyType = currencyType;
		this.amount = amount;
		
		// Config information
		UpdateInformation(item.InformationToggled);
		
		// Check state
		bool requiredLevel = item.CurrentStage.InformationData.IsRequiredLevel && item.CurrentStage.OwnsRequiredEquipment && item.CurrentStage.InformationData.IsUnlocked;
		
		// Update renderer
		Item inactiveItem = requiredLevel ? item : item.CurrentStage.InformationData.GetInactiveItem ?? item;
		// requiredLevel is true only when the level is reached, the required equipment is owned
		// and the item is unlocked; otherwise the stage's inactive item is drawn, or the item
		// itself if GetInactiveItem is null, with UpdateMaterials given true as its second
		// argument.
		inactiveItem.UpdateMesh(cachedMeshFilter);
		inactiveItem.UpdateMaterials(cachedRenderer, !requiredLevel);

		// Config object
		cachedTransforms["Object"].SetLocal(inactiveItem.CurrentStage.InventoryData.TransformData.TransformData);
		cachedLabels["Title"].text = item.LocalizedDisplayName;
		
		// Config components
		SetActive(cachedTransforms["Active"].gameObject, requiredLevel);
		SetActive(cachedTransforms["Inactive"].gameObject, !requiredLevel);
		
		// Config active buttons
		if (requiredLevel)
		{
			SetActive(cachedTransforms["VIP"].gameObject, item.CurrentStage.InformationData.VIPRequired);

			// The upgrade marker only appears for equipment stages flagged as upgrades.
			SetActive(cachedTransforms["Upgrade"].gameObject, item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Equipment && item.CurrentStage.EquipmentData.IsUpgrade);
			// The clock appears when the item creates a plant whose first stage takes a positive
			// number of seconds to evolve; the plant resource is looked up by PlantCreatedID.
			SetActive(cachedTransforms["Clock"].gameObject, item.CurrentStage.WorldData.CreatesPlant && Manager<GameManager>.Instance.PlantSystem.Resources.Objects[item.CurrentStage.WorldData.PlantCreatedID].Component.Data.Stages[0].SecondsToEvolve.IsPositive());

			if (item.CurrentStage.WorldData.CreatesPlant)
			{
				// The time text is written for every plant-creating item, even when the clock
				// stays hidden because the time is not positive.
				cachedLabels["Time"].text = Manager<GameManager>.Instance.PlantSystem.Resources.Objects[item.CurrentStage.WorldData.PlantCreatedID].Component.Data.Stages[0].SecondsToEvolve.ToSingleTime();
			}

			// Reset transforms
			objectTransform.RestoreLocal(cachedTransforms["ObjectHolder"]);
			// Restores the positions recorded at initialization, undoing the moves a locked layout
			// made on an earlier update.
			titleTransform.RestoreLocal(cachedTransforms["Title"]);

			// Config buttons
			SetActive(cachedTransforms["UseButton"].gameObject, false);
			SetActive(cachedTransforms["BuyButton"].gameObject, true);
			
			// Config localization
			buyLocalizedObject.UpdateLabel(currencyType != Currency.Types.Ad ? "BUY_BUTTON" : "WATCH_BUTTON");
			
			// Check for automatic ad
			if (currencyType == Currency.Types.Ad && item.ShowAd)
			{
				// Offered at most once per item, since ShowHelperAd clears item.ShowAd before
				// anything else.
				ShowHelperAd();
			}

			// Update objects
			UpdateCurrencyObjects();
		}
		
		// Config inactive buttons
		else
		{
			// Config positions
			cachedTransforms["ObjectHolder"].localPosition = blackPosition;
			cachedTransforms["Title"].localPosition = titlePosition;
			
			// Both flags are negated: unlocked is true when the theme is not unlocked, and
			// equipped is true when the required equipment is missing. The message shown follows
			// that priority, so an item blocked by both theme and level shows only REQUIRED_THEME.
			bool unlocked = !item.CurrentStage.InformationData.IsUnlocked;
			bool equipped = !item.CurrentStage.OwnsRequiredEquipment;
			
			// Config localization
			if (unlocked)
			{
				requiredLevelLocalizedObject.UpdateLabel("REQUIRED_THEME", Manager<ThemeEventManager>.Instance.GetEvent(item.CurrentStage.InformationData.Theme).LocalizedDisplayName);
			}
			else if (equipped)
			{
				requiredLevelLocalizedObject.UpdateLabel("REQUIRED_EQUIPMENT", item.CurrentStage.GetRequiredEquipment(true).LocalizedDisplayName);
			}
			else
			{
				// Reaching this branch means the theme is unlocked and the equipment is owned, so
				// only the level requirement is unmet.
				requiredLevelLocalizedObject.UpdateLabel("REQUIRED_LEVEL", item.CurrentStage.InformationData.LevelRequired);
			}
			
			// Clear objects
			ClearCurrencyObjects();
		}

		// Config heads
		UpdateHeads(inactiveItem);
		
		// Config selected
		UpdateSelected(item.IsSelected && item.SelectedCurrency == currencyType);
	}
	
	/// <summary>
	/// Updator for currency.
	/// </summary>
	private void UpdateCurrency()
	{
		// A positive pearl price wins over a gem price; if neither is positive, currencyType and
		// amount keep the values from the previous update.
		if (item.CurrentStage.StoreData.ProcessedCataloguePearlPrice.IsPositive())
		{
			currencyType = Currency.Types.Pearls;
			amount = item.CurrentStage.StoreData.ProcessedCataloguePearlPrice;
		}
		else if (item.CurrentStage.StoreData.ProcessedCatalogueGemPrice.IsPositive())
		{
			currencyType = Currency.Types.Gems;
			amount = item.CurrentStage.StoreData.ProcessedCatalogueGemPrice;
		}
	}
	
	/// <summary>
	/// Updator for labels.
	/// </summary>
	private void UpdateLabels()
	{
		switch(item.Data.Type)
		{
		// Only outfits relabel the use button, as UNEQUIP when worn and EQUIP otherwise; other
		// item types leave the label unchanged.
		case ItemData.Types.Outfit: useLocalizedObject.UpdateLabel(item.CurrentStage.OutfitData.Equiped ? "UNEQUIP" : "EQUIP"); break;
		}
	}

	/// <summary>
	/// Updator for selected.
	/// </summary>
	public void UpdateSelected(bool isSelected)
	{
		cachedTransforms["Selected"].gameObject.SetActive(isSelected);
	}

	/// <summary>
	/// Toggles preview.
	/// </summary>
	public void TogglePreview()
	{		
		// Without an item, or with preview ignored, a click only clears the highlight.
		if (item != null && !ignorePreview)
		{
			// Toggle outfit selection
			if (item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Outfit)
			{
				// True when this badge's currency is the one the item is selected with.
				bool equiped = item.IsSelected && item.SelectedCurrency == currencyType;

				// Undress clothing outfit
				if (item.CurrentStage.IsSelectable)
				{
					// Clicking a worn outfit whose badge is already selected does nothing.
					// Otherwise the outfit tab either reverts to the player's equipped outfit of
					// that type with no badge, when this badge was selected, or selects this item
					// with this badge.
					if (!item.CurrentStage.OutfitData.Equiped || !equiped)
					{
						OutfitTab outfitTab = (OutfitTab)Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.OutfitTab];

						ItemOutfitData.OutfitTypes outfitType = item.CurrentStage.OutfitData.OutfitType;
						outfitTab.UpdateSelectedItem(equiped ? Manager<DataManager>.Instance.PlayerData.GetEquipedOutfitByType(item.CurrentStage.OutfitData.OutfitType, false) : item, equiped ? null : badge, true, false, outfitType);
					}
				}
			}
			// Toggle store selection
			else
			{
				((CatalogueTab)Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.CatalogueTab]).UpdateSelectedItem(item, badge);
			}
		}
		else
		{
			cachedTransforms["Selected"].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Toggles information.
	/// </summary>
	public void ToggleInformation()
	{
		// The flag lives on the item, so later UpdateBadge calls for the same item open on the
		// same side.
		item.InformationToggled = !item.InformationToggled;
		UpdateInformation(item.InformationToggled);
	}

	/// <summary>
	/// Updator for information.
	/// </summary>
	private void UpdateInformation(bool informationToggled)
	{
		SetActive(cachedTransforms["Back"].gameObject, informationToggled);
		SetActive(cachedTransforms["Front"].gameObject, !informationToggled);

		if (informationToggled)
		{
			// The subtitle is coloured with the ThemeColor of the theme event whose Theme matches
			// the item's theme.
			cachedTransforms["Back"].FindChild("Subtitle").GetComponent<UILabel>().color = Manager<ThemeEventManager>.Instance.Events.Find(delegate(ThemeEvent t){ return t.Theme == item.CurrentStage.InformationData.Theme; }).ThemeColor;
			cachedTransforms["Back"].FindChild("Subtitle").GetComponent<LocalizedObject>().UpdateLabel(item.CurrentStage.InformationData.Theme.ToString().ToUpper());
			cachedTransforms["Back"].FindChild("Description").GetComponent<UILabel>().text = item.LocalizedDescription;
		}
	}

	/// <summary>
	/// Shows neutral ad.
	/// </summary>
	public void ShowNeutralAd()
	{
		string itemName = item.LocalizedDisplayName;
		// Completing the rewarded video calls AdPurchaseHandled, which grants the item.
		Manager<AdvertisementManager>.Instance.ShowAd(AdvertisementType.RewardedVideo, true, AdPurchaseHandled, AdvertisementRewardType.Neutral, null, "Get this " + itemName, string.Format("Watch an offer and get this {0}!", itemName));
	}

	/// <summary>
	/// Shows helper ad.
	/// </summary>
	public void ShowHelperAd()
	{
		// Cleared before the options check, so the helper ad is not offered again for this item
		// even when automatic ads are off.
		item.ShowAd = false;

		if (!Manager<DataManager>.Instance.Options.HandleAutomaticAds)
		{
			return;
		}

		Manager<AdvertisementManager>.Instance.ShowAd(AdvertisementType.RewardedVideo, true, AdPurchaseHandled, AdvertisementRewardType.Helper, null, "Need help?", "Watch this message and get", "1 " + item.LocalizedDisplayName, "Get help now!");
	}

	/// <summary>
	/// Handles item purchase.
	/// </summary>
	public void HandleItemPurchase()
	{
		// Handle ad purchase
		if (currencyType == Currency.Types.Ad)
		{			
			// In the editor the ad is skipped and the purchase is granted at once.
			if (Application.isEditor)
			{
				AdPurchaseHandled();
			}
			else
			{
				ShowNeutralAd();
			}
		}
		// Handle default purchase
		else
		{
			// Purchase item
			if (Manager<GameManager>.Instance.ItemSystem.PurchaseItem(item, currencyType, amount))
			{		
				PurchaseHandled();
			}
			else if (Manager<MenuManager>.Instance.Messages.Assigned)
			{
				// On a failed purchase while a message is assigned, the selected tab is cast to
				// StoreTab<CatalogueBadge> and the item, category and, for store fronts only, the
				// selected set are stored in CataloguePreviousButton's static fields; otherwise
				// the set is stored as null.
				StoreTab<CatalogueBadge> storeTab = (StoreTab<CatalogueBadge>)Manager<MenuManager>.Instance.InventoryPopup.SelectedTab;
				
				// Move data to previous button
				CataloguePreviousButton.FocusedItem = item;
				CataloguePreviousButton.FocusedCategory = storeTab.SelectedCategory;
				CataloguePreviousButton.FocusedSet = storeTab.SelectedCategory.Content.IsStoreFront ? storeTab.SelectedCategory.Content.StoreFront.SelectedSet : null;
			}
		}
	}
	
	/// <summary>
	/// Handles ad purchase.
	/// </summary>
	public void AdPurchaseHandled()
	{
		// The second argument is true on this ad path; PurchaseHandled then runs the same
		// follow-up as a paid purchase.
		Manager<GameManager>.Instance.ItemSystem.HandlePurchase(item, true);
		PurchaseHandled();
	}
	
	/// <summary>
	/// Handles purchase.
	/// </summary>
	public void PurchaseHandled()
	{	
		// Check for last object
		if (currencyType == Currency.Types.Ad)
		{
			// Ad purchases and equipment purchases refocus the item in the catalogue.
			item.FocusInCatalogue(false);
		}
		else
		{
			switch(item.Data.Type)
			{
			case ItemData.Types.Equipment: item.FocusInCatalogue(false); break;
			case ItemData.Types.Outfit:
				// Buying an outfit takes the object returned by Outfits.Objects.Last(), builds its
				// appearance when it is not null, rebinds this badge to it through the owned
				// layout, and equips it with Use.
				Item outfitItem = Manager<GameManager>.Instance.ItemSystem.Outfits.Objects.Last();

				if (outfitItem != null)
				{
					outfitItem.CreateItemAppearence();
				}
				
				UpdateBadge(outfitItem);
				Use();
				break;
			}
		}

		// Make sure that equipment does not inherit the purchase animation
		if (item.Data.Type != ItemData.Types.Equipment)
		{
			((PurchaseAnimation)Manager<MenuManager>.Instance.AnimationObjects.GetAnimation(AnimationObjects.AnimationTypes.CatalogueAnimation)).StartAnimation(item, cachedTransforms["ObjectHolder"], Manager<MenuManager>.Instance.InventoryPopup.SelectedTab.DragCamera.GetComponent<Camera>());
		}
		// Reported for every purchase, including equipment, which skips the animation above.
		Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.PurchasedItem, item.ID);
	}
	
	/// <summary>
	/// Handles use.
	/// </summary>
	public void Use()
	{
		// Only outfits react; for other item types Use does nothing.
		if (item.Data.Type == ItemData.Types.Outfit)
		{
			// Check state
			if (item.CurrentStage.OutfitData.Equiped)
			{
				switch(item.CurrentStage.OutfitData.OutfitType)
				{
				// Unequipping removes the part, except clothing, which is replaced by the base
				// clothing for the player's gender; the outfit tab then selects the player's
				// equipped outfit of that type.
				default: Manager<DataManager>.Instance.PlayerData.PlayerPreview.RemoveOutfitPart(item); break;
				case ItemOutfitData.OutfitTypes.Clothing: Manager<DataManager>.Instance.PlayerData.PlayerPreview.WearOutfitPart(Manager<DataManager>.Instance.PlayerData.Outfit.GenderData[Manager<DataManager>.Instance.PlayerData.Gender].BaseClothing); break;
				}
				
				// Choose previous item
				((OutfitTab)Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.OutfitTab]).UpdateSelectedItem(Manager<DataManager>.Instance.PlayerData.GetEquipedOutfitByType(item.CurrentStage.OutfitData.OutfitType, false), null, true, true, item.CurrentStage.OutfitData.OutfitType);
			}
			else
			{
				OutfitTab outfitTab = (OutfitTab)Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.OutfitTab];
				ItemOutfitData.OutfitTypes outfitType = item.CurrentStage.OutfitData.OutfitType;
				
				// The slot's previous outfit is read by OutfitType index before WearOutfitPart, so
				// its badge can be refreshed afterwards.
				outfitTab.UpdateSelectedItem(item, badge, false, false, outfitType);

				// Get previous outfit
				Item previousOutfitItem = Manager<DataManager>.Instance.PlayerData.Outfit.OutfitData[(int)item.CurrentStage.OutfitData.OutfitType];
				
				Manager<DataManager>.Instance.PlayerData.PlayerPreview.WearOutfitPart(item); // Equip
				Manager<AchievementsManager>.Instance.HandleOutfitPart(item.CurrentStage.OutfitData, false);
				
				// Update equiped state on previous outfit item
				if (previousOutfitItem != null)
				{
					// The previous outfit's badge is looked up in the selected tab, cast to
					// OutfitTab; when it is found, its use button label is recomputed.
					CatalogueBadge previousOutfitBadge = ((OutfitTab)Manager<MenuManager>.Instance.InventoryPopup.SelectedTab).GetBadge(previousOutfitItem.ID);
					
					if (previousOutfitBadge != null)
					{
						// Update outfit badge
						previousOutfitBadge.ItemBadge.UpdateLabels();
					}
				}
			}
			
			// Save game
			HandleData.SaveGame();
			
			// Update use button
			UpdateLabels();
		}
	}
}
