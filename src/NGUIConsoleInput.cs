/*
 * Polls keyboard and controller every frame and turns presses into named messages broadcast down
 * this GameObject's hierarchy. Keypad 4 and 6 and the D-pad directions repeat each frame while
 * held. Controller buttons fire once per press, and Return and Space fire on key release.
 */
using UnityEngine;
using Console;

public class NGUIConsoleInput : MonoBehaviour {

	private void Update() {
		OnCustomInputReceived();
	}

	public void OnCustomInputReceived() {
		if(Manager<GameManager>.Instance.InputSystem.IsKeyboardAvailable()) {
			if(Input.GetKey(KeyCode.Keypad4)) {
				BroadcastMessage("OnEquipmentMoveLeftClicked");
			}
			if(Input.GetKey(KeyCode.Keypad6)) {
				BroadcastMessage("OnEquipmentMoveRightClicked");
			}
		}

		if(Manager<GameManager>.Instance.InputSystem.IsControllerAvailable()) {
			ControlScheme controllerScheme = Manager<GameManager>.Instance.InputSystem.ControllerScheme;
			if(controllerScheme.Interact) {
				BroadcastMessage("OnInteractClicked");
			}
			if(controllerScheme.StartButton) {
				BroadcastMessage("OnStartClicked");
			}
			if(controllerScheme.Cancel) {
				BroadcastMessage("OnCancelClicked");
			}
			if(controllerScheme.UseEquipment) {
				BroadcastMessage("OnUseEquipmentClicked");
			}
			// Can broadcast the same message as keypad 4 in the same frame when both are held.
			if(controllerScheme.EquipmentMoveLeft) {
				BroadcastMessage("OnEquipmentMoveLeftClicked");
			}
			if(controllerScheme.EquipmentMoveRight) {
				BroadcastMessage("OnEquipmentMoveRightClicked");
			}
			if(controllerScheme.UseInventory) {
				BroadcastMessage("OnUseInventoryClicked");
			}
			if(controllerScheme.InventoryMoveUp) {
				BroadcastMessage("OnInventoryMoveUpClicked");
			}
			if(controllerScheme.InventoryMoveDown) {
				BroadcastMessage("OnInventoryMoveDownClicked");
			}
		}

		if(Manager<GameManager>.Instance.InputSystem.IsKeyboardAvailable()) {
			if(Input.GetKeyUp(KeyCode.Return)) {
				BroadcastMessage("OnInteractClicked");
			}
			if(Input.GetKeyUp(KeyCode.Space)) {
				BroadcastMessage("OnUseEquipmentClicked");
			}
		}
	}

	/// <summary>
	/// Declares its own BroadcastMessage that passes DontRequireReceiver, so a message with no
	/// handler below is dropped instead of logging an error.
	/// </summary>
	private void BroadcastMessage(string messageName) {
		this.gameObject.BroadcastMessage(messageName, SendMessageOptions.DontRequireReceiver);
	}

}
