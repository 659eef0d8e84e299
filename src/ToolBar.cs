/*
 * Controls tool mode for one selected item. It passes the item to the purchase, pick-up and rotate
 * buttons and makes it the player's moving target. It gives up that focus while the item's center
 * is off screen and takes it back when the item returns. Enabling the bar hides the equipment
 * button; disabling it shows that button again and clears the item.
 */
using UnityEngine;

public class ToolBar : UIObject {
	private bool hasFocus;
	private Item item;

	private ToolBarPurchaseButton purchaseButton;
	private ToolBarPickUpButton pickUpButton;
	private ToolBarRotateButton rotateButton;

	#region Accessors

		public bool HasFocus { get { return hasFocus; } }

		public Item Item { get { return item; } }

		public ToolBarPurchaseButton PurchaseButton { get { return purchaseButton; } }
		public ToolBarPickUpButton PickupButton { get { return pickUpButton; } }
		public ToolBarRotateButton RotateButton { get { return rotateButton; } }

	#endregion

	#region Initialization

	public override void InitializeBase() {
		base.InitializeBase();

		cachedTransforms.Add("CloseButton", CachedTransform.FindChild("CloseButton"));

		InitializeButton(ref purchaseButton, "Panel/Bar/Buttons/PurchaseButton");
		InitializeButton(ref pickUpButton, "Panel/Bar/Buttons/PickUpButton");
		InitializeButton(ref rotateButton, "Panel/Bar/Buttons/RotateButton");
	}

	private void InitializeButton<T>(ref T button, string childPath) where T : UIObject {
		// Each button is initialized right away, so the bar's own InitializeBase must run before
		// UpdateItem touches the buttons.
		button = CachedTransform.FindChild(childPath).GetComponent(typeof(T)) as T;
		button.InitializeBase();
	}

	public override void Enable() {
		base.Enable();

		Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.Disable();
	}
	
	public override void Disable() {
		Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.Enable();

		UpdateItem(null);

		base.Disable();
	}

	#endregion

	public void UpdateItem(Item item) {
		Manager<GameManager>.Instance.Player.Controls.MovingTarget = item;

		purchaseButton.UpdateItem(item);
		pickUpButton.UpdateItem(item);
		rotateButton.UpdateItem(item);

		hasFocus = true;

		if (this.item != null) {
			// Fires the switched-item tutorial condition only when an item was already shown and
			// the new one is null or has a different ID.
			if (item == null || this.item.ID != item.ID) {
				Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.ToolModeSwitchedItem);
			}
		}

		if (item == null) {
			LoseFocus();
		}

		// Stored before CheckPlacableItem runs, because that method reads this.item to test
		// whether the item is on screen.
		this.item = item;

		CheckPlacableItem();
	}

	public void UpdateInformation() {
		purchaseButton.UpdateInformation();
	}

	public void CheckPlacableItem() {
		purchaseButton.CheckForFreeSpace();

		if (item != null) {
			CheckOutOfScreen();
		}
	}

	private void CheckOutOfScreen() {
		bool outOfBounds = Manager<GameManager>.Instance.CameraSystem.GameCamera.isWorldPointOutsideScreen(item.CenterPosition);

		// Only a change acts here: a focused item that leaves the screen loses focus, and an
		// unfocused one that comes back regains it.
		if (hasFocus) {
			if (outOfBounds) {
				LoseFocus();
			}
		} else if (!outOfBounds) {
			GetFocus();
		}
	}

	public void LoseFocus() {
		Manager<GameManager>.Instance.Player.Controls.MovingTarget = null;

		rotateButton.UpdateInactive(true);
		pickUpButton.UpdateInactive(true);

		hasFocus = false;

		Manager<GameManager>.Instance.Player.AreaIndicators.ClearIndicators();
	}
	
	private void GetFocus() {
		Manager<GameManager>.Instance.Player.Controls.MovingTarget = item;

		rotateButton.UpdateInactive(false);
		pickUpButton.UpdateInactive(false);

		hasFocus = true;
	}

	public void Close() {
		Manager<MenuManager>.Instance.InGameMenu.MenuMode = InGameMenu.MenuModes.Default;
		Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.CloseToolMode);
	}
}
