/*
 * Drives the single fishing-target floater: the player aims it at a water tile with mouse, touch
 * or controller, and it shows whether casting there is allowed or, while fishing, offers a cancel.
 * A child "FishingWorldPositionObject" mirrors the floater's world position so the camera can
 * follow the aim point. Movement updates move that helper, clamp the floater, turn the player
 * toward the target and refresh the icon state. While fishing, the target follows the bobber
 * instead. Pearl and ad calls switch between the icon holder and the ad child.
 */
using UnityEngine;

public class FishingButtonFloater : ButtonFloater
{
    [SerializeField]
    private GameObject worldPositionObject;

    /////////////////////////////////////////      CACHING       /////////////////////////////////////////

    private InteractionStates interactionState;



    /////////////////////////////////////////     PROPERTIES     /////////////////////////////////////////

    #region Properties

    public InteractionStates InteractionState
    {
        get { return interactionState; }
    }

    #endregion // Properties






    #region FloaterObject

    /////////////////////////////////////////     FLOATEROBJECT     /////////////////////////////////////////

    public override void Initialize(string id, FloaterObjects.FloaterTypes type, Entity entity, Vector3 worldPosition)
    {
        base.Initialize(id, type, entity, worldPosition);

        cachedTransforms.Add("IconHolder", CachedTransform.FindChild("IconHolder"));
        cachedTransforms.Add("Ad", CachedTransform.FindChild("Ad"));

        // The fishing rod icon is loaded here, so interactionState is set before any state update
        // runs.
        AddInteractionObject(Resources.Load("Prefabs/UI/Objects/Icons/Interaction/Equipment/InteractionFishing_Rod"));

        radius = 3;
        IsDraggable = true;

        // Created at runtime rather than taken from the serialized field, and parented without
        // keeping world position, so it starts at the floater's local origin.
        worldPositionObject = new GameObject("FishingWorldPositionObject");
        worldPositionObject.transform.SetParent(transform, false);
    }

    public override void Enable()
    {
        // Exits only when touch/mouse interaction is disallowed and the rod is not in use; either
        // condition alone lets the floater enable.
        if (!Manager<GameManager>.Instance.InputSystem.IsTouchOrMouseInteractionAllowed() && !Manager<GameManager>.Instance.Player.IsUsingRod) return;

        // The floater sits higher while fishing: 200 instead of 124.
        SetBaseHeight(Manager<GameManager>.Instance.Player.IsFishing ? 200 : 124);
        base.Enable();

        // With a controller and no cast in progress, aiming starts at once and quick menus are
        // blocked until movement stops.
        if (Manager<GameManager>.Instance.InputSystem.IsControllerAvailable() && !Manager<GameManager>.Instance.Player.IsFishing)
        {
            StartMovement();
            Manager<GameManager>.Instance.Player.CanOpenQuickMenus = false;
        }

        if (Manager<GameManager>.Instance.Player.IsFishing)
        {
            UpdateBobberPosition();
        }
        else
        {
            ClampFloater();
        }
    }

    public override void StartMovement()
    {
        if (!Manager<GameManager>.Instance.InputSystem.IsTouchOrMouseInteractionAllowed())
        {
            // Without touch/mouse the helper object is snapped to the target first, so the camera
            // does not jump from a stale position when it starts following.
            worldPositionObject.transform.position = worldPosition;

            if (Manager<GameManager>.Instance.Player.IsUsingRod) Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.FollowTarget = worldPositionObject;

            Manager<GameManager>.Instance.Player.CanCloseMenu = true;
        }

        base.StartMovement();
    }

    public override void StopMovement()
    {
        if (!Manager<GameManager>.Instance.InputSystem.IsTouchOrMouseInteractionAllowed())
        {
            Manager<GameManager>.Instance.Player.CanCloseMenu = false;
        }

        base.StopMovement();
    }

    public void UpdateBobberPosition()
    {
        worldPosition = Manager<GameManager>.Instance.FishSystem.Bobber.position;
    }

    private void PlayerRotationAndVisual()
    {
        if (coroutine == null) return;

        ClampFloater();

        Transform player = Manager<GameManager>.Instance.Player.transform;
        // The look point is blended from one unit in front of the player toward the target. At 60
        // fps the factor is about 5/60 ≈ 0.083, so each frame turns the player only about 8% of
        // the way.
        Vector3 general = Vector3.Lerp(player.position + player.forward, worldPosition, Time.deltaTime * 5);
        Manager<GameManager>.Instance.Player.LookAtPoint(general);
        UpdateVisual();
    }

    public override void UpdateToControllerPosition(bool isWaterPlane = false)
    {
        Vector3 dir = worldPosition - worldPositionObject.transform.position;
        // The forward direction is updated only for moves above 0.01 units, which avoids
        // normalizing a near-zero vector.
        if (dir.magnitude > .01f) worldPositionObject.transform.forward = dir.normalized;
        worldPositionObject.transform.position = worldPosition;

        // The controller input is always projected onto the water plane, whatever argument the
        // caller passes.
        base.UpdateToControllerPosition(true);
        PlayerRotationAndVisual();
    }

    public override void UpdateToMousePosition(bool isWaterPlane = false)
    {
        base.UpdateToMousePosition(true);

        PlayerRotationAndVisual();
        worldPositionObject.transform.position = worldPosition;
    }

    #endregion // FloaterObject





    #region FishingButtonFloater


    /////////////////////////////////////////     FISHINGBUTTONFLOATER     /////////////////////////////////////////    

    public void AddInteractionObject(Object interactionObject)
    {
        Transform newObject = ((GameObject)Instantiate(interactionObject)).transform;

        interactionState = newObject.GetComponent<InteractionStates>();
        // The component is optional on the prefab; only a present one is initialized.
        if (interactionState != null)
        {
            interactionState.InitializeBase();
        }

        newObject.parent = cachedTransforms["IconHolder"];
        // Resetting after reparenting keeps the icon at the holder's origin.
        newObject.ResetLocal();
    }

    public override bool CanMoveTo(Vector3 position)
    {
        // Tests the tile under the current world position, rounded to whole units. It must neither
        // border a bridge nor be blocked by the fish system.
        return !Manager<GameManager>.Instance.ExteriorWorldData.BordersBridge(Mathf.RoundToInt(worldPosition.x), Mathf.RoundToInt(worldPosition.z)) && !Manager<GameManager>.Instance.FishSystem.TileIsBlocked(Mathf.RoundToInt(worldPosition.x), Mathf.RoundToInt(worldPosition.z));
    }

    public override void Interact()
    {
        // A tap on a denied tile sets faceWorldPosition, so Update keeps turning the player toward
        // the target.
        if (Manager<GameManager>.Instance.InputSystem.IsTouchOrMouseInteractionAllowed() && IsTouchOrMouseInteractionAllowed() && interactionState.CurrentState == "Denied") faceWorldPosition = true;

        Manager<GameManager>.Instance.Player.LookAtPoint(worldPosition);
        Manager<GameManager>.Instance.Player.CharacterActions.TargetPosition = worldPosition;

        base.Interact();
    }

    
    public override void UpdatePositionOffset()
    {
        // The offset in the target direction is added only while fishing.
        if (Manager<GameManager>.Instance.Player.IsFishing)
        {
            CachedTransform.localPosition += GetPositionOffset(targetDirection);
        }
    }

    private void Update()
    {
        if (faceWorldPosition)
        {
            // The player keeps turning while more than 10 degrees off the target. The flag clears
            // once the player is within that angle.
            if (Manager<GameManager>.Instance.Player.transform.GetAngleToPosition(WorldPosition) > 10) PlayerRotationAndVisual();
            else faceWorldPosition = false;
        }
    }

    public override void SetStartPosition()
    {
        int playerPositionX = Mathf.RoundToInt(Manager<GameManager>.Instance.Player.CenterPosition.x);
        int playerPositionZ = Mathf.RoundToInt(Manager<GameManager>.Instance.Player.CenterPosition.z);
        worldPosition = Manager<GameManager>.Instance.ExteriorWorldData.GetNearFishingTile(playerPositionX, playerPositionZ);
        // Flattened to ground level so the tile check and the player's look target stay on the
        // water plane.
        worldPosition.y = 0;
        UpdateVisual();
    }

    private void UpdateVisual()
    {
        if (!Manager<GameManager>.Instance.Player.IsFishing)
        {
            // When the tile is valid, the character's target position is also updated here, not
            // only in Interact.
            if (CanMoveTo(worldPosition))
            {
                interactionState.ResetState();
                Manager<GameManager>.Instance.Player.CharacterActions.TargetPosition = worldPosition;
            }
            else
            {
                interactionState.UpdateState("Denied");
            }
        }
        else if(Manager<GameManager>.Instance.FishSystem.CatchFishBarFloater == null || !Manager<GameManager>.Instance.FishSystem.CatchFishBarFloater.enabled)
        {
            interactionState.UpdateState("Cancel");
        }
    }

    public override void UpdatePearls(int amount)
    {
        base.UpdatePearls(amount);
        cachedTransforms["IconHolder"].gameObject.SetActive(false);
        cachedTransforms["Ad"].gameObject.SetActive(false);
    }

    public virtual void UpdateAds()
    {
        // Calls the base version directly, skipping this class's override, so the icon holder does
        // not get reactivated before the ad is shown.
        base.RemovePearls();
        cachedTransforms["Ad"].gameObject.SetActive(true);
        cachedTransforms["IconHolder"].gameObject.SetActive(false);
    }

    public override void RemovePearls()
    {
        base.RemovePearls();
        cachedTransforms["IconHolder"].gameObject.SetActive(true);
        cachedTransforms["Ad"].gameObject.SetActive(false);
    }

    #endregion // FishingButtonFloater
}
