using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// This class manages objects that are used as overlap floaters under NPC's or Items.
/// To use floaters: 
/// Add(FloaterTypes.FloaterType, id, entity, worldPosition);
/// </summary>
public class FloaterObjects : UIObject
{
    /// <summary>
    /// Each value must match a prefab name under Prefabs/UI/Objects/Floaters, since InitializeBase
    /// maps prefab names to these values.
    /// </summary>
    public enum FloaterTypes
    {
        BasicFloater,
        TutorialArrowFloater,
        AnimatedButtonFloater,
        StaticButtonFloater,
        BasicProgressBarFloater,
        CounterProgressBarFloater,
        EnhancersProgressBarFloater,
        CatchFishBarFloater,
        WorldMapButtonFloater,
        ToolModeFloater,
        NameBannerFloater,
        FishingButtonFloater,
        MovableButtonFloater,
        DropFloater,
        EquipmentButtonFloater
    }

    public enum FloaterTypesMappedForController // Used for the suggested interaction
    {
        Interact, // There is no suggested interaction if there is no enhancers or only 1 floater under an object
        UseEquipment, // Use Fishing, Move or Inventory Equipment (Enhancers)
        PlaceInventory, // Dropping
    }

    // Floaters
    private TutorialFloater tutorialArrowFloater;
    private BasicProgressBarFloater basicProgressBarFloater;
    private CounterProgressBarFloater counterProgressBarFloater;
    private CatchFishBarFloater catchFishBarFloater;
    private MovableButtonFloater movableButtonFloater;
    private FishingButtonFloater fishingButtonFloater;
    private ToolModeFloater toolModeFloater;
    private DropFloater dropFloater;

    /// <summary>
    /// Filled once in InitializeBase; Add throws for a type that has no prefab.
    /// </summary>
    private Dictionary<FloaterObjects.FloaterTypes, GameObject> prefabs = new Dictionary<FloaterObjects.FloaterTypes, GameObject>(); // A prefab for every floater type
    /// <summary>
    /// Keyed by upper-case IDs; GetActionButton and GetEquipmentButton rely on the fallback keys
    /// HAND, Equipment and SuggestedEquipment being present.
    /// </summary>
    private Dictionary<string, ButtonFloater> interactionButtons = new Dictionary<string, ButtonFloater>(); // All interaction buttons
    private Dictionary<string, Mesh> floaterMeshes = new Dictionary<string, Mesh>();

    private Camera floaterCamera;

    private List<FloaterObject> objects = new List<FloaterObject>();
    /// <summary>
    /// Not filled in this class; Update clears it and each floater's UpdatePosition is expected to
    /// add itself when it is shown.
    /// </summary>
    private List<FloaterObject> activeObjects = new List<FloaterObject>();
    private List<FloaterObject> activeVisibleObjects = new List<FloaterObject>(); // Visible if above a maximum there might be floaters with Enabled still but not visible

    private List<Vector3> positionsToIgnore = new List<Vector3>(); // For the floaters that are ignored if there is too many active floaters

    /////////////////////////////////////////     PROPERTIES     /////////////////////////////////////////

    public Dictionary<string, ButtonFloater> InteractionButtons
    {
        get { return interactionButtons; }
    }

    public Dictionary<string, Mesh> FloaterMeshes
    {
        get { return floaterMeshes; }
    }

    public List<FloaterObject> ActiveObjects
    {
        get { return activeObjects; }
    }

    public Camera FloaterCamera
    {
        get { return floaterCamera; }
    }

    private static FloaterObjects _instance = null;
    public static FloaterObjects Instance { get { return _instance; } }



    /////////////////////////////////////////     UNITY FUNCTIONS     /////////////////////////////////////////

    #region Unity Functions

    private void Awake()
    {
        // Last instance awakened wins; only one manager is expected in the scene.
        _instance = this;
    }

    /// <summary>
    /// Returns, per controller group, the button floater whose entity is nearest the player on the
    /// ground plane; a group with no floater is absent from the result.
    /// </summary>
    public Dictionary<FloaterObjects.FloaterTypesMappedForController, ButtonFloater> GetClosestButtonFloaters()
    {
        Dictionary<FloaterObjects.FloaterTypesMappedForController, ButtonFloater> result = new Dictionary<FloaterObjects.FloaterTypesMappedForController, ButtonFloater>();

        Player player = Manager<GameManager>.Instance.Player;

        for (int i = 0; i < activeObjects.Count; i++)
        {
            ButtonFloater currentButtonFloater = activeObjects[i] as ButtonFloater;

            // Floaters with no entity have no position to compare, so they are skipped.
            if (currentButtonFloater == null || currentButtonFloater.Entity == null) continue;

            Vector3 playerPos = player.transform.position;
            FloaterObjects.FloaterTypesMappedForController typeForController = GetFloaterType(currentButtonFloater.Type);

            float sqrDistFloaterWithPlayer = GetSqrDistToFloater(playerPos, currentButtonFloater.Entity.transform.position);
            ButtonFloater currentClosestFloaterForController;
            // On equal distance the floater found first stays, so ties are settled by the order of
            // activeObjects.
            if (result.TryGetValue(typeForController, out currentClosestFloaterForController))
            {
                float currentClosestDistFloaterWithPlayer = GetSqrDistToFloater(playerPos, currentClosestFloaterForController.Entity.transform.position);

                if (sqrDistFloaterWithPlayer < currentClosestDistFloaterWithPlayer)
                {
                    result[typeForController] = currentButtonFloater;
                }
            }
            else
            {
                result.Add(typeForController, currentButtonFloater);
            }

            // With a controller, every scanned floater is reset to zero scale here, and the caller
            // is expected to scale up the suggested ones.
            if (Manager<GameManager>.Instance.InputSystem.IsControllerAvailable())
                currentButtonFloater.UpdateScale(Vector3.zero);
        }

        return result;
    }

    

    private float GetSqrDistToFloater(Vector3 playerPos, Vector3 entityPos)
    {
        // Height is ignored, so a floater on a raised item is not treated as further away.
        playerPos.y = entityPos.y; // Making the calculation 2D
        float sqrDist = (playerPos - entityPos).sqrMagnitude;
        return sqrDist;
    }


    /// <summary>
    /// Unlisted types fall through to Interact, the group with no suggested interaction.
    /// </summary>
    private FloaterObjects.FloaterTypesMappedForController GetFloaterType(FloaterObjects.FloaterTypes type)
    {
        switch(type)
        {
            case FloaterTypes.FishingButtonFloater:
            case FloaterTypes.MovableButtonFloater:
            case FloaterTypes.EquipmentButtonFloater:
                return FloaterTypesMappedForController.UseEquipment;

            case FloaterTypes.DropFloater:
                return FloaterTypesMappedForController.PlaceInventory;
            
            case FloaterTypes.BasicFloater:
            case FloaterTypes.StaticButtonFloater:
            default:
                return FloaterTypesMappedForController.Interact;
        }
    }

    #endregion // Unity Functions






    #region UIObject

    /////////////////////////////////////////     UIOBJECT     /////////////////////////////////////////

    public override void InitializeBase()
    {
        base.InitializeBase();

        // The parent for every floater created by Add; it must exist before the first Add below.
        cachedTransforms.Add("Parent", CachedTransform.FindChild("Anchor_Center"));

        floaterCamera = CachedTransform.FindChild("Camera").GetComponent<Camera>();

        // Loading the floaters
        foreach (GameObject prefab in Resources.LoadAll("Prefabs/UI/Objects/Floaters"))
        {
            // Prefab names are parsed as FloaterTypes; a duplicate name makes Dictionary.Add
            // throw.
            prefabs.Add(HandleData.StringToEnum(FloaterTypes.BasicFloater, prefab.name), prefab);
        }

        // Meshes and interaction buttons must be created before the single-instance floaters
        // below, because those floaters may look them up while initializing.
        InitializeFloaterMeshes();

        
        InitializeInteractionButtons();

        // These floaters exist once each and are reused; GetFloater hands out these same instances
        // and never creates new ones.
        basicProgressBarFloater = Add(FloaterTypes.BasicProgressBarFloater, "BASICPROGRESSBARFLOATER", null, Vector3.zero) as BasicProgressBarFloater;
        counterProgressBarFloater = Add(FloaterTypes.CounterProgressBarFloater, "COUNTERPROGRESSBARFLOATER", null, Vector3.zero) as CounterProgressBarFloater;
        catchFishBarFloater = Add(FloaterTypes.CatchFishBarFloater, "CATCHFISHBARFLOATER", null, Vector3.zero) as CatchFishBarFloater;
        tutorialArrowFloater = Add(FloaterTypes.TutorialArrowFloater, "TUTORIALFLOATER", null, Vector3.zero) as TutorialFloater;
        movableButtonFloater = Add(FloaterTypes.MovableButtonFloater, "MOVEBUTTONFLOATER", null, Vector3.zero) as MovableButtonFloater;
        fishingButtonFloater = Add(FloaterTypes.FishingButtonFloater, "FISHINGBUTTONFLOATER", null, Vector3.zero) as FishingButtonFloater;
        toolModeFloater = Add(FloaterTypes.ToolModeFloater, "TOOLMODEFLOATER", null, Vector3.zero) as ToolModeFloater;
        dropFloater = Add(FloaterTypes.DropFloater, "DROPFLOATER", null, Vector3.zero) as DropFloater;
    }

    public void InitializeFloaterMeshes()
    {
        foreach (Mesh mesh in Resources.LoadAll<Mesh>("Models/UI/Floaters"))
        {
            // Keys are upper-cased so lookups do not depend on case; two meshes whose names differ
            // only in case would make Add throw.
            floaterMeshes.Add(mesh.name.ToUpper(), mesh);
        }
    }

    public void InitializeInteractionButtons()
    {
        // Loading all "static" floaters
        AddInteractionButtons("Prefabs/UI/Objects/Icons/Interaction/Equipment", FloaterTypes.EquipmentButtonFloater);
        AddInteractionButtons("Prefabs/UI/Objects/Icons/Interaction/Actions", FloaterTypes.AnimatedButtonFloater);
        // Fallback buttons; GetFloater and GetEquipmentButton look these keys up directly and
        // throw if they are absent.
        AddInteractionButton("Drop", FloaterTypes.StaticButtonFloater);
        AddInteractionButton("Equipment", FloaterTypes.StaticButtonFloater);
        AddInteractionButton("SuggestedEquipment", FloaterTypes.StaticButtonFloater);
    }

    private void AddInteractionButtons(string path, FloaterTypes floaterType)
    {
        foreach (GameObject interactionObjectPrefab in Resources.LoadAll<GameObject>(path))
        {
            // Drops the first 11 characters of the prefab name, so a prefab such as
            // "InteractionFishing_Rod" gives the ID "FISHING_ROD". Names shorter than 11
            // characters throw.
            string extractedID = interactionObjectPrefab.name.Substring(11).ToUpper();
            // The cast assumes both floater types used here have prefabs that derive from
            // AnimatedButtonFloater.
            AnimatedButtonFloater newAnimatedButtonFloater =(AnimatedButtonFloater)AddInteractionButton(extractedID, floaterType);
            newAnimatedButtonFloater.AddInteractionObject(interactionObjectPrefab);
        }
    }

    public ButtonFloater AddInteractionButton(string id, FloaterTypes floaterType, bool addToDictionary = true)
    {
        ButtonFloater floater = (ButtonFloater)Add(floaterType, id, null, Vector3.zero);
        floater.name = "InteractionFloater_" + id;
        // Interaction buttons start hidden and are only shown when an entity asks for them.
        floater.Disable();

        if (addToDictionary)
        {
            // Duplicate IDs throw here, so two prefabs must not give the same extracted ID.
            interactionButtons.Add(id, floater);
        }

        return floater;
    }

    //this function checks the currentStageType of the floater (Object) to get it's correct floater (ButtonFloater)
    //then gets the correct ButtonFloater
    public FloaterObject GetFloater(FloaterTypes floaterType, string id, Entity entity, ButtonFloater.ButtonFloaterTypes buttonFloaterType, bool suggested = false)
    {
        // Only the first group creates a new floater per call; all other types return shared
        // instances, so two entities asking for the same type receive the same object.
        switch(floaterType)
        {
            case FloaterTypes.BasicFloater:
            case FloaterTypes.EnhancersProgressBarFloater:
            case FloaterTypes.WorldMapButtonFloater:
            case FloaterTypes.NameBannerFloater: 
                return Add(floaterType, id, entity, Vector3.zero); 

            case FloaterTypes.TutorialArrowFloater: 
                return tutorialArrowFloater;

            case FloaterTypes.BasicProgressBarFloater: 
                return basicProgressBarFloater;

            case FloaterTypes.CounterProgressBarFloater: 
                return counterProgressBarFloater;

            case FloaterTypes.CatchFishBarFloater: 
                return catchFishBarFloater;

            case FloaterTypes.MovableButtonFloater: 
                return movableButtonFloater;

            case FloaterTypes.FishingButtonFloater: 
                return fishingButtonFloater;

            case FloaterTypes.ToolModeFloater:
                return toolModeFloater;

            case FloaterTypes.DropFloater:
                return dropFloater;

            case FloaterTypes.StaticButtonFloater: 
                // Every StaticButtonFloater request returns the single Drop button.
                return interactionButtons["Drop"];


            case FloaterTypes.AnimatedButtonFloater:
                if (buttonFloaterType == ButtonFloater.ButtonFloaterTypes.Equipment || (buttonFloaterType == ButtonFloater.ButtonFloaterTypes.SuggestedEquipment))
                    return GetEquipmentButton(id, suggested);
                else
                    return GetActionButton(id);


            default: 
                return null;
        }
    }

    public ButtonFloater GetActionButton(string id)
    {
        // Unknown action IDs fall back to the HAND button, which must have been loaded from the
        // Actions folder.
        return interactionButtons.Get(id, interactionButtons["HAND"]); // The hand will be used if there is no floater for the Action
    }

    public ButtonFloater GetEquipmentButton(string id, bool suggested = false)
    {
        // The item's current stage can redirect to a shared floater ID; when it is empty, the item
        // ID itself is used.
        string floaterID = Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component.CurrentStage.EquipmentData.FloaterID;
        if (string.IsNullOrEmpty(floaterID)) floaterID = id;

        // Falls back to the generic Equipment or SuggestedEquipment button when no specific one
        // exists.
        return interactionButtons.Get(floaterID, interactionButtons[suggested ? "SuggestedEquipment" : "Equipment"]);
    }

    public FloaterObject Add(FloaterTypes floaterType, string id, Entity entity, Vector3 worldPosition)
    {
        // Initialize runs before the floater is reparented, so overrides see the prefab's
        // position, not the anchor's.
        FloaterObject floaterObject = Instantiate(prefabs[floaterType]).GetComponent<FloaterObject>();
        floaterObject.Initialize(id, floaterType, entity, worldPosition);
        floaterObject.CachedTransform.parent = cachedTransforms["Parent"];
        floaterObject.CachedTransform.ResetLocal();
        objects.Add(floaterObject);
        return floaterObject;
    }

    public void Remove(FloaterObject floaterObject)
    {
        objects.SafelyRemove(floaterObject);
        // Destroyed at once rather than at the end of the frame, so it never shows up in the next
        // scan of objects.
        DestroyImmediate(floaterObject.gameObject);
    }

    /// <summary>
    /// Checks if the floaters are in the bounds or if they are still needed to be visible.
    /// </summary>
    public void Update()
    {
        if (objects.IsFilled())
        {
            // Floaters show only over the in-game or world map menu and never during a camera
            // transition; in every other case all floaters are disabled below.
            if (Manager<MenuManager>.Instance.InGameMenu.Enabled || Manager<MenuManager>.Instance.WorldMapMenu.Enabled)
            {
                if (!Manager<GameManager>.Instance.CameraSystem.IsTransitioning)
                {
                    activeObjects.Clear();

                    // Updating the visiblity of the floater
                    foreach (FloaterObject floaterObject in objects)
                    {
                        floaterObject.UpdatePosition();
                    }

                    // While fishing, the limit and overlap steps are skipped and floaters stay
                    // wherever UpdatePosition left them.
                    if (Manager<GameManager>.Instance.Player.IsFishing) return;

                    // Break out if it has no parent
                    activeObjects = activeObjects.FindAll(o => o.Entity != null);

                    // Getting all enabled floaters
                    if (activeObjects.IsEmpty()) return;

                    // Those with the most assigned floaters have a higher priority
                    activeObjects.Sort(SortByAssignedFloatersHighToLow);

                    // Make sure there are no more than x floaters on screen
                    HandleMaximum(activeObjects.FindAll(o => o.IsButtonFloaterType), Manager<MenuManager>.Instance.InGameMenu.Enabled ? 3 : 0, true);
                    // At most three button floaters and one enhancer bar are shown in game, and
                    // none over the world map; a maximum of 0 fails IsPositive in HandleMaximum,
                    // so everything is enabled instead.
                    HandleMaximum(activeObjects.FindAll(o => o.Type == FloaterTypes.EnhancersProgressBarFloater), Manager<MenuManager>.Instance.InGameMenu.Enabled ? 1 : 0);

                    //Handling the overlap conflict
                    HandleCollision();

                    // Returning here keeps the disable-all loop below for the cases where floaters
                    // are not allowed.
                    return; // Skip the following part
                }
            }

            foreach (FloaterObject floaterObject in objects) floaterObject.Disable();
        }
    }

    #endregion // UIObject






    #region FloaterObjectsFunctions

    /////////////////////////////////////////     FLOATEROBJECTS FUNCTIONS     /////////////////////////////////////////

    private void HandleMaximum(List<FloaterObject> activeObjects, int maximum, bool buttonFloatersOnly = false)
    {
        // Floaters sharing a world position count as a single slot, so with a maximum of 3 a stack
        // of two buttons on the nearest item uses one slot.
        if (maximum.IsPositive() && activeObjects.Count > maximum)
        {
            // Positions of the floaters allowed so far; a later floater at one of these positions
            // stays visible even past the maximum.
            positionsToIgnore.Clear();

            // First sort them by distance
            activeObjects.Sort(SortByDistance);

            // Checking if every floater is in the list with the maximum allowed floaters that are visible
            for (int i = 0; i < activeObjects.Count; i++)
            {
                // On the same position all floaters are counted as one
                if (i >= maximum && (!positionsToIgnore.Contains(activeObjects[i].WorldPosition))) // Disable the floater if it is not in the range and its position is not on the whitelist
                {
                    if (activeObjects[i].Enabled) activeObjects[i].Disable();

                    // Hiding a button also clears the player's area indicator that matches its
                    // type; other button types leave the indicators as they are.
                    if (buttonFloatersOnly)
                    {
                        switch(((ButtonFloater)activeObjects[i]).ButtonFloaterType)
                        {
                            case ButtonFloater.ButtonFloaterTypes.Action: 
                                Manager<GameManager>.Instance.Player.AreaIndicators.InteractionIndicator.ClearIndicator();
                                break;
                            case ButtonFloater.ButtonFloaterTypes.Drop: 
                                Manager<GameManager>.Instance.Player.AreaIndicators.DropIndicator.ClearIndicator();
                                break;
                            case ButtonFloater.ButtonFloaterTypes.Equipment:
                                Manager<GameManager>.Instance.Player.AreaIndicators.ActionIndicator.ClearIndicator();
                                break;
                        }
                    } 
                }
                else
                {
                    if (!activeObjects[i].Enabled) activeObjects[i].Enable();
                    positionsToIgnore.SafelyAdd(activeObjects[i].WorldPosition);
                }
            }
        }
        else
        {
            // Enable all
            foreach (FloaterObject floaterObject in activeObjects)
            {
                if (!floaterObject.Enabled) floaterObject.Enable();
            }
        }
    }

    // Handling when floaters are overlapping (collision handling)
    private void HandleCollision()
    {
        // Starts true so the loop runs at least once.
        bool update = true; // If a floater has changed (e.g. more to the side)

        activeVisibleObjects.Clear();
        for(int i = 0; i < activeObjects.Count; i++)
        {
            // Each frame starts with no directions tried, so the search for a free position begins
            // anew.
            activeObjects[i].PositionsChecked = 0;
            if (activeObjects[i].Enabled) activeVisibleObjects.Add(activeObjects[i]);
        }

        // At most 10 rounds per frame keeps a layout that cannot settle from blocking the frame;
        // anything still overlapping stays as it is until the next frame.
        for (int attempts = 0; update && (attempts < 10); attempts++) // While an object still has to change position it will try again if it is under/above the attempt limit
        {
            update = UpdateCollisionObjects();
            if (update) UpdateAffectedObjects();

            // After each move, any floater that would now fit in its default Down position is
            // moved back, so floaters return home once the overlap is gone.
            UpdateCollisionObjects(true);
        }
    }

    private bool UpdateCollisionObjects(bool resetToDefault = false)
    {
        bool checkCollision = false;

        // Floaters whose entity has fewer floaters are checked first.
        activeVisibleObjects.Sort(SortByAssignedFloatersLowToHigh); // In this case we want the opposite, so the ones with more floaters are on top/bottom

        foreach (FloaterObject floater in activeVisibleObjects)
        {
            checkCollision = UpdateCollisionObject(floater, checkCollision, resetToDefault);
        }

        return checkCollision;
    }

    private bool UpdateCollisionObject(FloaterObject floaterObject, bool checkCollision, bool resetToDefault = false, bool isPair = false)
    {
        floaterObject.CollisionCount = 0;

        // A pair is ignored when it is the floater itself, shares entity and position (unless
        // solo), is two basic floaters, either is hidden, the other sits lower and is not movable,
        // or this floater is being dragged.
        for (int i = 0; i < activeVisibleObjects.Count; i++)
        {
            // Be sure that we don't calculate with the floater itself or if they are on the same entity (there is no need to check if they would collide because they are always on the same place with different heights
            if (floaterObject == activeVisibleObjects[i] || activeVisibleObjects[i].Entity == floaterObject.Entity && activeVisibleObjects[i].WorldPosition == floaterObject.WorldPosition && !floaterObject.IsSolo
                || (activeVisibleObjects[i].Type == FloaterObjects.FloaterTypes.BasicFloater && floaterObject.Type == FloaterObjects.FloaterTypes.BasicFloater) || !floaterObject.IsVisible || !activeVisibleObjects[i].IsVisible || (activeVisibleObjects[i].LocalUIPosition.y < floaterObject.LocalUIPosition.y && !activeVisibleObjects[i].IsMovableButtonFloaterType) || floaterObject.IsMoving) continue;

            // When resetting, bounds are measured at the default Down position rather than the
            // current one, to test whether the floater would fit back there.
            Vector3 defaultPosition = resetToDefault ? floaterObject.LocalUIPosition + floaterObject.ArrowHeight + floaterObject.GetPositionOffset(FloaterObject.TargetDirections.Down) + floaterObject.GetPosition(FloaterObject.TargetDirections.Down) : Vector3.zero;
            Bounds floaterObjectBounds = floaterObject.GetBounds(defaultPosition);

            if (floaterObjectBounds.Intersects(activeVisibleObjects[i].GetBounds()))
            {
                checkCollision = true;
                floaterObject.CollisionCount++;
            }
        }

        // Only a moved floater that no longer collides when put back at Down is reset.
        if (resetToDefault && floaterObject.HasMoved && floaterObject.TargetDirection != FloaterObject.TargetDirections.Down && floaterObject.CollisionCount == 0) // The default position shouldn't cause a collision 
        {
            // A floater in a stack is reset only when no sibling at the same position would still
            // collide at its own default position, so stacked buttons return together.
            if (floaterObject.IsSolo || isPair || floaterObject.Entity.FloaterData.ButtonFloaters.FindAll(f => IsAffected(floaterObject, f)).IsEmpty()) // If the floater is solo reset to down or if it is not a pair it means that all floaters are resetted so it can be resetted too
            {
                floaterObject.TargetDirection = FloaterObject.TargetDirections.Down; // Reset
                floaterObject.UpdateFloaterPosition();
            }
        }

        return checkCollision;
    }

    public bool IsAffected(FloaterObject originalFloater, ButtonFloater targetButton) // Checks if every floater with the same world position is visible (even if it is not)
    {
        // Called with isPair true, so the nested check can reset the sibling but does not follow
        // its siblings again.
        return targetButton.ID != originalFloater.ID && targetButton.WorldPosition == originalFloater.WorldPosition && targetButton.TargetDirection != FloaterObject.TargetDirections.Down && UpdateCollisionObject(targetButton, false, true, true); // UpdateCollisionObject returns false and will not overwrite the positions
    }

    private void UpdateAffectedObjects()
    {
        // Get the objects that are moving
        List<FloaterObject> affectedObjects = activeVisibleObjects.FindAll(o => o.CollisionCount > 0 && o.PositionsChecked < 3);

        // Break out if no object is moving
        if (affectedObjects.IsEmpty())
        {
            foreach (FloaterObject floaterObject in activeVisibleObjects)
            {
                floaterObject.PositionsChecked = 0;
            }
            return;
        }

        // Sorting affected object by height
        affectedObjects.Sort(SortByHeight);

        // Getting the object with the highest position 
        FloaterObject affectedObject = affectedObjects[0];

        if (affectedObject.IsSolo)
        {
            UpdateAffectedObject(affectedObject);
        }
        else
        {
            // Stacked buttons move as one: the rest copy the first button's direction and count.
            UpdateAffectedObjects(affectedObject.Entity.FloaterData.ButtonFloaters); // Updates every ButtonFloater at the same position
        }
    }

    private void UpdateAffectedObjects(List<ButtonFloater> affectedObjects)
    {
        UpdateAffectedObject(affectedObjects[0]);

        for (int i = 1; i < affectedObjects.Count; i++)
        {
            UpdateAffectedObject(affectedObjects[i], affectedObjects[0].PositionsChecked, affectedObjects[0].TargetDirection); // Set the positions checked of the first floater
        }
    }

    private void UpdateAffectedObject(FloaterObject affectedObject)
    {
        // Steps through the directions in enum order and returns to Down after AngularRightTop.
        UpdateAffectedObject(affectedObject, affectedObject.PositionsChecked + 1, affectedObject.TargetDirection < FloaterObject.TargetDirections.AngularRightTop ? affectedObject.TargetDirection + 1 : FloaterObject.TargetDirections.Down);
    }

    private void UpdateAffectedObject(FloaterObject affectedObject, int positionsChecked, FloaterObject.TargetDirections targetDirection)
    {
        affectedObject.PositionsChecked = positionsChecked;
        affectedObject.TargetDirection = targetDirection;
        affectedObject.UpdateFloaterPosition();
    }

    #endregion // FloaterObjectsFunctions






    #region SortAlgorithms

    /////////////////////////////////////////     SORT ALGORITHMS     /////////////////////////////////////////

    int SortByDistance(FloaterObject a, FloaterObject b)
    {
        // Nearest first, so floaters nearer the player win the limited visible slots.
        return a.GetDistanceToPlayer().CompareTo(b.GetDistanceToPlayer());
    }

    int SortByHeight(FloaterObject a, FloaterObject b)
    {
        return a.LocalUIPosition.y.CompareTo(b.LocalUIPosition.y);
    }

    int SortByAssignedFloatersHighToLow(FloaterObject a, FloaterObject b)
    {
        // Compares entity floater counts, so every floater passed here must have an Entity.
        return b.Entity.FloaterData.Floaters.Count.CompareTo(a.Entity.FloaterData.Floaters.Count);
    }

    int SortByAssignedFloatersLowToHigh(FloaterObject a, FloaterObject b)
    {
        return a.Entity.FloaterData.Floaters.Count.CompareTo(b.Entity.FloaterData.Floaters.Count);
    }

    #endregion // SortAlgorithms
}
