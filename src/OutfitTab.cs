/*
 * Store tab that lists outfit catalogue entries as badges, with a purchased-only filter and gender
 * filters, and keeps one picked item per outfit type on the player preview. HandleCategory passes
 * category items to HandleItems, which swaps in item-system instances, restores picks through
 * UpdateSelectedItem, sorts with SortItems and adds owned or purchasable badges. InitializeBase
 * must run before Enable, since it fills selectedItems and caches the toggle transforms the other
 * methods index.
 */
using System;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class OutfitTab : StoreTab<CatalogueBadge> {
	/// <summary>
	/// Holds the current pick for every outfit type, null meaning none; the keys exist only after
	/// InitializeBase adds every enum value.
	/// </summary>
	private Dictionary<ItemOutfitData.OutfitTypes, Item> selectedItems = new Dictionary<ItemOutfitData.OutfitTypes, Item>();
	/// <summary>
	/// Gender bit flags: an item whose outfit gender is not None is listed only when its flag is
	/// set here.
	/// </summary>
	private PlayerData.Genders genderSelected;
	private bool purchasedOnly;

	//Initialization
	public override void InitializeBase() {
		checkFilled = false;
		base.InitializeBase();

		cachedTransforms.Add("Preview", CachedTransform.FindChild("Content/Preview"));
		cachedTransforms.Add("PurchasedToggleBox", CachedTransform.FindChild("Content/Sorting/PurchasedToggleBox"));
		cachedTransforms.Add("MaleToggleBox", CachedTransform.FindChild("Content/Sorting/MaleToggleBox"));
		cachedTransforms.Add("FemaleToggleBox", CachedTransform.FindChild("Content/Sorting/FemaleToggleBox"));

		cachedTransforms["PurchasedToggleBox"].GetComponent<UIToggle>().Reset();
		cachedTransforms["MaleToggleBox"].GetComponent<UIToggle>().Reset();
		cachedTransforms["FemaleToggleBox"].GetComponent<UIToggle>().Reset();

		// A null entry per outfit type lets UpdateSelectedItem read selectedItems[type] without a
		// missing-key exception.
		foreach (ItemOutfitData.OutfitTypes outfitType in Enum.GetValues(typeof (ItemOutfitData.OutfitTypes))) {
			selectedItems.Add(outfitType, null);
		}
	}

	public override void Enable() {
		base.Enable();

		// Passing null for every type deselects earlier picks and their badges without touching
		// the preview, because updateOutfit is false.
		foreach (ItemOutfitData.OutfitTypes outfitType in Enum.GetValues(typeof (ItemOutfitData.OutfitTypes))) {
			UpdateSelectedItem(null, null, false, false, outfitType);
		}

		Manager<DataManager>.Instance.PlayerData.PlayerPreview.UpdateParent(cachedTransforms["Preview"]);

		Clear();
	}

	public override void Disable() {
		base.Disable();

		Manager<DataManager>.Instance.PlayerData.PlayerPreview.UpdateParent(null);
	}

	/// <summary>
	/// Replaces the pick for one outfit type, also swapping preview parts when updateOutfit is set.
	/// The gift button ends up showing the given or found badge, or else the top-sorted pick across
	/// all types.
	/// </summary>
	public void UpdateSelectedItem(Item selectedItem, CatalogueBadge badge = null, bool updateOutfit = false, bool findBadge = false, ItemOutfitData.OutfitTypes targetOutfitType = ItemOutfitData.OutfitTypes.Headgear) {
		// The old pick is unflagged, taken off the preview when updateOutfit is set, and its badge
		// unhighlighted.
		if (selectedItems[targetOutfitType] != null) {
			selectedItems[targetOutfitType].IsSelected = false;

			if (updateOutfit) {
				Manager<DataManager>.Instance.PlayerData.PlayerPreview.RemoveOutfitPart(selectedItems[targetOutfitType]);
			}

			CatalogueBadge previousBadge = GetBadge(selectedItems[targetOutfitType].ID);

			if (previousBadge != null) {
				previousBadge.ItemBadge.UpdateSelected(false);
			}
		}

		selectedItems[targetOutfitType] = selectedItem;

		if (selectedItem != null) {
			selectedItem.IsSelected = true;

			if (updateOutfit) {
				Manager<DataManager>.Instance.PlayerData.PlayerPreview.WearOutfitPart(selectedItem);
			}

			// A badge is looked up when asked, or when wearing an item that came without a badge
			// from the caller.
			if (findBadge || (updateOutfit && badge == null)) {
				badge = GetBadge(selectedItem.ID);
			}

			// With a badge, the item takes that badge's currency; with no badge but an owned
			// stage, the raw currency value 1 is used when the pearl price is positive and 0
			// otherwise.
			if (badge != null) {
				selectedItem.SelectedCurrency = badge.ItemBadge.CurrencyType;
				badge.ItemBadge.UpdateSelected(true);
			} else if (selectedItem.CurrentStage.IsOwned) {
				selectedItem.SelectedCurrency = (Currency.Types) (selectedItem.CurrentStage.StoreData.ProcessedCataloguePearlPrice.IsPositive() ? 1 : 0);
			}
		}

		if (badge != null) {
			giftButton.UpdateButtonWithBadge(badge);
		} else {
			// Without a badge, the non-null picks are sorted and the gift button shows the first,
			// since SortItems puts selected items first.
			List<Item> outfitsSelected = new List<Item>(selectedItems.Values);

			if (outfitsSelected.IsFilled()) {
				outfitsSelected = outfitsSelected.FindAll(i => i != null && i.IsSelected);
			}

			if (outfitsSelected.IsFilled()) {
				outfitsSelected.Sort(SortItems);
				giftButton.UpdateButtonWithItem(outfitsSelected.First(), true, false);
			}
		}
	}

	public override void HandleCategory(CatalogueCategory selectedCategory, Item focusedItem = null) {
		giftButton.UpdateButtonWithBadge(null);

		base.HandleCategory(selectedCategory, focusedItem);

		switch (this.selectedCategory.Type) {
		case CatalogueContent.ContentTypes.Category:
			HandleItems(new List<Item>(this.selectedCategory.Items), focusedItem);
			break;
		}
	}

	//Items Handling
	public override void HandleItems(List<Item> items, Item focusedItem = null, bool isStoreFrontCollection = false) {
		// Swaps catalogue entries for the items held in the item system, and outside store-front
		// collections also adds any item whose outfit data matches the first entry. items must not
		// be empty here, because items.First() is called, so an empty list returns at once.
		if (items.IsEmpty()) {
			return;
		}

		foreach (Item outfit in Manager<GameManager>.Instance.ItemSystem.Outfits.Objects) {
			// items.First() is read on each pass, so once the first entry has been replaced the
			// comparison uses the item-system instance.
			Item itemOutfit = items.Find(i => i.ID == outfit.ID);

			if (itemOutfit != null) {
				items.Replace(itemOutfit, outfit);
			} else if (!isStoreFrontCollection && outfit.CurrentStage.OutfitData.Equals(items.First().CurrentStage.OutfitData)) {
				items.Add(outfit);
			}
		}

		// The focused item is re-resolved by ID in the updated list; if no entry matches it
		// becomes null and nothing is focused.
		if (focusedItem != null) {
			focusedItem = items.Find(i => i.ID == focusedItem.ID);
		}

		foreach (ItemOutfitData.OutfitTypes outfitType in Enum.GetValues(typeof (ItemOutfitData.OutfitTypes))) {
			// The focused item claims its own outfit type and is worn on the preview; other types
			// fall back to the equipped outfit, trying the call with true first.
			if (focusedItem != null && focusedItem.CurrentStage.OutfitData.OutfitType == outfitType) {
				UpdateSelectedItem(focusedItem, null, true, true, outfitType);
			} else {
				Item equipedOutfit = Manager<DataManager>.Instance.PlayerData.GetEquipedOutfitByType(outfitType, true);

				if (equipedOutfit == null) {
					equipedOutfit = Manager<DataManager>.Instance.PlayerData.GetEquipedOutfitByType(outfitType);
				}

				if (equipedOutfit != null) {
					UpdateSelectedItem(equipedOutfit, null, false, true, outfitType);
				}
			}
		}

		items.Sort(SortItems);

		if (focusedItem != null) {
			items.Reposition(focusedItem, 0);
		}

		int itemsAdded = 0;

		foreach (Item item in items) {
			if (item.CurrentStage.OutfitData.Gender != PlayerData.Genders.None && !genderSelected.HasFlag(item.CurrentStage.OutfitData.Gender)) {
				continue;
			}

			// Owned outfits get one badge; unowned ones get up to two price badges, and only while
			// purchasedOnly is off and the item data reports purchasable.
			Item outfit = GetOutfit(item);
			bool firstItem = itemsAdded == 0;

			if (outfit != null) {
				AddOwnedOutfit(outfit);
				itemsAdded++;
			} else if (!purchasedOnly && item.Data.IsPurchasable(false, false, false, isStoreFrontCollection)) {
				bool addedToken = false;

				if (item.CurrentStage.StoreData.ProcessedCatalogueGemPrice > 0) {
					AddPurchasableOutfit(item, Currency.Types.Gems, item.CurrentStage.StoreData.ProcessedCatalogueGemPrice);
					addedToken = true;
					itemsAdded++;
				}

				if (item.CurrentStage.StoreData.ProcessedCataloguePearlPrice > 0) {
					// A pearl badge is added when no gem badge was, or when the stage is
					// purchasable and its level requirement met. Example: gems 50, pearls 10,
					// level unmet gives only the gem badge.
					if (!addedToken || (item.CurrentStage.Purchasable && item.CurrentStage.InformationData.IsRequiredLevel)) {
						AddPurchasableOutfit(item, Currency.Types.Pearls, item.CurrentStage.StoreData.ProcessedCataloguePearlPrice);
						itemsAdded++;
					}
				}
			}

			// firstItem is taken before this item's badges are added, so the gift button shows the
			// first item in sorted order that produced any badge.
			if (firstItem && itemsAdded.IsPositive()) {
				giftButton.UpdateButtonWithItem(item, true, true);
			}
		}
	}

	private void AddOwnedOutfit(Item item) {
		item.CreateItemAppearence();
		item.InformationToggled = false;

		scrollViewList.Add(delegate(ScrollViewObject<CatalogueBadge> b) {
			b.Enable();
		}, delegate(ScrollViewObject<CatalogueBadge> b) {
			((CatalogueBadge)b).UpdateBadge(item);
		});
	}

	private void AddPurchasableOutfit(Item item, Currency.Types currencyType, int price) {
		item.InformationToggled = false;

		scrollViewList.Add(delegate(ScrollViewObject<CatalogueBadge> b) {
			b.Enable();
		}, delegate(ScrollViewObject<CatalogueBadge> b) {
			((CatalogueBadge)b).UpdateBadge(item, currencyType, price);
		});
	}

	protected override void InsertInAppPurchase(int index, InAppPurchase inAppPurchase, bool isVIP = false) {
		scrollViewList.Insert(index, delegate(ScrollViewObject<CatalogueBadge> b) {
			b.Enable();
		}, delegate(ScrollViewObject<CatalogueBadge> b) {
			((CatalogueBadge)b).UpdateBadge(inAppPurchase, isVIP);
		});
	}

	protected override void InsertConverter(int index, CurrencyConverter converter) {
		scrollViewList.Insert(index, delegate(ScrollViewObject<CatalogueBadge> b) {
			b.Enable();
		}, delegate(ScrollViewObject<CatalogueBadge> b) {
			((CatalogueBadge)b).UpdateBadge(converter);
		});
	}

	protected override void InsertStoreFront(CatalogueStoreFrontSet set) {
		scrollViewList.Insert(scrollViewList.Count, delegate(ScrollViewObject<CatalogueBadge> b) {
			b.Enable();
		}, delegate(ScrollViewObject<CatalogueBadge> b) {
			((CatalogueBadge)b).UpdateBadge(set);
		});
	}

	//Getters
	public Item GetOutfit(Item item) {
		// The player's base clothing is matched first by ID; otherwise the item-system outfit with
		// that ID is returned, and a null result sends HandleItems down the purchasable branch.
		return Manager<DataManager>.Instance.PlayerData.Outfit.BaseClothing.ID == item.ID ? Manager<DataManager>.Instance.PlayerData.Outfit.BaseClothing : Manager<GameManager>.Instance.ItemSystem.Outfits.Objects.Find(o => o.ID == item.ID);
	}

	public override List<ScrollViewObject<CatalogueBadge>> GetBadges(string id) {
		return scrollViewList.ObjectPool.FindAll(o => ((CatalogueBadge) o).ItemBadge.Item != null && ((CatalogueBadge) o).ItemBadge.Item.ID == id);
	}

	public override CatalogueBadge GetBadge(string id) {
		// An item can have both a gem and a pearl badge, so only the badge whose currency equals
		// the item's SelectedCurrency counts; GetBadges returns both.
		return scrollViewList.ObjectPool.Find(o => ((CatalogueBadge) o).ItemBadge.Item != null && ((CatalogueBadge) o).ItemBadge.Item.ID == id && ((CatalogueBadge) o).ItemBadge.Item.SelectedCurrency == ((CatalogueBadge) o).ItemBadge.CurrencyType) as CatalogueBadge;
	}

	//Sorting
	private int SortItems(Item a, Item b) {
		// Comparing b to a puts true before false: selected, equipped, then owned. Two owned items
		// then order by name; otherwise unlocked first, then ascending LevelRequiredFormatted,
		// then name.
		int rtn = b.IsSelected.CompareTo(a.IsSelected);

		rtn = rtn != 0 ? rtn : b.CurrentStage.OutfitData.Equiped.CompareTo(a.CurrentStage.OutfitData.Equiped);
		rtn = rtn != 0 ? rtn : b.CurrentStage.OutfitData.Owned.CompareTo(a.CurrentStage.OutfitData.Owned);

		if (a.CurrentStage.OutfitData.Owned && b.CurrentStage.OutfitData.Owned) {
			return rtn != 0 ? rtn : a.LocalizedDisplayName.CompareTo(b.LocalizedDisplayName);
		}

		rtn = rtn != 0 ? rtn : b.CurrentStage.InformationData.IsUnlocked.CompareTo(a.CurrentStage.InformationData.IsUnlocked);
		rtn = rtn != 0 ? rtn : a.CurrentStage.InformationData.LevelRequiredFormatted.CompareTo(b.CurrentStage.InformationData.LevelRequiredFormatted);

		return rtn != 0 ? rtn : a.LocalizedDisplayName.CompareTo(b.LocalizedDisplayName);
	}

	//Sorting
	public void UpdatePurchasedToggle() {
		bool valueUpdated = UpdateToggleBox(cachedTransforms["PurchasedToggleBox"]);

		purchasedOnly = valueUpdated;

		RefreshCurrentCategory();
	}

	public void UpdateMaleToggle() {
		bool valueUpdated = UpdateToggleBox(cachedTransforms["MaleToggleBox"]);

		if (valueUpdated) {
			genderSelected |= PlayerData.Genders.Male;
		} else {
			genderSelected &= ~PlayerData.Genders.Male;
		}

		// At least one gender stays set. Example: Male only, untick Male; the flags clear, then
		// Female is set and its toggle checked.
		if (!valueUpdated && !genderSelected.HasFlag(PlayerData.Genders.Female)) {
			genderSelected |= PlayerData.Genders.Female;
			
			UpdateToggleBox(cachedTransforms["FemaleToggleBox"], true, true);
		}

		RefreshCurrentCategory();
	}

	public void UpdateFemaleToggle() {
		bool valueUpdated = UpdateToggleBox(cachedTransforms["FemaleToggleBox"]);

		if (valueUpdated) {
			genderSelected |= PlayerData.Genders.Female;
		} else {
			genderSelected &= ~PlayerData.Genders.Female;
		}

		if (!valueUpdated && !genderSelected.HasFlag(PlayerData.Genders.Male)) {
			genderSelected |= PlayerData.Genders.Male;
			
			UpdateToggleBox(cachedTransforms["MaleToggleBox"], true, true);
		}

		RefreshCurrentCategory();
	}

	/// <summary>
	/// Optionally forces the toggle's value, then shows the Selected or Deselected child to match
	/// and returns that value.
	/// </summary>
	private bool UpdateToggleBox(Transform cachedTransform, bool overrideValue = false, bool newValue = false) {
		UIToggle toggle = cachedTransform.GetComponent<UIToggle>();

		if (overrideValue) {
			toggle.value = newValue;
		}

		bool toggleValue = toggle.value;

		cachedTransform.FindChild("Selected").gameObject.SetActive(toggleValue);
		cachedTransform.FindChild("Deselected").gameObject.SetActive(!toggleValue);

		return toggleValue;
	}
}
