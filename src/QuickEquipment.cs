using UnityEngine;
using System;
using System.Collections.Generic;
using Extensions;

/// <summary>
/// Defines gameplay possibilies for the player. There are all the instruments inventory items that the player can use. 
/// </summary>
public class QuickEquipment : QuickMenu<QuickEquipmentButton>
{
	[SerializeField]
	private float barOffset = 40;
	[SerializeField] 
	private UIPanel equipmentPanel;
	[SerializeField]
	[Tooltip("This is the equipment tool that is displayed in the bottom right corner. It will be hidden when the quick menu is displayed.")]
	private GameObject equipmentObject;
	
	private GameObject staminaObject;
	private GameObject objectHolder;

	private float baseCameraWidth;

	private Item suggestedItem;
	// The quick equipment panel can show a suggestion on equipment selected
	public Item SuggestedItem
	{
		get
		{
			return suggestedItem;
		}
	}
	
	// Used for initialization
	public override void InitializeBase ()
	{
		buttonsVisible = 6;
		// One button per equipment action, so adding an enum value also adds a button.
		buttonCount = Enum.GetValues(typeof(ItemEquipmentData.Actions)).Length;

		staminaObject = equipmentObject.transform.FindChild("Stamina").gameObject;
		objectHolder = equipmentObject.transform.FindChild("ObjectHolder").gameObject;

		// These must be registered before base.InitializeBase, which may read the cached
		// transforms.
		cachedTransforms.Add("ShadowSmall", transform.FindChild("QuickEquipmentPanel/QuickEquipmentShadowSmall"));
		cachedTransforms.Add("ShadowBig", transform.FindChild("QuickEquipmentPanel/QuickEquipmentShadowBig"));
		cachedTransforms.Add("Bar", transform.FindChild("QuickEquipmentPanel/Bar"));
		cachedTransforms.Add("ArrowHolder", cachedTransforms["Bar"].FindChild("ExpandButton/Arrow"));
		cachedTransforms.Add("ExpandIcon", cachedTransforms["Bar"].FindChild("ExpandButton/Arrow/Expand"));
		cachedTransforms.Add("CloseIcon", cachedTransforms["Bar"].FindChild("ExpandButton/Arrow/Close"));

		base.InitializeBase();
	}
	
	#region Stamina
	private void setEquipmentActive(bool value)
	{
		staminaObject.SetActive(value);
		objectHolder.SetActive(value);
	}
	
	public override void UpdateDragCamera()
	{
		// Converts the camera's right-side margin into screen space. With x at 0.8 and a factor of
		// 2, this gives 1 - 0.2 / 2 = 0.9.
		baseCameraWidth = 1 - (1 - cameraRect.x) / Manager<MenuManager>.Instance.ResolutionFactor;
		
		base.UpdateDragCamera();

		// A closed menu showing a suggestion has to be rebuilt so the suggestion bar fits the new
		// camera width.
		if(!open && suggestedItem != null)
		{
			UpdateSuggested(suggestedItem, true);
		}
	}
	
	// Called when the the equipment button is presed, it will be either for unequiping the current equipment or equiping another one
	private void OnUseEquipmentClicked()
	{
		if(open)
		{
			QuickEquipmentButton button = CurrentlySelectedButton;
			
			setEquipmentActive(true);
			
			UpdateEquipment(button);
		}
	}
	#endregion
	
	#region UI Control
	/// <summary>
	/// Opens the quick menu.
	/// </summary>
	protected override void OpenQuickMenu()
	{
		if(!IsTouchOrMouseInteractionAllowed())
		{
			setEquipmentActive(false);
			
			// Clipping is turned off for input without touch or mouse, so all items stay visible
			// while browsing with the pad.
			itemPanel.clipping = UIDrawCall.Clipping.None;
			equipmentPanel.clipping = UIDrawCall.Clipping.None;
		}
		else
		{
			setEquipmentActive(true);
		}
		
		base.OpenQuickMenu();
	}
	
	/// <summary>
	/// Closes the quick menu.
	/// </summary>
	protected override void CloseQuickMenu()
	{
		// Does not call the base, so closing only brings back the corner equipment display.
		setEquipmentActive(true);
	}
	
	private void OnEquipmentMoveLeftClicked()
	{
		if(Manager<GameManager>.Instance.Player.CanOpenQuickMenus && !IsFishing())
		{
			UpdateEquipmentUsigDpad(-1);
		}
	}
	
	private void OnEquipmentMoveRightClicked()
	{
		if(Manager<GameManager>.Instance.Player.CanOpenQuickMenus && !IsFishing())
		{
			UpdateEquipmentUsigDpad(1);
		}
	}
	
	protected override void OnCancelClicked()
	{
		base.OnCancelClicked();
		
		setEquipmentActive(true);
	}
	
	/// <summary>
	/// Determines whether this instance is fishing.
	/// </summary>
	/// <returns><c>true</c> if this instance is fishing; otherwise, <c>false</c>.</returns>
	private bool IsFishing()
	{
		// Only true while the menu is closed, so an open menu can still be browsed and closed
		// during fishing.
		return !open && Manager<GameManager>.Instance.Player.Mode == Character.Modes.UsingEquipment && Manager<GameManager>.Instance.Player.EquipedItem.CurrentStage.EquipmentData.Action == ItemEquipmentData.Actions.Fishing;
	}
	
	/// <summary>
	/// Toggles the quick equipment.
	/// </summary>
	public override void ToggleQuickMenu()
	{
		// Toggling is blocked while fishing so the fishing action cannot be interrupted through
		// the menu.
		if(IsFishing())
		{
			return;
		}
		
		base.ToggleQuickMenu();
		
		if(!open && suggestedItem != null)
		{
			UpdateSuggested(suggestedItem, true);
		}
		
		// Reads the open state after toggling, so the tutorial sees the new state.
		Manager<TutorialManager>.Instance.CheckConditions(Manager<MenuManager>.Instance.QuickEquipment.Open ? TutorialStep.Condition.OnQuickEquipmentOpened : TutorialStep.Condition.OnQuickEquipmentClosed);
	}
	
	/// <summary>
	/// Updates the quick equipment menu to suddestn a particular item.
	/// </summary>
	/// <param name="suggestedItem">The suggested item.</param>
	/// <param name="forceUpdate">If set to <c>true</c> forces update.</param>
	public void UpdateSuggested(Item suggestedItem = null, bool forceUpdate = false)
	{
		if(!IsTouchOrMouseInteractionAllowed())
		{
			return;
		}
		
		// Skips the rebuild when the same suggestion comes in again, unless forceUpdate is set.
		if(forceUpdate || this.suggestedItem != suggestedItem)
		{
			this.suggestedItem = suggestedItem;
			
			if(open)
			{
				UpdateQuickMenu(false);
			}
			
			if(!open)
			{
				if(suggestedItem == null)
				{
					ResetQuickMenu();
				}
				else if(GetItems(suggestedItem) > 0)
				{
					UpdateQuickMenuButtons();
				}
			}
			
			UpdateScale();
		}
	}
	
	/// <summary>
	/// Updates the screen cut out in which it is seeing, also determines the correct shadow to be shown.
	/// </summary>
	protected override void UpdateScale()
	{
		cachedTransforms["ShadowSmall"].gameObject.SetActive(!open && !suggestedItem);
		cachedTransforms["ShadowBig"].gameObject.SetActive(open || suggestedItem);
	}
	
	/// <summary>
	/// Updates the locations of the buttons.
	/// </summary>
	protected override void UpdateQuickMenuButtons(bool forceUpdate = false)
	{
		// Update the buttons
		base.UpdateQuickMenuButtons(forceUpdate);

		UpdateBar(itemsVisible);
	}
	
	private void UpdateBar(float itemsVisible = 1)
	{
		// Update the camera position
		float cameraWidth = IsTouchOrMouseInteractionAllowed() ? itemCamera.rect.width : objectCameraSize * (itemsVisible + 1);
		itemCamera.rect = new Rect(baseCameraWidth - objectCameraSize * itemsVisible, itemCamera.rect.y, cameraWidth, itemCamera.rect.height);
		
		// Update the parent of the items
		cachedTransforms["Items"].localPosition = new Vector3(itemPanel.baseClipRegion.z / 2, cachedTransforms["Items"].localPosition.y, cachedTransforms["Items"].localPosition.z);
		
		// Update the parent of the grid
		barWidth += (barOffset / 2);
		cachedTransforms["Bar"].localPosition = new Vector3(-barWidth, 0, 0);
		
		// Update the grid
		cachedTransforms["Grid"].localPosition = new Vector3(-itemPanel.baseClipRegion.z / 2 + buttonCollider / 2, 0, 0);
	}
	
	/// <summary>
	/// Gets the items that can be equiped at the current time.
	/// </summary>
	/// <returns>The amount of items.</returns>
	protected override int GetItems(Item suggestedItem = null)
	{
		items.Clear();

		if(suggestedItem != null)
		{
			items.Add(suggestedItem);
		}
		else
		{
			int selected = 0;
			
			List<Item> equipment = Manager<GameManager>.Instance.ItemSystem.Equipment.Objects;
			
			for(int i = 0; i < equipment.Count; i++)
			{
				if(equipment[i].CurrentStage.EquipmentData.Equiped)
				{
					selected = i;
				}

				items.Add(null);
			}
			
			for(int i = 0; i < equipment.Count; i++)
			{
				// Rotates the list so the equipped item lands in the last slot and the one after
				// it comes first. With 4 items and item 2 equipped, the order is 3, 0, 1, 2.
				int newIndex = (equipment.Count + i - 1) % equipment.Count;
				int newSelected = (selected + i) % equipment.Count;

				items[newIndex] = equipment[newSelected];
			}
		}

		// Every entry is used here, so both loops must fill every slot with an item.
		items.ForEach(item => item.CreateItemAppearence());
		
		// Just incase the player cancels move back to the hat mode...
		if(suggestedItem == null && items.IsEmpty())
		{
			Manager<GameManager>.Instance.Player.Cancel();
		}

		return items.Count;
	}
	
	/// <summary>
	/// Handles if the player actually makes a choice to equip something.
	/// </summary>
	public void UpdateEquipment(QuickEquipmentButton button)
	{
		if(button == null)
		{
			return;
		}
		
		if(button.Item.CurrentStage.EquipmentData.Action == ItemEquipmentData.Actions.ToolMode)
		{
			Manager<MenuManager>.Instance.InGameMenu.MenuMode = InGameMenu.MenuModes.ToolMode;
		}
		else
		{
			Manager<GameManager>.Instance.Player.ResetNavigation(true);
			
			if(Manager<GameManager>.Instance.Player.EquipedItem != null)
			{
				// Picking the item that is already equipped only unequips it; any other item is
				// queued to be equipped once the current one is put away.
				Manager<GameManager>.Instance.Player.ItemToEquip = (button.Item == Manager<GameManager>.Instance.Player.EquipedItem) ? null : button.Item;
				Manager<GameManager>.Instance.Player.EquipedItem.Unequip();
			}
			else
			{
				button.Item.Equip();
			}
		}
		
		if(IsTouchOrMouseInteractionAllowed())
		{
			// Picking the suggested item closes the menu if it is open and clears the suggestion
			// instead of toggling.
			if(button.Item == Manager<MenuManager>.Instance.QuickEquipment.suggestedItem)
			{
				if(open)
				{
					ToggleQuickMenu();
				}

				Manager<MenuManager>.Instance.QuickEquipment.UpdateSuggested();
			}
			else
			{
				ToggleQuickMenu();
			}
		}
		else
		{
			ToggleQuickMenu();
		}
	}

	/// <summary>
	/// Updates the stamina of the current equipment.
	/// </summary>
	public void UpdateStamina(Item item)
	{
		QuickEquipmentButton button = buttons.Find(b => b.Item == item);
		
		if(button != null)
		{
			button.UpdateLabel();
		}
	}
	#endregion

	public QuickEquipmentButton FindButton(ItemEquipmentData.Actions action)
	{
		// Empty buttons are skipped so Item is never read on them.
		return buttons.Find(q => q.Occupied && q.Item.CurrentStage.EquipmentData.Action == action);
	}
}
