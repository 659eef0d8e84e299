/*
 * Turns touch, mouse-wheel, controller and keyboard input into player movement, camera zoom, item
 * selection and tap-to-navigate. HandleInput sends each frame to a touch-began, touching or
 * touch-ended handler. While a finger is held, UpdateDragMovement steers the player toward the
 * touched ground point and UpdateDistanceSpeed picks the speed. On release, HandleTouchEnded
 * either selects a movable item in tool mode or starts pathing through HandleNavigate.
 * HandleOtherInput runs controller handling, then keyboard handling, and reports through
 * keyPressed whether direct movement happened. snapTimer, reset on every touch, tells a tap
 * (released before it completes) from a drag.
 */
using UnityEngine;
using SolteLix2;

public class FullTouchControls : Controls {
  /// <summary>
  /// Speed last chosen by the movement helpers and pushed into player.Speed and player.UpdateSpeed;
  /// while nothing touches the screen it follows the player's decelerating speed.
  /// </summary>
  private float distanceSpeed;
  private LayerMask layerMask;
  private LayerMask moveableObjectLayerMask;
  /// <summary>
  /// Dead zones compared with AspectCorrectDistance: above the active limit a tap or drag only
  /// turns the player. The inventory value applies while the quick inventory is open, and the
  /// farm-ground value when the player stands on farm ground.
  /// </summary>
  private float deadZoneDistanceInventoryOpen = 20f;
  private float deadZoneDistance = 35f;
  private float deadZoneDistanceFarmGround = 5f;
  /// <summary>
  /// Thresholds on the ratio of camera-to-touch and player-to-touch squared distances in
  /// UpdateDistanceSpeed: below distanceStart the player may run, below walkStart it walks,
  /// otherwise it slows down.
  /// </summary>
  private float distanceStart = 7f;
  private float distanceFactor = 0.85f;
  private float walkStart = 60f;
  /// <summary>
  /// Restarted by movement after each reset in HandleTouchBegan; until it completes, a release
  /// counts as a tap and tool-mode drags are held back.
  /// </summary>
  private Timer snapTimer = new Timer(0.3f);
  /// <summary>
  /// HandleNavigate ignores taps until this completes and restarts it on each accepted navigation,
  /// so rapid taps cannot queue paths.
  /// </summary>
  private Timer tapCooldownTimer = new Timer(0.2f);
  /// <summary>
  /// Refreshed at the top of HandleInput and used for every DistanceFromCamera value and the speed
  /// ratio.
  /// </summary>
  private Vector3 camPos;
  /// <summary>
  /// Makes the drag-start cleanup in UpdateDragMovement run once per touch; cleared again in
  /// HandleTouchBegan.
  /// </summary>
  private bool firstFrameSnapTimer;
  private Timer toolmodeNavigateTimer;

  /// <summary>
  /// Latched from DraggingFloater when a touch begins and cleared when it ends, so the touch that
  /// grabbed a floater never triggers tool-mode selection or navigation.
  /// </summary>
  private bool draggingFloater;
  /// <summary>
  /// Set by UpdatePlayerMovement and cleared at the start of HandleOtherInput, so controller
  /// movement in a frame suppresses keyboard handling.
  /// </summary>
  private bool keyPressed;

  public FullTouchControls(Player _player) {
    Init(_player);
    layerMask.value = 512;
    // Restricts the GetClickedItem raycast to the colliders of movable objects.
    moveableObjectLayerMask.value = 8192;
    tapCooldownTimer.Start(true);
  }

  /// <summary>
  /// Mouse wheel is negated and each controller zoom button adds or subtracts 3. The target is
  /// clamped with Min against Zooming.x, then Max against Zooming.y; with target 10, f 3 and
  /// Zooming (20, 5), Min(13, 20) then Max(13, 5) gives 13.
  /// </summary>
  public override void HandleScrolling() {
    float f = 0;

    if ((BuildProfile.Instance.SupportedInput & InputSystem.PreferredInputDevice.Mouse) != 0) {
      f = -Input.GetAxis("Mouse ScrollWheel");
    }

    if (Manager<GameManager>.Instance.InputSystem.IsControllerAvailable()) {
      if (Manager<GameManager>.Instance.InputSystem.ControllerScheme.ZoomOut) {
        f += 3;
      }

      if (Manager<GameManager>.Instance.InputSystem.ControllerScheme.ZoomIn) {
        f -= 3;
      }
    }

    if (!f.IsNeutral()) {
      BuildProfile.Instance.TargetZooming = FloatExtension.Max(FloatExtension.Min(BuildProfile.Instance.TargetZooming + f, BuildProfile.Instance.Zooming.x), BuildProfile.Instance.Zooming.y);
    }

    // Eases the current zoom toward the target by a fraction of the gap, deltaTime times 3, each
    // frame, so the zoom settles smoothly instead of jumping.
    if (BuildProfile.Instance.TargetZooming != BuildProfile.Instance.CurrentZooming) {
      BuildProfile.Instance.CurrentZooming = Mathf.Lerp(BuildProfile.Instance.CurrentZooming, BuildProfile.Instance.TargetZooming, Time.deltaTime * 3f);
    }
  }

  public override void HandleInput() {
    // No touch handling while the player is inactive or a popup is showing.
    if (player.IsInactive || Manager<MenuManager>.Instance.PopupActive) {
      return;
    }

    camPos = Manager<GameManager>.Instance.CameraSystem.GameCameraTransform.position;

    if (Manager<GameManager>.Instance.InputSystem.TouchBegan()) {
      HandleTouchBegan();
    } else if (Manager<GameManager>.Instance.InputSystem.TouchingScreen()) {
      HandleTouchingScreen();
    } else {
      // With no touch held, the player slows down and distanceSpeed tracks that speed, so the next
      // drag starts from the current value.
      player.Decelerate();
      distanceSpeed = player.Speed;
    }

    // Checked separately from the branch above, so a touch that begins and ends in the same frame
    // still runs both handlers.
    if (Manager<GameManager>.Instance.InputSystem.TouchEnded()) {
      HandleTouchEnded();
    }
  }

  /// <summary>
  /// Each new touch resets snapTimer so it starts as a tap. A double tap outside a floater drag,
  /// allowed by the active tutorial quest or when there is none, asks the path system whether the
  /// touched item is reachable and passes UpdateMovingItem as the callback.
  /// </summary>
  private void HandleTouchBegan() {
    snapTimer.Reset();
    firstFrameSnapTimer = false;

    if (DraggingFloater) {
      draggingFloater = true;
    }

    if (Manager<GameManager>.Instance.InputSystem.DoubleTapped && !DraggingFloater) {
      if (Manager<TutorialManager>.Instance.ActiveTutorialQuest() == null || Manager<TutorialManager>.Instance.ActiveTutorialQuest().ToolModeEnabled) {
        Item movingItem = GetClickedItem();

        if (movingItem != null) {
          player.HandlePath.IsItemReachable(movingItem, UpdateMovingItem);
        }
      }
    }
  }

  private void HandleTouchingScreen() {
    if (!DraggingFloater) {
      // In tool mode the drag waits for snapTimer to complete, so a short touch stays a tap that
      // can select an item.
      if (Manager<MenuManager>.Instance.InGameMenu.MenuMode != InGameMenu.MenuModes.ToolMode || snapTimer.Complete(false)) {
        UpdateDragMovement();
      }
    }
  }

  bool IsFishing() {
    return false;
  }

  bool IsUsingRod() {
    // True only when the equipped item's lowercased name contains "fishingrod" as well.
    return (player.IsUsingRod || IsFishing()) && player.EquipedItem.name.ToLower().Contains("fishingrod");
  }

  public override bool HandleOtherInput() {
    // Still runs while the player is inactive if the player is fishing.
    if ((player.IsInactive && !player.IsFishing) || Manager<MenuManager>.Instance.PopupActive) {
      return false;
    }

    keyPressed = false;

    HandleControllerInput();
    HandleKeyboardInput();

    return keyPressed;
  }

  /// <summary>
  /// Left-stick movement is applied unless the rod is in use. The use-equipment button goes
  /// straight to the bugnet; otherwise the nearest button floaters, keyed by controller action, get
  /// use-equipment, interact and place-inventory presses.
  /// </summary>
  private void HandleControllerInput() {
    bool isControllerAvailable = Manager<GameManager>.Instance.InputSystem.IsControllerAvailable();

    if (FloaterObject.MovingFloaterObject != null && !isControllerAvailable) {
      return; // player is dragging a floater object, no other input allowed at same time
    }

    if (isControllerAvailable) {
      Vector3 controllerInputDirection = Manager<GameManager>.Instance.InputSystem.ControllerInputDirection();
      if (controllerInputDirection != Vector3.zero && !IsUsingRod()) {
        UpdateMovementController(controllerInputDirection);
      }

      var controlScheme = Manager<GameManager>.Instance.InputSystem.ControllerScheme;

      // handle bugnet as a special case currently, as its not a "floater item"
      if (controlScheme.UseEquipment && Manager<GameManager>.Instance.Player.EquipedItem.name.ToLower().Contains("bugnet")) {
        // Aims the bugnet one unit in front of the player.
        player.CharacterActions.TargetPosition = player.transform.position + player.transform.forward;
        player.UseEquipment();
      } else {

        var closestFloaters = FloaterObjects.Instance.GetClosestButtonFloaters();
        // Floaters are ignored while the quick equipment menu is open.
        if (closestFloaters.Count > 0 && !Manager<MenuManager>.Instance.QuickEquipment.Open) {
          ButtonFloater buttonFloater;
          if (closestFloaters.TryGetValue(FloaterObjects.FloaterTypesMappedForController.UseEquipment, out buttonFloater)) {
            HandleUseEquipment(buttonFloater, controlScheme);
          }

          // Interact and place-inventory presses are ignored while the rod is in use.
          if (!IsUsingRod()) {
            ButtonFloater interactFloater;
            if (closestFloaters.TryGetValue(FloaterObjects.FloaterTypesMappedForController.Interact, out interactFloater)) {
              bool canInteract = controlScheme.Interact;
              if (canInteract) {
                interactFloater.Interact();
              }
            }

            ButtonFloater placeItemFloater;
            if (closestFloaters.TryGetValue(FloaterObjects.FloaterTypesMappedForController.PlaceInventory, out placeItemFloater)) {
              bool canUseInventory = controlScheme.UseInventory;
              if (canUseInventory) {
                placeItemFloater.Interact();
              }
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// The use-equipment button triggers the floater by default. While fishing, Interact also counts
  /// during a catch, and otherwise Cancel also counts and closes the quick inventory. A press
  /// brings the camera back to the player and allows quick menus again; no press blocks them. The
  /// rod flag is cleared either way.
  /// </summary>
  private void HandleUseEquipment(ButtonFloater useEquipmentFloater, Console.ControlScheme controlScheme) {
    {
      bool useEquipment = controlScheme.UseEquipment;

      if (IsFishing()) {
        if (player.IsCatchingFish) {
          useEquipment = controlScheme.UseEquipment || controlScheme.Interact;
        } else {
          useEquipment = (controlScheme.Cancel || controlScheme.UseEquipment);
          if (useEquipment) {
            Manager<MenuManager>.Instance.QuickInventory.CloseQuickInventory();
          }
        }

        if (useEquipment) {
          Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.FollowPlayer();
          player.CanOpenQuickMenus = true;
        } else {
          player.CanOpenQuickMenus = false;
        }
        player.IsUsingRod = false;
      }

      if (useEquipment) {
        // Fishing floaters are stopped before Interact; any other floater re-enables quick menus
        // instead.
        FishingButtonFloater fishingButtonFloater = useEquipmentFloater as FishingButtonFloater;
        if (fishingButtonFloater != null) {
          fishingButtonFloater.StopMovement();
        } else {
          player.CanOpenQuickMenus = true;
        }

        useEquipmentFloater.Interact();
      }
    }
  }

  /// <summary>
  /// Direction keys give diagonal offsets in world XZ. Each call overwrites the target, so with
  /// several keys held the last one checked wins: A plus W gives W's (-0.5, 0, 0.5). Number keys 1
  /// to 8, E and Space work only when no movement happened this frame.
  /// </summary>
  private void HandleKeyboardInput() {
    if (!keyPressed && !IsFishing() && Manager<GameManager>.Instance.InputSystem.IsKeyboardAvailable()) {
      if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) {
        UpdateMovementKeyboard(new Vector3(-0.5f, 0f, -0.5f));
      }

      if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) {
        UpdateMovementKeyboard(new Vector3(0.5f, 0f, 0.5f));
      }

      if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow)) {
        UpdateMovementKeyboard(new Vector3(-0.5f, 0f, 0.5f));
      }

      if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow)) {
        UpdateMovementKeyboard(new Vector3(0.5f, 0f, -0.5f));
      }

      if (!keyPressed) {
        for (int number = 1; number < 9; number++) {
          // KeyCode.Alpha0 plus number gives the keys 1 to 8, and the same number is cast to the
          // equipment action whose button is selected.
          if (Input.GetKeyUp(KeyCode.Alpha0 + number)) {
            Manager<MenuManager>.Instance.QuickEquipment.UpdateEquipment(Manager<MenuManager>.Instance.QuickEquipment.FindButton((ItemEquipmentData.Actions)number));
          }
        }

        if (Input.GetKeyUp(KeyCode.E)) {
          Item suggestedItem = Manager<MenuManager>.Instance.QuickEquipment.SuggestedItem;
          if (suggestedItem != null) {
            // A suggested item flagged UseIfSuggested is equipped through the equipment button's
            // coroutine; otherwise its action's quick-equipment button is selected.
            if (suggestedItem.CurrentStage.EquipmentData.UseIfSuggested) {
              Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.StartCoroutine(Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.EquipItem(suggestedItem));
            } else {
              Manager<MenuManager>.Instance.QuickEquipment.UpdateEquipment(Manager<MenuManager>.Instance.QuickEquipment.FindButton(suggestedItem.CurrentStage.EquipmentData.Action));
            }
          }
        }

        if (Input.GetKeyUp(KeyCode.Space)) {
          player.UseEquipment();
        }
      }
    }
  }

  /// <summary>
  /// Speed is the stick magnitude clamped to between BaseWalkingSpeed and MaxSpeed, so a light tilt
  /// still walks. It is applied only once the player faces within 45 degrees of the target, so the
  /// player turns before moving.
  /// </summary>
  private void UpdateMovementController(Vector3 offset) {
    UpdatePlayerMovement(offset);

    distanceSpeed = Mathf.Clamp(Vector3.Magnitude(offset), player.BaseWalkingSpeed, player.MaxSpeed);

    if (player.transform.GetAngleToPosition(targetPoint) < 45f) {
      player.Speed = distanceSpeed;
      player.UpdateSpeed(distanceSpeed);
    }

    checkTileConditions();
  }

  private void UpdateMovementKeyboard(Vector3 offset) {
    UpdatePlayerMovement(offset);

    // Shift toggles running, and DefaultIsRunning inverts the result: with that option on, holding
    // shift walks.
    bool running = (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift));
    if (Manager<DataManager>.Instance.Options.DefaultIsRunning) {
      running = !running;
    }

    distanceSpeed = running ? player.MaxSpeed : player.BaseSpeed;
    player.Speed = distanceSpeed;

    player.UpdateSpeed(distanceSpeed);

    checkTileConditions();
  }

  private void UpdatePlayerMovement(Vector3 offset) {
    // While a reachability check is pending, input is dropped and keyPressed stays false.
    if (player.HandlePath.IsItemReachableChecking) {
      return;
    }

    keyPressed = true;

    // Direct input cancels ongoing navigation unless its path settings force it.
    if (player.Mode == Character.Modes.Navigating && player.HandlePath.CurrentSettings != null && !player.HandlePath.CurrentSettings.ForcedNavigation) {
      player.ResetNavigation(true);
    }

    if (!snapTimer.Started) {
      snapTimer.Start(true);
    }

    player.AreaIndicators.ClearIndicators();

    targetPoint = player.CachedTransform.position + offset;
    targetDirection = (targetPoint - player.CachedTransform.position).normalized;
    targetDirection.y = player.CachedTransform.position.y;
    // Atan2(x, z) gives the heading in degrees measured from the +Z axis toward +X.
    targetAngle = Mathf.Atan2(targetDirection.x, targetDirection.z) * Mathf.Rad2Deg;
    DistanceFromPlayer = (player.CenterPosition - targetPoint).sqrMagnitude;
    DistanceFromCamera = (camPos - targetPoint).sqrMagnitude;

    player.LookAtTargetPoint(targetPoint, 0f);
  }

  private void checkTileConditions() {
    // Reports the tile one unit in front of the player as the selected tile for tutorial checks.
    LastClickedTile = player.CachedTransform.position + player.CachedTransform.forward;
    Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.SelectTile, LastClickedTile);
  }

  private void UpdateDragMovement() {
    if (!snapTimer.Started) {
      snapTimer.Start(true);
    }

    // The first frame a drag outlasts snapTimer while the player moves, the clicked tile and
    // indicators are cleared and non-forced navigation is cancelled; firstFrameSnapTimer keeps
    // this to once per touch.
    if (!firstFrameSnapTimer && snapTimer.Complete() && player.IsMoving) {
      LastClickedTile = Vector3.zero;
      player.AreaIndicators.ClearIndicators();

      if (player.Mode == Character.Modes.Navigating && !player.HandlePath.CurrentSettings.ForcedNavigation) {
        player.HandlePath.RemoveLastClickedEntity();
        player.ResetNavigation(true);
      }

      firstFrameSnapTimer = true;
    }

    targetPoint = Manager<GameManager>.Instance.InputSystem.CameraPlaneIntersection();
    targetDirection = (targetPoint - player.CachedTransform.position).normalized;
    targetDirection.y = targetDirection.z;
    targetAngle = Mathf.Atan2(targetDirection.x, targetDirection.z) * Mathf.Rad2Deg;
    DistanceFromPlayer = (player.CenterPosition - targetPoint).sqrMagnitude;
    DistanceFromCamera = (camPos - targetPoint).sqrMagnitude;

    // A zero intersection is treated as no ground hit, so the player is not steered.
    if (targetPoint != Vector3.zero) {
      player.LookAtTargetPoint(targetPoint, 0f);
      UpdateDistanceSpeed();

      if (snapTimer.Complete() && !player.IsMoving && distanceSpeed > 0f) {
        player.AreaIndicators.ClearIndicators();
      }

      player.UpdateSpeed(distanceSpeed);
      LastClickedTile = targetPoint;
      Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.SelectTile, LastClickedTile);
    }
  }

  private void HandleTouchEnded() {
    player.HandlePath.ShowNavigationIndicator = true;
    Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.SelectTile, LastClickedTile);

    if (Manager<MenuManager>.Instance.InGameMenu.MenuMode == InGameMenu.MenuModes.ToolMode) {
      // In tool mode a tap first tries to select a movable item and navigates only if there is
      // none; a touch that grabbed a floater, or a drag past snapTimer, does neither.
      if (!draggingFloater && !snapTimer.Complete()) {
        Item movingItem = GetClickedItem();

        if (movingItem != null) {
          player.HandlePath.IsItemReachable(movingItem, UpdateMovingItem);
        } else {
          HandleNavigate();
        }
      }
    } else if (!snapTimer.Complete()) {
      HandleNavigate();
    }

    // Clears the clicked tile if the player is still moving at release.
    if (player.Speed > 0f) {
      ResetClickedTile();
    }

    // Empties the first touch slot so the ended touch is not handled again.
    Manager<GameManager>.Instance.InputSystem.Touches[0] = null;
    draggingFloater = false;
  }

  /// <summary>
  /// Taps beyond the dead zone only turn the player toward the point. Closer taps start a path
  /// whose completion faces the tapped point.
  /// </summary>
  private void HandleNavigate() {
    if (!tapCooldownTimer.Complete()) {
      return;
    }

    Vector3 cameraPlaneIntersection = Manager<GameManager>.Instance.InputSystem.CameraPlaneIntersection(true, true);
    int[] gridTile = { Mathf.RoundToInt(cameraPlaneIntersection.x), Mathf.RoundToInt(cameraPlaneIntersection.z) };
    DistanceFromPlayer = (player.CenterPosition - cameraPlaneIntersection).sqrMagnitude;
    DistanceFromCamera = (camPos - cameraPlaneIntersection).sqrMagnitude;

    // on farmGround we want smaller dead zone, otherwise it just will get annoying if you want to return into the barn.
    bool playerStandsOnFarmGround = Manager<GameManager>.Instance.Player.World3D.WorldData.IsFarmGroundAt((int)Manager<GameManager>.Instance.Player.CachedTransform.position.x, (int)Manager<GameManager>.Instance.Player.CachedTransform.position.z);
    bool outsideDeadZone1 = playerStandsOnFarmGround && AspectCorrectDistance > deadZoneDistanceFarmGround;
    bool outsideDeadZone2 = AspectCorrectDistance > (Manager<MenuManager>.Instance.QuickInventory.Open ? deadZoneDistanceInventoryOpen : deadZoneDistance);
    if (outsideDeadZone1 || outsideDeadZone2) {
      player.LookAtPoint(cameraPlaneIntersection);
      LastClickedTile = cameraPlaneIntersection;
      return;
    }

    tapCooldownTimer.Start(true);
    HandlePath.PathSettings pathSettings = new HandlePath.PathSettings();
    pathSettings.LookAtOnComplete = true;
    pathSettings.LookAtOnCompletePosition = cameraPlaneIntersection;

    // On a free tile the path goes to the exact point. Otherwise it goes to the rounded tile
    // nudged 0.2 toward the player: a tap at (3.4, 0, 5.6) with the player at (0, 0, 5.6) targets
    // (3, 0, 6) plus (-0.2, 0, 0), giving (2.8, 0, 6).
    if (GridData.CheckLocation("Free", player.WorldLayer, gridTile[0], gridTile[1], true)) {
      if (cameraPlaneIntersection != Vector3.zero) {
        player.SetNavigating(cameraPlaneIntersection, pathSettings);
      }
    } else {
      player.SetNavigating(new Vector3(Mathf.RoundToInt(cameraPlaneIntersection.x), Mathf.RoundToInt(cameraPlaneIntersection.y), Mathf.RoundToInt(cameraPlaneIntersection.z)) + (player.CenterPosition - cameraPlaneIntersection).normalized * 0.2f, pathSettings);
    }
  }

  /// <summary>
  /// Tries a raycast from the input position first, reading the Item on the hit collider's parent.
  /// Failing that, it looks up the entity on the grid tile under the touch, skipping positions
  /// outside the world. Store-linked items return null, and flat surfaces resolve to their linked
  /// item.
  /// </summary>
  private Item GetClickedItem() {
    Item result = null;
    RaycastHit hitInfo;
    if (Physics.Raycast(Manager<GameManager>.Instance.CameraSystem.GameCamera.ScreenPointToRay(Manager<GameManager>.Instance.InputSystem.InputPosition), out hitInfo, 1000f, moveableObjectLayerMask) && hitInfo.transform != null && hitInfo.transform.parent != null) {
      Item item = hitInfo.transform.parent.GetComponent<Item>();
      if (item != null) {
        result = item;
      }
    }

    if (result == null) {
      Vector3 cameraPlaneIntersection = Manager<GameManager>.Instance.InputSystem.CameraPlaneIntersection();
      Vector3 gridPosition = GridData.GetGridPosition(Manager<GameManager>.Instance.Player.WorldLayer, cameraPlaneIntersection);
      ObjectTileData objectTileData = (!player.World3D.WorldData.IsValid((int)gridPosition.x, (int)gridPosition.z)) ? null : player.World3D.WorldData.ObjectTileDataLayer[(int)gridPosition.x, (int)gridPosition.z];
      if (objectTileData != null && objectTileData.EntityObject != null && objectTileData.EntityObject.Item != null) {
        result = objectTileData.EntityObject.Item;
      }
    }

    if (result != null) {
      // if store tile: store item is not movable
      if (result.CurrentStage.StoreData.LinkedStore != null) {
        return null;
      }

      // if floor: check if there is a linked item
      if (result.CurrentStage.WorldData.IsFlatSurface && result.CurrentStage.WorldData.LinkedItem != null) {
        result = result.CurrentStage.WorldData.LinkedItem;
      }
    }

    return result;
  }

  /// <summary>
  /// Called by the reachability check with a reachable item. It switches Default mode to tool mode,
  /// notifying the tutorial, selects the item in the tool bar, and cancels navigation.
  /// </summary>
  private void UpdateMovingItem(Item itemToMove) {
    if (Manager<MenuManager>.Instance.InGameMenu.MenuMode == InGameMenu.MenuModes.Default) {
      Manager<MenuManager>.Instance.InGameMenu.MenuMode = InGameMenu.MenuModes.ToolMode;
      Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.OpenToolMode);
    }
    LastClickedTile = Vector3.zero;
    Manager<MenuManager>.Instance.InGameMenu.ToolBar.UpdateItem(itemToMove);

    if (player.Mode == Character.Modes.Navigating) {
      player.HandlePath.ResetNavigation();
    }
  }

  /// <summary>
  /// While a drag is inside its dead zone, the speed comes from the camera-to-touch over
  /// player-to-touch squared-distance ratio. With 100 over 25 the ratio is 4; below 7 with CanRun,
  /// a BaseSpeed of 2 gives (2 + 4) / 0.85, about 7.06, capped at MaxSpeed. A ratio of 20 walks at
  /// BaseSpeed. At 60 or more, or NaN when both distances are zero, the player decelerates.
  /// </summary>
  private void UpdateDistanceSpeed() {
    Vector3 position = player.CachedTransform.position;
    Vector3 cameraPlaneIntersection = Manager<GameManager>.Instance.InputSystem.CameraPlaneIntersection();
    float sqrMagnitude = (position - cameraPlaneIntersection).sqrMagnitude;
    float sqrMagnitude2 = (camPos - cameraPlaneIntersection).sqrMagnitude;

    // Grouped as (snapTimer running and farm ground beyond its zone) or beyond the general zone,
    // so the general dead zone stops the player even after snapTimer completes.
    if (!snapTimer.Complete() && (Manager<GameManager>.Instance.Player.World3D.WorldData.IsFarmGroundAt((int)Manager<GameManager>.Instance.Player.CachedTransform.position.x, (int)Manager<GameManager>.Instance.Player.CachedTransform.position.z) && AspectCorrectDistance > deadZoneDistanceFarmGround) || AspectCorrectDistance > (Manager<MenuManager>.Instance.QuickInventory.Open ? deadZoneDistanceInventoryOpen : deadZoneDistance)) {
      player.RotateTowardsPoint(targetPoint, player.RotationSpeed);
      LastClickedTile = cameraPlaneIntersection;
      player.Decelerate();
      distanceSpeed = 0f;
      player.Speed = distanceSpeed;
      return;
    }

    if (sqrMagnitude2 / sqrMagnitude < distanceStart && player.CanRun) {
      distanceSpeed = (player.BaseSpeed + sqrMagnitude2 / sqrMagnitude) / distanceFactor;
      if (distanceSpeed > player.MaxSpeed) {
        distanceSpeed = player.MaxSpeed;
      }
    } else if (sqrMagnitude2 / sqrMagnitude < walkStart) {
      distanceSpeed = player.BaseSpeed;
    } else {
      player.Decelerate();
      distanceSpeed = player.Speed;
    }

    if (distanceSpeed < 0f) {
      distanceSpeed = 0f;
    }

    player.Speed = distanceSpeed;
  }
}
