/*
 * Builds a set of InControl player actions for a gamepad and exposes their state as simple
 * properties. The constructor creates and binds the actions only when the set's Device is not
 * InputDevice.Null. The getters dereference those action fields, so they depend on that setup
 * having run. Stick directions are paired into two-axis actions that yield Vector2 values. The
 * D-pad properties report held state, while the button and trigger properties report only the
 * frame a press began.
 */
using UnityEngine;
using InControl;
using System;

namespace Console {
	public class ControlScheme : PlayerActionSet {

		PlayerAction moveLeft;
		PlayerAction moveRight;
		PlayerAction moveUp;
		PlayerAction moveDown;
		PlayerTwoAxisAction move;

		PlayerAction aimLeft;
		PlayerAction aimRight;
		PlayerAction aimUp;
		PlayerAction aimDown;
		PlayerTwoAxisAction aim;

		PlayerAction equipmentMoveLeft;
		PlayerAction equipmentMoveRight;
		PlayerAction inventoryMoveUp;
		PlayerAction inventoryMoveDown;

		PlayerAction start;
		PlayerAction share;
		PlayerAction interact;
		PlayerAction cancel;
		PlayerAction useInventory;
		PlayerAction useEquipment;

		PlayerAction zoomOut;
		PlayerAction zoomIn;

		PlayerAction _anyInput;

		public ControlScheme() {
			// Evaluated once, at construction; when it is false no action is created and the
			// fields below stay null.
			if(isController) {
				_anyInput = CreatePlayerAction("Any Input");
				_anyInput.AddDefaultBinding(InputControlType.None);
				SetupAnalogLeft();
				SetupAnalogRight();
				SetupDPad();
				SetupButtons();
				SetupTriggers();
			}
		}

		private void SetupAnalogLeft() {
			moveLeft = CreatePlayerAction("Move Left");
			moveRight = CreatePlayerAction("Move Right");
			moveUp = CreatePlayerAction("Move Up");
			moveDown = CreatePlayerAction("Move Down");
	        
	        moveLeft.AddDefaultBinding(InputControlType.LeftStickLeft);
	        moveRight.AddDefaultBinding(InputControlType.LeftStickRight);
	        moveUp.AddDefaultBinding(InputControlType.LeftStickUp);
	        moveDown.AddDefaultBinding(InputControlType.LeftStickDown);

	        // Combined from the four directional actions, so those must be created and bound
	        // first; the result drives Move.
	        move = CreateTwoAxisPlayerAction(moveLeft, moveRight, moveUp, moveDown);
		}

		private void SetupAnalogRight() {
			aimLeft = CreatePlayerAction("Aim Left");
			aimRight = CreatePlayerAction("Aim RIght");
			aimUp = CreatePlayerAction("Aim Up");
			aimDown = CreatePlayerAction("Aim Down");
	        
	        aimLeft.AddDefaultBinding(InputControlType.RightStickLeft);
	        aimRight.AddDefaultBinding(InputControlType.RightStickRight);
	        aimUp.AddDefaultBinding(InputControlType.RightStickUp);
	        aimDown.AddDefaultBinding(InputControlType.RightStickDown);

	        // Feeds Aim, using the same pattern as the left stick but on the right stick's
	        // directions.
	        aim = CreateTwoAxisPlayerAction(aimLeft, aimRight, aimUp, aimDown);
		}

		/// <summary>
		/// Each D-pad direction is its own action with one binding; no two-axis action is built, so
		/// directions are read individually.
		/// </summary>
		private void SetupDPad() {
			equipmentMoveLeft = CreatePlayerAction("DPad_Left");
			equipmentMoveRight = CreatePlayerAction("DPad_Right");
			inventoryMoveUp = CreatePlayerAction("DPad_Up");
			inventoryMoveDown = CreatePlayerAction("DPad_Down");
	        
	        equipmentMoveLeft.AddDefaultBinding(InputControlType.DPadLeft);
	        equipmentMoveRight.AddDefaultBinding(InputControlType.DPadRight);
	        inventoryMoveUp.AddDefaultBinding(InputControlType.DPadUp);
	        inventoryMoveDown.AddDefaultBinding(InputControlType.DPadDown);
		}

		private void SetupButtons() {
			start = CreatePlayerAction("Button_Start");
			share = CreatePlayerAction("Button_Share");

			interact = CreatePlayerAction("Button_A_Cross");
			cancel = CreatePlayerAction("Button_B_Circle");
			useEquipment = CreatePlayerAction("Button_X_Square");
			useInventory = CreatePlayerAction("Button_Y_Triangle");

			// Four bindings on one action: pressing any of Start, Options, Menu or Select sets
			// StartButton.
			start.AddDefaultBinding(InputControlType.Start);
			start.AddDefaultBinding(InputControlType.Options);
			start.AddDefaultBinding(InputControlType.Menu);
			start.AddDefaultBinding(InputControlType.Select);
			share.AddDefaultBinding(InputControlType.Share);
			// Action1 to Action4 are InControl's face-button positions, mapped here to interact,
			// cancel, equipment and inventory.
			interact.AddDefaultBinding(InputControlType.Action1);
			cancel.AddDefaultBinding(InputControlType.Action2);
			useEquipment.AddDefaultBinding(InputControlType.Action3);
			useInventory.AddDefaultBinding(InputControlType.Action4);
		}

		private void SetupTriggers() {
			zoomOut = CreatePlayerAction("Zoom Out");
			zoomIn = CreatePlayerAction("Zoom In");

			zoomOut.AddDefaultBinding(InputControlType.LeftTrigger);
			zoomIn.AddDefaultBinding(InputControlType.RightTrigger);
		}

		internal bool EquipmentMoveLeft {
			get {
				// IsPressed stays true for every frame the direction is held, so consumers polling
				// each frame see repeated input.
				return equipmentMoveLeft.IsPressed;
			}
		}

		internal bool EquipmentMoveRight {
			get {
				return equipmentMoveRight.IsPressed;
			}
		}

		internal bool InventoryMoveUp {
			get {
				return inventoryMoveUp.IsPressed;
			}
		}

		internal bool InventoryMoveDown {
			get {
				return inventoryMoveDown.IsPressed;
			}
		}

		internal bool Interact {
			get {
				// WasPressed is true only on the frame the press began, so holding the button
				// yields a single trigger.
				return interact.WasPressed;
			}
		}

		internal bool Cancel {
			get {
				return cancel.WasPressed;
			}
		}

		internal bool StartButton {
			get {
				return start.WasPressed;
			}
		}

		internal bool ShareButton {
			get {
				return share.WasPressed;
			}
		}


		internal bool UseEquipment {
			get {
				return useEquipment.WasPressed;
			}
		}

		internal bool UseInventory {
			get {
				return useInventory.WasPressed;
			}
		}

		internal bool ZoomOut {
			get {
				return zoomOut.WasPressed;
			}
		}

		internal bool ZoomIn {
			get {
				return zoomIn.WasPressed;
			}
		}

		internal bool isController {
			get {
				// True once the action set is bound to a real device rather than InControl's null
				// device.
				return Device != InputDevice.Null;
			}
		}

		internal Vector2 Move {
			get {
				return move.Value;
			}
		}

		internal Vector2 Aim {
			get {
				return aim.Value;
			}
		}
			
	}

}
