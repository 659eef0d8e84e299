/*
 * Builds the quick inventory bar from what the player can do with an item at this moment.
 * GetFilterType checks fishing, burying, farming and dropping in that priority order, and GetItems
 * stores the result and decides whether anything is shown. UpdateInventory fills the item list
 * from the player's inventory and tops it up with purchasable catalogue items for farming, fishing
 * and burying. The base QuickMenu then maps that list onto buttons. filterType and lastFilterType
 * together let a repeat refresh skip the rebuild when the context is unchanged, and AddItem,
 * RemoveItem and SwitchItem patch single buttons in place as the inventory changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class QuickInventory : QuickMenu<QuickInventoryButton>
{
	/// <summary>
	/// Order matters: GetItems uses a &lt;= Dropping comparison to treat None and Dropping as one
	/// group.
	/// </summary>
	public enum FilterTypes { None, Dropping, Fishing, Farming, Burying }
	
	/// <summary>
	/// Context found by the most recent GetItems; it decides which items pass AddFilteredItem and
	/// which action UseSelection starts.
	/// </summary>
	private FilterTypes filterType=FilterTypes.None;

	/// <summary>
	/// Holds filterType as it was before the latest GetFilterType(false) call; when the two are
	/// equal, the list is reused instead of rebuilt.
	/// </summary>
	private FilterTypes lastFilterType=FilterTypes.None;

	/// <summary>
	/// When not None, GetItems does not cancel the player's action on an empty list, and it clears
	/// the list instead of showing it in a Dropping context.
	/// </summary>
	private FilterTypes automaticFilterType=FilterTypes.None;

	/// <summary>
	/// Catalogue category names used to top up the bar when the player owns too few matching items;
	/// Dropping has no entry, so dropping lists are never topped up.
	/// </summary>
	private Dictionary<FilterTypes,List<string>> autoFillCategories;

	private QuickInventoryButton selectedButton;

	public FilterTypes FilterType
	{
		get
		{
			return this.filterType;
		}
	}

	/// <summary>
	/// Fishing maps to the Dropping action rather than an action of its own, and None gives
	/// Character.Actions.None.
	/// </summary>
	public Character.Actions Action
	{
		get
		{
			switch (this.filterType)
			{
				case FilterTypes.Dropping:
				case FilterTypes.Fishing:
				{
					return Character.Actions.Dropping;
				}
				case FilterTypes.Farming:
				{
					return Character.Actions.Farming;
				}
				case FilterTypes.Burying:
				{
					return Character.Actions.Burying;
				}
				default:
				{
					return Character.Actions.None;
				}
			}
		}
	}
	
	public FilterTypes AutomaticFilterType
	{
		get
		{
			return this.automaticFilterType;
		}
		set
		{
			this.automaticFilterType=value;
		}
	}
	
	public QuickInventoryButton SelectedButton
	{
		get
		{
			return this.selectedButton;
		}
	}
	
	public Item SelectedItem
	{
		get
		{
			return (this.selectedButton!=null)?this.selectedButton.Item:null;
		}
	}
	
	/// <summary>
	/// True only while the player is fishing, no bait is in use and no fish is biting.
	/// </summary>
	public bool CanUseBait
	{
		get
		{
			return Manager<GameManager>.Instance.Player.IsFishing&&Manager<GameManager>.Instance.FishSystem.FishfoodUsed==null&&Manager<GameManager>.Instance.FishSystem.FishBiting==null;
		}
	}
	
	/// <summary>
	/// A Vector3.zero result from GetGridLocation counts as no burying spot in reach.
	/// </summary>
	public bool CanBury
	{
		get
		{
			return GridData.GetGridLocation(Manager<GameManager>.Instance.Player.WorldLayer,Manager<GameManager>.Instance.Player.CachedTransform, "Burying", false, false)!=Vector3.zero;
		}
	}
	
	/// <summary>
	/// Needs the player outside and either a farming grid spot in reach or farm ground at the
	/// player's data position.
	/// </summary>
	public bool CanFarm
	{
		get
		{
			return Manager<GameManager>.Instance.Player.Outside&&(GridData.GetGridLocation(Manager<GameManager>.Instance.Player.WorldLayer,Manager<GameManager>.Instance.Player.CachedTransform, "Farming", false, false)!=Vector3.zero||Manager<GameManager>.Instance.Player.World3D.WorldData.IsFarmGroundAt(Manager<GameManager>.Instance.Player.DataPositionX,Manager<GameManager>.Instance.Player.DataPositionZ));
		}
	}
	
	public bool CanDrop
	{
		get
		{
			// Relies on enum order: every world up to Playerhouse allows dropping, plus Tent;
			// reordering World3D.Worlds changes this.
			return Manager<GameManager>.Instance.Player.World3D.World<=World3D.Worlds.Playerhouse||Manager<GameManager>.Instance.Player.World3D.World==World3D.Worlds.Tent;
		}
	}

	/// <summary>
	/// Farming and Fishing each top up from one category and Burying from two; UpdateInventory
	/// splits the free slots evenly among a filter's categories.
	/// </summary>
	public QuickInventory()
	{
		this.autoFillCategories=new Dictionary<FilterTypes, List<string>>
		{
			{
				FilterTypes.Farming,
				new List<string>
				{
					"Seedbox"
				}
			},
			{
				FilterTypes.Fishing,
				new List<string>
				{
					"FishFood"
				}
			},
			{
				FilterTypes.Burying,
				new List<string>
				{
					"Fruit", 
					"FlowerBulb"
				}
			}
		};
	}

	/// <summary>
	/// The sizes and the Bar transform must be set before base.InitializeBase, which looks up Items
	/// under Bar and creates buttonCount+2 buttons, so 17 buttons for 15 slots.
	/// </summary>
	public override void InitializeBase()
	{
		this.buttonsVisible=8f;
		this.buttonCount=15;
		this.cachedTransforms.Add("Bar", this.transform.FindChild("QuickInventoryPanel/BarOffset/Bar"));
		this.cachedTransforms.Add("ExpandButton", this.cachedTransforms["Bar"].FindChild("ExpandButton"));
		this.cachedTransforms.Add("ExpandIcon", this.cachedTransforms["Bar"].FindChild("ExpandButton/Expand"));
		this.cachedTransforms.Add("CloseIcon", this.cachedTransforms["Bar"].FindChild("ExpandButton/Close"));
		base.InitializeBase();
	}
	
	public override void UpdateDragCamera()
	{
		// Only the x offset is divided by ResolutionFactor; the base call then derives
		// objectCameraSize from cameraRect.width.
		this.itemCamera.rect=new Rect(this.cameraRect.x/Manager<MenuManager>.Instance.ResolutionFactor, this.cameraRect.y, this.cameraRect.width, this.cameraRect.height);
		base.UpdateDragCamera();
	}
	
	public override void ToggleQuickMenu()
	{
		base.ToggleQuickMenu();
		// The tutorial condition is chosen from the open state after the toggle.
		Manager<TutorialManager>.Instance.CheckConditions(new object[]
		{
			(!Manager<MenuManager>.Instance.QuickInventory.Open)?TutorialStep.Condition.QuickInventoryClosed:TutorialStep.Condition.QuickInventoryOpened
		});
		this.UpdateKamcord();
		
		// On close, both filter fields return to None, so the next open always counts as a changed
		// context and rebuilds the list.
		if (!this.open)
		{
			this.filterType=FilterTypes.None;
			this.lastFilterType=FilterTypes.None;
			Manager<MenuManager>.Instance.InGameMenu.InventoryButton.UpdateIcon(null);
		}
	}
	
	/// <summary>
	/// D-pad up steps the selection by -1 and down by +1; both are ignored while the menu is
	/// closed.
	/// </summary>
	private void OnInventoryMoveUpClicked()
	{
		if (this.open)
		{
			this.UpdateEquipmentUsigDpad(-1);
		}
	}
	
	private void OnInventoryMoveDownClicked()
	{
		if (this.open)
		{
			this.UpdateEquipmentUsigDpad(1);
		}
	}
	
	/// <summary>
	/// With IgnoreOpen set the toggle does nothing, the menu stays open and the reset is skipped as
	/// well.
	/// </summary>
	public void ToggleQuickMenuWithReset(bool resetAll)
	{
		if (this.open)
		{
			this.ToggleQuickMenu();
		}
		
		if (!this.open&&resetAll)
		{
			this.automaticFilterType=FilterTypes.None;
		}
	}
	
	/// <summary>
	/// Buttons are rebuilt only when forced or when filterType changed at the last GetFilterType
	/// call; otherwise the current layout stays.
	/// </summary>
	protected override void UpdateQuickMenuButtons(bool forceUpdate = false)
	{
		if (forceUpdate||this.lastFilterType!=this.filterType)
		{
			this.UpdateQuickInventoryButtons(true, forceUpdate);
		}
	}

	/// <summary>
	/// After the base fills the buttons, the first button is selected and the transforms are placed
	/// from the clip width. With the default objectPanelSize of 135 and 3 visible items the clip is
	/// 405 wide, so Items sits at x = -202.5.
	/// </summary>
	private void UpdateQuickInventoryButtons(bool updateSelection = true, bool forceUpdate = false)
	{
		base.UpdateQuickMenuButtons(forceUpdate);
		
		if (updateSelection)
		{
			this.UpdateSelection(this.buttons[0]);
		}
		
		this.cachedTransforms["Items"].localPosition=new Vector3(-this.itemPanel.baseClipRegion.z/2f, this.cachedTransforms["Items"].localPosition.y, this.cachedTransforms["Items"].localPosition.z);
		this.cachedTransforms["Bar"].localPosition=new Vector3(this.barWidth, 0f, 0f);
		this.cachedTransforms["Grid"].localPosition=new Vector3(-this.itemPanel.baseClipRegion.z/2f+this.buttonCollider/2f, 0f, 0f);
	}
	
	/// <summary>
	/// Returns how many items to show; a return of 0 with an empty list makes the base
	/// UpdateQuickMenu close the menu.
	/// </summary>
	protected override int GetItems(Item suggestedItem = null)
	{
		this.filterType=this.GetFilterType(false);
		
		// In a None or Dropping context with nothing owned and nothing listed, the player's action
		// is cancelled and nothing is shown.
		if (this.filterType<=FilterTypes.Dropping&&Manager<GameManager>.Instance.ItemSystem.Inventory.Objects.IsEmpty<Item>()&&this.items.IsEmpty<Item>())
		{
			Manager<GameManager>.Instance.Player.Cancel();
			return 0;
		}
		
		// For None, or for Dropping while an automatic filter is set, the list is emptied and the
		// automatic filter reset, so the base closes the menu.
		if (this.filterType==FilterTypes.None||this.automaticFilterType!=FilterTypes.None&&this.filterType==FilterTypes.Dropping)
		{
			this.items.Clear();
			this.automaticFilterType=FilterTypes.None;
			Manager<MenuManager>.Instance.InGameMenu.InventoryButton.UpdateIcon(null);
			return 0;
		}
		
		// With the same context as last time, the current list is kept and only the icon is
		// refreshed.
		if (filterType==this.lastFilterType)
		{
			Manager<MenuManager>.Instance.InGameMenu.InventoryButton.UpdateIcon(this.SelectedItem);
			return this.items.Count;
		}
		this.UpdateInventory();
		Manager<MenuManager>.Instance.InGameMenu.InventoryButton.UpdateIcon(this.SelectedItem);
		// An empty rebuilt list cancels the player's action unless the intro tutorial runs, an
		// automatic filter is set, or an active tutorial lists object IDs to hide.
		if (this.items.IsEmpty<Item>()&&!Manager<TutorialManager>.Instance.IntroTutorial)
		{
			if (this.automaticFilterType==FilterTypes.None)
			{
				if (!Manager<TutorialManager>.Instance.IsTutorialActive||Manager<TutorialManager>.Instance.TutorialInfo.HideQuickInventoryObjectIDs.IsEmpty<string>())
				{
					Manager<GameManager>.Instance.Player.Cancel();
				}
			}
			return 0;
		}
		return this.items.Count;
	}
	
	/// <summary>
	/// Priority is fishing (only while the player is inactive), then burying, farming and dropping.
	/// For example, a spot that allows both burying and farming gives Burying. With automatic true,
	/// the call only queries: lastFilterType stays put and nothing is cancelled.
	/// </summary>
	public FilterTypes GetFilterType(bool automatic = false)
	{
		if (!automatic)
		{
			this.lastFilterType=this.filterType;
		}
		
		if (Manager<GameManager>.Instance.Player.IsInactive&&this.CanUseBait)
		{
			return FilterTypes.Fishing;
		}
		
		if (this.CanBury)
		{
			return FilterTypes.Burying;
		}
		
		if (this.CanFarm)
		{
			return FilterTypes.Farming;
		}
		
		if (this.CanDrop)
		{
			return FilterTypes.Dropping;
		}
		
		if (!automatic)
		{
			Manager<GameManager>.Instance.Player.Cancel();
		}
		return FilterTypes.None;
	}

	/// <summary>
	/// Rebuilds items from scratch: first the owned inventory items that pass AddFilteredItem, then
	/// the catalogue top-up, then sorting for Dropping.
	/// </summary>
	public void UpdateInventory()
	{
		this.items.Clear();
		Manager<GameManager>.Instance.ItemSystem.Inventory.Objects.ForEach(delegate(Item i)
		{
			this.AddFilteredItem(i);
		});
		if (!Manager<TutorialManager>.Instance.IntroTutorial&&this.items.Count<this.buttonCount&&this.autoFillCategories.ContainsKey(this.filterType))
		{
			// Free slots are split evenly and rounded down. With 15 buttons, 4 owned items and
			// Burying's two categories, each category gets floor(11/2) = 5.
			int perCategory=Mathf.FloorToInt((float)(this.buttonCount-this.items.Count)/(float)this.autoFillCategories[this.filterType].Count);
			foreach (string categoryName in this.autoFillCategories[this.filterType])
			{
				CatalogueCategory category=((CatalogueTab)Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.CatalogueTab]).GetCategory(categoryName);
				// A candidate must be allowed and shown by the tutorial, be purchasable, and share
				// no ID with an item already listed.
				List<Item> list=category.Items.FindAll((Item i) => Manager<TutorialManager>.Instance.IsItemAllowed(i)&&i.Data.IsPurchasable(false, true, true, false)&&this.items.Find((Item i2) => i2.ID==i.ID)==null&&Manager<TutorialManager>.Instance.ShowItem(i));
				int added=0;
				// The last category keeps adding until the bar is full, so it takes the rounding
				// leftover; in the example above Fruit adds 5 and FlowerBulb adds 6. In an active
				// tutorial with ShowItems, the loop also goes on while the candidates still hold
				// an item with the first hidden ID.
				while ((list.IsFilled<Item>()&&(added<perCategory||(categoryName==this.autoFillCategories[this.filterType].Last<string>()&&this.items.Count<this.buttonCount)))||(Manager<TutorialManager>.Instance.IsTutorialActive&&Manager<TutorialManager>.Instance.TutorialInfo.ShowItems&&!Manager<TutorialManager>.Instance.TutorialInfo.HideQuickInventoryObjectIDs.IsEmpty<string>()&&list.Contains(list.Find((Item i) => i.ID==Manager<TutorialManager>.Instance.TutorialInfo.HideQuickInventoryObjectIDs[0]))))
				{
					added++;
					// A random candidate is added and then removed from the candidate list, so it
					// cannot be picked twice.
					this.items.Add(list.RandomEntry<Item>());
					list.Remove(this.items.Last<Item>());
				}
			}
		}
		// Dropping lists use SortInside or SortOutside, depending on where the player is.
		if (this.filterType==FilterTypes.Dropping)
		{
			if (Manager<GameManager>.Instance.Player.Inside)
			{
				this.items.Sort(new Comparison<Item>(this.SortInside));
			}
			else
			{
				this.items.Sort(new Comparison<Item>(this.SortOutside));
			}
		}
		
		this.UpdateKamcord();
	}
	
	/// <summary>
	/// Burying rejects items that are also farmable. The item's appearance is built when it is
	/// added, and the return value tells whether it was added; nothing here caps the list at
	/// buttonCount.
	/// </summary>
	public bool AddFilteredItem(Item item)
	{
		if ((this.filterType==FilterTypes.Fishing&&item.CurrentStage.IsFishingFood)||(this.filterType==FilterTypes.Farming&&item.CurrentStage.IsFarmable)||(this.filterType==FilterTypes.Burying&&item.CurrentStage.IsBuriable&&!item.CurrentStage.IsFarmable)||(this.filterType==FilterTypes.Dropping&&item.CurrentStage.IsDroppable))
		{
			if (Manager<TutorialManager>.Instance.IsItemAllowed(item))
			{
				this.items.Add(item);
				item.CreateItemAppearence();
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Needs a selected item and a non-empty list, and the player must be active, unless the filter
	/// is fishing and the player is fishing.
	/// </summary>
	public void UseSelection()
	{
		if (this.SelectedItem==null)
		{
			return;
		}
		
		if (this.items.IsFilled<Item>())
		{
			if (!Manager<GameManager>.Instance.Player.IsInactive||(this.filterType==FilterTypes.Fishing&&Manager<GameManager>.Instance.Player.IsFishing))
			{
				switch (this.filterType)
				{
					// Bait is used at once and the menu closes, and the automatic filter is
					// cleared after the toggle.
					case FilterTypes.Fishing:
					{
						Manager<GameManager>.Instance.ItemSystem.UseItem(this.SelectedItem);
						this.ToggleQuickMenu();
						this.automaticFilterType=FilterTypes.None;
						break;
					}
					case FilterTypes.Dropping:
					case FilterTypes.Farming:
					case FilterTypes.Burying:
					{
						// The other contexts start an action at the drop indicator's target. The
						// action is looked up by the filter's name, so each of these names must
						// match a Character.Actions member. The squared distance to the target is
						// compared with DropAnimationDistance to choose whether to animate.
						Vector3 targetArea=Manager<GameManager>.Instance.Player.AreaIndicators.DropIndicator.TargetArea;
						bool useAnimation=(Manager<GameManager>.Instance.Player.CachedTransform.position-targetArea).sqrMagnitude>Manager<GameManager>.Instance.Player.DropAnimationDistance;
						Manager<GameManager>.Instance.ItemSystem.StartAction(this.selectedButton.Item, HandleData.StringToEnum<Character.Actions>(Character.Actions.None, this.filterType.ToString()), Manager<GameManager>.Instance.Player.AreaIndicators.DropIndicator.TargetArea, useAnimation, true);
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// If the item stacks onto an existing one, only that button is refreshed. Otherwise a button
	/// showing this item's Resource.Component is swapped to the item, or else the item takes a free
	/// button if it passes the filter.
	/// </summary>
	public void AddItem(Item item)
	{
		Item stack=item.Data.Collection.StackObject(item.Data.ID, true);
		if (stack==null)
		{
			Item resource=item.Resource.Component;
			QuickInventoryButton quickInventoryButton=this.buttons.Find((QuickInventoryButton b) => b.Item==resource);
			if (quickInventoryButton!=null)
			{
				this.items.Replace(resource, item);
				quickInventoryButton.UpdateButton(item);
			}
			else
			{
				if (this.AddFilteredItem(item))
				{
					// With no free button, the item stays in items but has no button until the
					// next rebuild.
					quickInventoryButton=this.buttons.Find((QuickInventoryButton q) => q.Free);
					if (quickInventoryButton!=null)
					{
						quickInventoryButton.UpdateButton(item);
						this.itemGrid.Reposition();
						this.UpdateQuickInventoryButtons(true, false);
					}
				}
			}
		}
		else
		{
			this.UpdateButton(stack);
		}
		this.UpdateKamcord();
	}
	
	/// <summary>
	/// State is true when the menu is closed, or when IntExtensions.Max of the item count and 8 is
	/// below 8 times ResolutionFactor divided by the in-game menu's x scale. At a factor of 1.5 and
	/// a scale of 1 that threshold is 12.
	/// </summary>
	private void UpdateKamcord()
	{
		bool state=!this.open||IntExtensions.Max(this.items.Count, Mathf.RoundToInt(8f))<Mathf.RoundToInt(8f*(Manager<MenuManager>.Instance.ResolutionFactor/Manager<MenuManager>.Instance.InGameMenu.CachedTransform.localScale.x));
		Manager<MenuManager>.Instance.BaseObjects.ScreenshotButton.UpdateVisibility(state);
	}
	
	/// <summary>
	/// The list slot is replaced only when a button shows storedItem; otherwise items is left
	/// unchanged.
	/// </summary>
	public void SwitchItem(Item storedItem, Item targetItem)
	{
		QuickInventoryButton quickInventoryButton=this.buttons.Find((QuickInventoryButton b) => b.Item==storedItem);
		if (quickInventoryButton!=null)
		{
			quickInventoryButton.UpdateButton(targetItem);
			this.items[this.items.IndexOf(storedItem)]=targetItem;
		}
		this.UpdateKamcord();
	}
	
	/// <summary>
	/// Ignored while the menu is closed. A quick-purchasable item is mapped to the listed owned
	/// item with the same ID, and if no such item is listed nothing changes.
	/// </summary>
	public void RemoveItem(Item item)
	{
		if (!this.open)
		{
			return;
		}
		
		if (item.IsQuickPurchasable)
		{
			Item ownedItem=this.items.Find((Item i) => !i.IsQuickPurchasable&&i.ID==item.ID);
			if (ownedItem!=null)
			{
				item=ownedItem;
			}
			else
			{
				return;
			}
		}
		
		// For an unstacked item or the last of a stack, the button falls back to the resource if
		// that is quick-purchasable (outside the intro tutorial); otherwise the item is removed. A
		// larger stack only refreshes the button.
		if (!item.CurrentStage.InventoryData.HasStacks||item.CurrentStage.InventoryData.EffectiveStacks()<=1)
		{
			QuickInventoryButton quickInventoryButton=this.buttons.Find((QuickInventoryButton q) => q.Item==item);
			if (quickInventoryButton!=null)
			{
				Item resource=item.Resource.Component;
				if (resource.IsQuickPurchasable&&!Manager<TutorialManager>.Instance.IntroTutorial)
				{
					this.items.Replace(item, resource);
					quickInventoryButton.UpdateButton(resource);
				}
				else
				{
					// Removing the only item would leave an empty bar, so the menu closes instead.
					if (this.items.Count>1)
					{
						this.items.Remove(item);
						quickInventoryButton.UpdateButton(null);
						this.UpdateSelection(null);
						this.UpdateQuickInventoryButtons(true, false);
					}
					else
					{
						this.ToggleQuickMenu();
					}
				}
			}
		}
		else
		{
			this.UpdateButton(item);
		}
		this.UpdateKamcord();
	}
	
	private void UpdateButton(Item item)
	{
		QuickInventoryButton quickInventoryButton=this.buttons.Find((QuickInventoryButton q) => q.Item==item);
		if (quickInventoryButton!=null)
		{
			quickInventoryButton.UpdateButton(item);
		}
	}
	
	/// <summary>
	/// Selecting the same button does nothing; null deselects the current button and leaves none
	/// selected.
	/// </summary>
	public void UpdateSelection(QuickInventoryButton _selectedButton)
	{
		if (this.selectedButton!=_selectedButton)
		{
			if (this.selectedButton!=null)
			{
				this.selectedButton.UpdateSelected(false);
			}
			
			this.selectedButton=_selectedButton;
			
			if (this.selectedButton!=null)
			{
				this.selectedButton.UpdateSelected(true);
			}
		}
	}
	
	public QuickInventoryButton FindButton(string itemID)
	{
		// Occupied is checked first, so empty buttons are skipped before their Item is read.
		return this.buttons.Find((QuickInventoryButton q) => q.Occupied&&q.Item.ID==itemID);
	}
	
	/// <summary>
	/// Runs only while open: a full rebuild of the list followed by a relayout of the buttons.
	/// </summary>
	public void UpdateItemButtons(bool updateSelection)
	{
		if (this.open)
		{
			this.UpdateInventory();
			this.UpdateQuickInventoryButtons(updateSelection, false);
		}
	}

	/// <summary>
	/// Decorations come first, through the reversed comparison, and then non-furniture comes before
	/// furniture.
	/// </summary>
	private int SortOutside(Item a, Item b)
	{
		int order=b.CurrentStage.IsDecoration.CompareTo(a.CurrentStage.IsDecoration);
		if (order==0)
		{
			return a.CurrentStage.IsFurniture.CompareTo(b.CurrentStage.IsFurniture);
		}
		return order;
	}
	
	/// <summary>
	/// Decorations come first, and then furniture comes before non-furniture, the reverse of
	/// SortOutside.
	/// </summary>
	private int SortInside(Item a, Item b)
	{
		int order=b.CurrentStage.IsDecoration.CompareTo(a.CurrentStage.IsDecoration);
		if (order==0)
		{
			return b.CurrentStage.IsFurniture.CompareTo(a.CurrentStage.IsFurniture);
		}
		return order;
	}
}
