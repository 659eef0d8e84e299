/*
 * Fills the catalogue store tab with purchase badges for a category's items, one badge for each
 * currency the item can be bought with. HandleCategory clears the selection and passes the
 * category's items to HandleItems. HandleItems filters the items, inserts gem, pearl and ad badges
 * into scrollViewList through InsertPurchase, and selects one badge. The chosen currency is
 * written to each item's SelectedCurrency, and GetBadge later uses it to pick that item's badge
 * back out of the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class CatalogueTab:StoreTab<CatalogueBadge>
{
	public override void Enable()
	{
		base.Enable();
		Clear();
	}

	public override void UpdateSelectionWithFocus(CatalogueTabButton selectedButton, Item focusedItem)
	{
		// The tutorial is told which category was opened before the base selection runs; a null
		// button or category skips that report.
		if (selectedButton!=null && selectedButton.Category!=null)
		{
			Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.OpenCatalogueTab, selectedButton.Category.ID);
		}
		base.UpdateSelectionWithFocus(selectedButton, focusedItem);
	}

	public override void HandleCategory(CatalogueCategory selectedCategory, Item focusedItem=null)
	{
		UpdateSelectedItem(null, null);
		base.HandleCategory(selectedCategory, focusedItem);
		// Only the Category content type lists items here; for any other type this override does
		// nothing beyond the cleared selection and the base call.
		switch (this.selectedCategory.Type)
		{
		case CatalogueContent.ContentTypes.Category:
			HandleItems(this.selectedCategory.Items, focusedItem);
			break;
		}
	}

	public override void HandleItems(List<Item> items, Item focusedItem=null, bool isStoreFrontCollection=false)
	{
		if (items.IsEmpty())
		{
			return;
		}
		// badgeIndex counts every badge inserted here, the focused item's included, so other
		// items' badges always land after earlier ones. Example: A (gem), focused F (gem and
		// pearl), B (gem) gives A at 0, F gem at 0, F pearl at 1, then B at 3, for the order F
		// gem, F pearl, A, B.
		int badgeIndex=0;
		// Only one badge is selected in the whole pass: the first inserted when there is no
		// focused item, otherwise the focused item's first badge.
		bool selected=false;
		int focusedBadgeIndex=0;
		List<Item> objectiveItems=Manager<QuestManager>.Instance.GetObjectiveItems;
		// Badges go only to items that are purchasable and whose current stage is not already
		// owned, can be upgraded and is available.
		foreach (Item item in items.FindAll((Item i) => i.Data.IsPurchasable(false, false, false, isStoreFrontCollection) && !i.CurrentStage.OwnsUpgrade && i.CurrentStage.CanUpgrade && i.CurrentStage.IsAvailable(i)))
		{
			bool hasBadge=false;
			bool isFocused=focusedItem!=null && focusedItem.ID==item.ID;
			bool isCheap=false;
			if (item.CurrentStage.StoreData.ProcessedCatalogueGemPrice > 0)
			{
				// The focused item's gem badge goes to index 0; other items are added in order at
				// badgeIndex.
				InsertPurchase((!isFocused) ? badgeIndex : 0, item, Currency.Types.Gems, item.CurrentStage.StoreData.ProcessedCatalogueGemPrice);
				hasBadge=true;
				badgeIndex++;
				if (!isCheap)
				{
					// An item counts as cheap when its gem price is under 500 or its pearl price
					// is under 5; only cheap items can get the ad badge below.
					isCheap=(item.CurrentStage.StoreData.ProcessedCatalogueGemPrice < 500);
				}
				if ((focusedItem==null || isFocused) && !selected)
				{
					UpdateSelectedItem(item);
					item.SelectedCurrency=Currency.Types.Gems;
					selected=true;
					giftButton.UpdateButtonWithItem(item, true, true);
					// focusedBadgeIndex records where the focused item's next badge should go: after the gem
					// badge.
					focusedBadgeIndex=1;
				}
			}
			// A pearl badge is added when the pearl price is positive and either no gem badge was
			// added or the stage is purchasable, at the required level and unlocked.
			if (item.CurrentStage.StoreData.ProcessedCataloguePearlPrice > 0 && (!hasBadge || (item.CurrentStage.Purchasable && item.CurrentStage.InformationData.IsRequiredLevel && item.CurrentStage.InformationData.IsUnlocked)))
			{
				// For the focused item, the pearl badge goes right after its selected gem badge at
				// index 1, or to index 0 when it had no gem badge, because focusedBadgeIndex is
				// still 0 then.
				InsertPurchase((!isFocused) ? badgeIndex : focusedBadgeIndex, item, Currency.Types.Pearls, item.CurrentStage.StoreData.ProcessedCataloguePearlPrice);
				hasBadge=true;
				badgeIndex++;
				if (!isCheap)
				{
					isCheap=(item.CurrentStage.StoreData.ProcessedCataloguePearlPrice < 5);
				}
				if ((focusedItem==null || isFocused) && !selected)
				{
					UpdateSelectedItem(item);
					item.SelectedCurrency=Currency.Types.Pearls;
					selected=true;
					giftButton.UpdateButtonWithItem(item, true, true);
					focusedBadgeIndex=2;
				}
			}
			// The ad badge also needs the item to be a current quest objective, a rewarded video
			// to be ready, and IsPurchasable(true, true) to pass.
			if (isCheap && objectiveItems.Contains(item) && Manager<AdvertisementManager>.Instance.HasRewardedVideo() && item.Data.IsPurchasable(true, true))
			{
				// The focused item's ad badge is put at index 0, ahead of its gem and pearl
				// badges.
				InsertPurchase((!isFocused) ? badgeIndex : 0, item, Currency.Types.Ad, 0);
				badgeIndex++;
				if ((focusedItem==null || isFocused) && !selected)
				{
					UpdateSelectedItem(item);
					selected=true;
					giftButton.UpdateButtonWithItem(null, true, true);
				}
				// SelectedCurrency becomes Ad for every item that gets an ad badge, even one that
				// is not selected, so GetBadge returns that item's ad badge.
				item.SelectedCurrency=Currency.Types.Ad;
			}
		}
	}

	private void InsertPurchase(int index, Item item, Currency.Types currencyType, int price)
	{
		item.InformationToggled=false;
		// The first delegate enables the pooled badge and the second fills it with this item,
		// currency and price, which the lambdas capture for each call.
		scrollViewList.Insert(index, delegate(ScrollViewObject<CatalogueBadge> b)
		{
			b.Enable();
		}, delegate(ScrollViewObject<CatalogueBadge> b)
		{
			((CatalogueBadge)b).UpdateBadge(item, currencyType, price);
		});
	}

	protected override void InsertInAppPurchase(int index, InAppPurchase inAppPurchase, bool isVIP=false)
	{
		scrollViewList.Insert(index, delegate(ScrollViewObject<CatalogueBadge> b)
		{
			b.Enable();
		}, delegate(ScrollViewObject<CatalogueBadge> b)
		{
			((CatalogueBadge)b).UpdateBadge(inAppPurchase, isVIP);
		});
	}

	protected override void InsertConverter(int index, CurrencyConverter converter)
	{
		scrollViewList.Insert(index, delegate(ScrollViewObject<CatalogueBadge> b)
		{
			b.Enable();
		}, delegate(ScrollViewObject<CatalogueBadge> b)
		{
			((CatalogueBadge)b).UpdateBadge(converter);
		});
	}

	protected override void InsertStoreFront(CatalogueStoreFrontSet set)
	{
		// Store fronts are always appended after whatever the list already holds.
		scrollViewList.Insert(scrollViewList.Count, delegate(ScrollViewObject<CatalogueBadge> b)
		{
			b.Enable();
		}, delegate(ScrollViewObject<CatalogueBadge> b)
		{
			((CatalogueBadge)b).UpdateBadge(set);
		});
	}

	public override List<ScrollViewObject<CatalogueBadge>> GetBadges(string id)
	{
		// Returns every pooled badge that shows an item with this ID, one per currency; badges
		// showing no item are skipped by the null check.
		return scrollViewList.ObjectPool.FindAll((ScrollViewObject<CatalogueBadge> o) => ((CatalogueBadge)o).ItemBadge.Item!=null && ((CatalogueBadge)o).ItemBadge.Item.ID==id);
	}

	public override CatalogueBadge GetBadge(string id)
	{
		// Of those badges, only the one whose currency matches the item's SelectedCurrency is
		// returned, or null if none matches.
		return scrollViewList.ObjectPool.Find((ScrollViewObject<CatalogueBadge> o) => ((CatalogueBadge)o).ItemBadge.Item!=null && ((CatalogueBadge)o).ItemBadge.Item.ID==id && ((CatalogueBadge)o).ItemBadge.Item.SelectedCurrency==((CatalogueBadge)o).ItemBadge.CurrencyType) as CatalogueBadge;
	}

	public bool IsEquipmentPurchasable(ItemEquipmentData.Actions action)
	{
		// True when any item in the Equipment category has the given equipment action and is
		// purchasable.
		return categoryDictionary["Equipment"].Items.Find((Item i) => i.CurrentStage.EquipmentData.Action==action && i.Data.IsPurchasable())!=null;
	}
}
