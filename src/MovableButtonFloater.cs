/*
 * Lets a floater be dragged by touch, mouse or controller. StartMovement registers this object as
 * FloaterObject.MovingFloaterObject and runs the HandleMovement coroutine. Each frame that
 * coroutine either follows the pointer or steps worldPosition along the controller direction,
 * until StopMovement clears the flag the loop checks. Enable must run before any drag, because it
 * caches the player's Controls, which the drag methods write DraggingFloater and LastClickedTile
 * to.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MovableButtonFloater : FloaterObject {
	protected Vector3 startInputPosition = Vector3.zero;
	protected Vector3 startPosition = Vector3.zero;

	protected Coroutine coroutine;
	protected bool isHandlingMovement;
	protected Vector3 controllerMoveVelocity;
	protected bool updatePosition;
	protected bool hasMoved;

	protected bool isDraggable;
	protected Vector3 startMouseOffset;
	protected Vector3 worldMousePosition;
	protected Controls controls;

	[SerializeField]
	public float controllerSpeed = 1.25f;

	private bool lockMovement;

	protected Vector3 lastPosition;
	protected Vector3 position;
	[SerializeField]
	protected float radius;
	private bool dragged;
	protected bool faceWorldPosition;

	public bool IsHandlingMovement {
		get {
			return isHandlingMovement;
		}
	}

	/// <summary>
	/// The setter seeds position from the new start only while position is still zero, so a floater
	/// that is already placed keeps its place; ClampFloater then runs.
	/// </summary>
	public Vector3 StartPosition {
		get {
			return startPosition;
		}
		set {
			startPosition = value;
			
			if(position == Vector3.zero) {
				position = startPosition;
				ClampFloater();
			}
		}
	}

	public bool IsDraggable {
		get {
			return isDraggable;
		}
		set {
			isDraggable = value;
		}
	}

	public bool LockMovement {
		get {
			return lockMovement;
		}
		set {
			lockMovement = value;
		}
	}

	public Vector3 Position {
		get {
			return position;
		}
		set {
			position = value;
		}
	}

	public override void Disable() {
		base.Disable();

		if(coroutine != null) {
			StopCoroutine("HandleMovement");
		}

		if(isHandlingMovement) {
			StopMovement();
		}
	}

	public override void Enable() {
		base.Enable();
		SetStartPosition();
		controls = Manager<GameManager>.Instance.Player.Controls;
	}

	public void StartDragMovement() {
		if(!IsTouchOrMouseInteractionAllowed()) {
			return;
		}

		faceWorldPosition = false;
		controls.DraggingFloater = true;
		
		// A zero value makes HandleMovement capture the pointer position after its first frame. It
		// then ignores the pointer until it has moved from there, so the press itself does not
		// shift the floater.
		startInputPosition = Vector3.zero;
		StartMovement();
	}

	public void StopDragMovement() {
		if(!IsTouchOrMouseInteractionAllowed()) {
			return;
		}

		controls.DraggingFloater = false;
		
		StopMovement();
	}

	public virtual void StartMovement() {
		if(!CanMove()) {
			return;
		}

		FloaterObject.MovingFloaterObject = this;

		updatePosition = true;
		isHandlingMovement = true;

		coroutine = StartCoroutine("HandleMovement");
	}

	private IEnumerator HandleMovement() {
		while(isHandlingMovement) {
			// Updates run when the controller's Cancel is pressed, so UpdateToControllerPosition
			// can stop the drag even while movement is locked. Otherwise they run only when
			// movement is unlocked and CanMove holds.
			if((Manager<GameManager>.Instance.InputSystem.ControllerScheme != null && Manager<GameManager>.Instance.InputSystem.ControllerScheme.Cancel) || !lockMovement && CanMove()) {
				if(IsTouchOrMouseInteractionAllowed()) {
					if(startInputPosition != Vector3.zero && Manager<GameManager>.Instance.InputSystem.MovedMouse(startInputPosition)) {
						UpdateToMousePosition();
					}
				} else {
					UpdateToControllerPosition();
				}
			}

			yield return new WaitForEndOfFrame();

			if(startInputPosition == Vector3.zero) {
				startInputPosition = Manager<GameManager>.Instance.InputSystem.GetInputPosition();
			}
		}

		yield break;
	}

	public virtual void UpdateToControllerPosition(bool isWaterPlane = false) {
		if(!Manager<GameManager>.Instance.Player.IsFishing && Manager<GameManager>.Instance.InputSystem.ControllerScheme.Cancel) {
			Manager<GameManager>.Instance.Player.CanOpenQuickMenus = true;
			StopMovement();
		} else {
			// Example: direction (1,0,0) at deltaTime 0.02 with controllerSpeed 1.25 moves
			// worldPosition 0.025 units along x this frame.
			worldPosition += Manager<GameManager>.Instance.InputSystem.ControllerInputDirection() * Time.deltaTime * controllerSpeed;
		}
	}

	public virtual void UpdateToMousePosition(bool isWaterPlane = false) {
		Vector3 lastTouchPosition = UICamera.lastTouchPosition;

		// updatePosition is true on the first update after StartMovement, so the grab offset is
		// taken once per drag.
		if(!isHandlingMovement || updatePosition) {
			UpdateStartMouseOffset(lastTouchPosition);
		}

		// Subtracting the grab offset keeps the floater at the same distance from the finger as
		// when the drag began, instead of jumping under it.
		Vector3 mousePosition = (lastTouchPosition - startMouseOffset);
		
		worldMousePosition = Manager<GameManager>.Instance.InputSystem.CameraPlaneIntersection(true, false, isWaterPlane, mousePosition);
		if(isWaterPlane) {
			worldPosition.y = 0f;
			worldMousePosition.y = 0f;
		}

		viewportPosition = Manager<GameManager>.Instance.CameraSystem.GameCamera.ScreenToViewportPoint(mousePosition);
		// Outside the WithinBounds check the world point is computed but not applied, so the
		// floater stays where it was.
		if(viewportPosition.WithinBounds(-0.1f, 1.1f, -0.2f, 1f)) {
			UpdateWithinBounds();
		}
	}

	protected virtual void UpdateStartMouseOffset(Vector3 lastTouchPosition) {
		if(controls.DraggingFloater) {
			// The offset is the pointer's distance from the floater's screen position plus
			// GetStarterOffset for the current direction, flattened to z zero. When
			// DraggingFloater is not set the offset is zero and the floater follows the pointer
			// exactly.
			startMouseOffset = lastTouchPosition - Manager<GameManager>.Instance.CameraSystem.GameCamera.WorldToScreenPoint(worldPosition) + GetStarterOffset(TargetDirection);
			startMouseOffset.z = 0;
		} else {
			startMouseOffset = Vector3.zero;
		}

		updatePosition = false;
		hasMoved = true;
	}

	protected virtual void UpdateWithinBounds() {
		worldPosition = worldMousePosition;
		controls.LastClickedTile = worldPosition;
	}

	public virtual void StopMovement() {
		if(!isHandlingMovement) {
			return;
		}

		FloaterObject.MovingFloaterObject = null;
		
		isHandlingMovement = false;
		startInputPosition = Vector3.zero;

		hasMoved = false;
		coroutine = null;
		
		controls.DraggingFloater = false;
		
		if(coroutine != null) {
			StopCoroutine("HandleMovement");
		}
	}

	public virtual bool CanMove() {
		return !Manager<GameManager>.Instance.Player.IsMoving && !Manager<GameManager>.Instance.Player.IsFishing && isDraggable;
	}

	public virtual bool CanMoveTo(Vector3 position) {
		return true;
	}

	/// <summary>
	/// Pulls worldPosition back to at most radius from the player's centre on the horizontal plane,
	/// keeping the floater's own height. A radius of zero or less turns clamping off.
	/// </summary>
	public void ClampFloater() {
		if(radius <= 0) {
			return;
		}

		Vector3 clampCenter = new Vector3(Manager<GameManager>.Instance.Player.CenterPosition.x, worldPosition.y, Manager<GameManager>.Instance.Player.CenterPosition.z);
		Vector3 point = worldPosition;
		
		if((point - clampCenter).sqrMagnitude > radius) {
			worldPosition = clampCenter + Vector3.ClampMagnitude(point - clampCenter, radius);
			controllerMoveVelocity = worldPosition - Manager<GameManager>.Instance.Player.transform.position;
		}
	}

	public Vector3 GetStarterOffset(FloaterObject.TargetDirections _targetDirection = FloaterObject.TargetDirections.Down) {
		// The offset is the gap between the Down anchor and the given direction's anchor, minus
		// that direction's position offset, converted from UI units to pixels. Example:
		// Screen.height 1080 with manualHeight 720 scales y by 1.5.
		Vector3 offset = (_targetDirection != TargetDirections.Down) ? GetPosition(TargetDirections.Down) - GetPosition(_targetDirection) : Vector3.zero;
		offset -= GetPositionOffset(_targetDirection);

		if(offset != Vector3.zero) {
			offset.x *= (Screen.width / ((float)Manager<MenuManager>.Instance.Root.DefaultWidth * Manager<MenuManager>.Instance.ResolutionFactor));
			offset.y *= ((float)Screen.height / (float)Manager<MenuManager>.Instance.Root.manualHeight);
			offset.z = 0f;
		}
		
		return offset;
	}

	public virtual void SetStartPosition() {
		UpdatePositionOffset();
	}

	/// <summary>
	/// While moving, the viewport position is refreshed on every read and the floater counts as
	/// visible regardless of the base rules.
	/// </summary>
	public override bool Visible {
		get {
			if(isHandlingMovement) {
				UpdateViewportPosition();
				return true;
			}

			return base.Visible;
		}
	}

	public override bool GetHideFloater() {
		if(isHandlingMovement) {
			return false;
		} else {
			return base.GetHideFloater();
		}
	}

	public override bool IsMoving {
		get {
			return hasMoved && IsHandlingMovement;
		}
	}

	/// <summary>
	/// Reports moved when the floater cannot be moved at all, as well as once a drag has started
	/// updating.
	/// </summary>
	public override bool HasMoved {
		get {
			return !CanMove() || hasMoved;
		}
	}
}
