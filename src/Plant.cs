/*
 * Plant is a scene entity that grows through a list of stages, indexed by growthIndex, from the
 * first stage to the last. StartEvolving and StartSpawning schedule timed events, and Evolve moves
 * to the next stage, clears the water state and calls UpdatePlant to refresh the property,
 * floater, achievements and mesh. Trees also switch between one child model per stage and own a
 * FruitTree on the last stage that holds their fruit. SetData rebuilds growth, watering and event
 * state from saved data and leaves the full-grown handling to UpdatePlant(true), and
 * AddSpecificData writes the matching keys.
 */
using UnityEngine;

/// <summary>
/// The class representing the state, logic and data of an interactable <see cref="Plant"/> inside the scene.
/// </summary>
public class Plant : Entity
{
    /// <summary>
    /// Index into data.Stages; CurrentStage reads this entry, and FullGrown holds when it is the
    /// last one.
    /// </summary>
    private int growthIndex;
    private int waterReceived;
    /// <summary>
    /// Set once the current stage has had the water it needs; it chooses between the clock and
    /// waterdrop floaters.
    /// </summary>
    private bool receivedWater;

    private FruitTree fruitTree; //The fruit tree component for when its a tree

    #region Serialized Variables

    [SerializeField] private PlantData data = new PlantData();

    #endregion

    #region Public Properties

    public PlantData Data { get { return data; } }
    public int GrowthIndex { get { return growthIndex; } set { growthIndex = value; } }

    public PlantStageData CurrentStage { get { return data.Stages[growthIndex]; } }
    public PlantStageData LastStage { get { return data.Stages.Last(); } }
    public bool FullGrown { get { return CurrentStage == LastStage; } }

    public int WaterReceived { get { return waterReceived; } set { waterReceived = value; } }
    public bool ReceivedWater { get { return receivedWater; } set { receivedWater = value; } }

    public FruitTree FruitTree { get { return fruitTree; } }

    #endregion

    #region Paths

    public override string GetPath() { return data.Category.ToString(); }

    public override string GetLocalizedPath()
    {
        if (string.IsNullOrEmpty(localizedPath))
        {
            localizedPath = string.Format("Objects/Plants/{0}", Path);
        }
        return localizedPath;
    }

    #endregion

    #region Setting Values

    /// <summary>
    /// A plant with one stage never evolves; SetData and AddSpecificData also skip all growth state
    /// for it.
    /// </summary>
    public bool IsEvolvable { get { return data.Stages.Count > 1; } }
    public bool IsDestroyable { get { return data.Category != PlantData.Categories.Crop && data.Category != PlantData.Categories.Tree; } }
    public bool IsHarvestable { get { return Property == Properties.Harvest && gameEvent == null; } }

    /// <summary>
    /// Retrieves the item linked to this plant. Exmaple: Can be the seed to get more plants or fruit for trees.
    /// </summary>
    public Item ResourceItem
    {
        get
        {
            string itemID = data.ItemID;

            // Without an explicit ItemID the linked item is derived from the plant's ID. Example:
            // a crop "CROP_CORN" maps to "SEEDBOX_CORN", and a flower "TULIP" maps to
            // "TULIP_BULB". A tree uses its fruit type, or gets nothing when it has no fruit tree
            // yet.
            if (string.IsNullOrEmpty(itemID))
            {
                switch (data.Category)
                {
                    case PlantData.Categories.Crop:
                        itemID = ID.Replace("CROP", "SEEDBOX");
                        break;
                    case PlantData.Categories.Flower:
                        itemID = ID + "_BULB";
                        break;
                    case PlantData.Categories.Tree:
                        if (fruitTree != null)
                        {
                            itemID = fruitTree.FruitType;
                        }
                        break;
                }
            }

            if (!string.IsNullOrEmpty(itemID))
            {
                // An ID that is not among the item resources yields null rather than throwing.
                return GameManager.Instance.ItemSystem.Resources.Objects.ContainsKey(itemID) ? GameManager.Instance.ItemSystem.Resources.Objects[itemID].Component : null;
            }

            return null;
        }
    }

    /// <summary>
    /// A function to check if the linked item is purchasable.
    /// </summary>
    public bool IsPurchasable { get {
            string itemID = data.ItemID;
            // Same derivation as ResourceItem but without the tree case, so a tree with no
            // explicit ItemID always reports false.
            if (string.IsNullOrEmpty(itemID))
            {
                switch (data.Category)
                {
                    case PlantData.Categories.Crop:
                        itemID = ID.Replace("CROP", "SEEDBOX");
                        break;
                    case PlantData.Categories.Flower:
                        itemID = ID + "_BULB";
                        break;
                }
            }

            if (!string.IsNullOrEmpty(itemID))
            {
                Item item = GameManager.Instance.ItemSystem.Resources.Objects.ContainsKey(itemID) ? GameManager.Instance.ItemSystem.Resources.Objects[itemID].Component : null;
                if (item == null) return false;
                return item.Data.IsPurchasable();
            }

            return false;
        } 
    }

    /// <summary>
    /// Trees are removed by digging only while still growing.
    /// </summary>
    public bool RemovedByDigging { get { return data.Category == PlantData.Categories.None || data.Category == PlantData.Categories.Weed || data.Category == PlantData.Categories.TreeStump || (data.Category == PlantData.Categories.Tree && !FullGrown); } }

    #endregion

    #region Localization

    public string LocalizedDisplayName { get { return LocalizationManager.Instance.FindLocalizedObject(LocalizedPath, "DisplayNames", ID, Data.DisplayName).ProcessNPCs(); } }
    public string LocalizedDisplayNamePlural { get { return LocalizationManager.Instance.FindLocalizedObject(LocalizedPath, "Plurals", ID, Data.DisplayNamePlural).ProcessNPCs(); } }

    #endregion

    #region Runtime Methods

    protected override void Awake()
    {
        type = Types.Plant;

        // Runs before base.Awake, and the plant field is set so that code reading plant, such as
        // IsInteractable and SetData, refers to this instance.
        CurrentStage.Initialize();

        plant = this;

        base.Awake();
    }

    public override void Initialize(bool fromData = false, bool storeObject = false)
    {
        base.Initialize(fromData);

        if (data.Category == PlantData.Categories.Tree)
        {
            // Trees that are loaded from data build their stages in SetData instead, starting from
            // the saved growth index.
            if (!fromData)
            {
                InitializeStages();
            }
        }
        else if (data.Category == PlantData.Categories.TreeStump)
        {
            ThemeEventManager.Instance.SetMaterials(cachedTransform);
        }
    }

    private void InitializeStages(int index = 0, bool fromData = false)
    {
        // Stages before the start index are skipped. On a load, SetData passes the saved growth
        // index here.
        for (int i = index; i < data.Stages.Count; i++)
        {
            InitializeStageObjects(new Transform[] { data.Stages[i].TreeData.TreeChild });
        }

        // The fruit tree always comes from the last stage's child, whatever the current stage is.
        fruitTree = LastStage.TreeData.TreeChild.gameObject.GetComponent<FruitTree>();

        // New trees take their starting fruit from the plant system. When the ID has no entry, an
        // error is logged and the tree starts with an empty fruit type; loaded trees get their
        // saved fruit type from SetData instead.
        if (!fromData)
        {
            if (GameManager.Instance.PlantSystem.StartingFruit.ContainsKey(data.ID))
            {
                fruitTree.Initialize(GameManager.Instance.PlantSystem.StartingFruit[data.ID]);
            }
            else
            {
                Debug.LogError(string.Format("[InitializeStages] Starting fruit [{0}] not found", data.ID));
                fruitTree.Initialize(string.Empty);
            }
        }

        CollisionData.UpdateChilds(transform);
    }

    /// <summary>
    /// Plant reads the plant field, which Awake sets to this. Each property adds its own rule:
    /// shaking needs a shakable fruit tree, harvesting needs no running event, and destroying is
    /// allowed only for a weed stage.
    /// </summary>
    protected override bool IsInteractable() { return base.IsInteractable() && (Property != Properties.Shake || plant.FruitTree.Shakable) && (Property != Properties.Harvest || gameEvent == null) && (Property != Properties.Destroy || CurrentStage.Category == PlantData.Categories.Weed); }

    #region Public Methods

    public void StartEvolving(float factor = 1f, params Plant[] plants)
    {
        // The wait is scaled and rounded: 100 seconds with a factor of 0.5 gives 50. The event
        // name joins the upper-case category and the grid position, for example "CROP_3_7".
        int seconds = Mathf.RoundToInt(CurrentStage.SecondsToEvolve * factor);

        // The plant stays inactive until Evolve clears the flag.
        Inactive = true;
        FloaterData.Add(FloaterObjects.FloaterTypes.BasicFloater, "CLOCK", ButtonFloater.ButtonFloaterTypes.Action);
        EventManager.Instance.AddEvent(TimeData.DateAndTime, seconds, TimeEvent.TimeEventTypes.Evolve, data.Category.ToString().ToUpper() + "_" + DataPositionX + "_" + DataPositionZ, plants);
        NotificationManager.Instance.AddScheduleNotification(ScheduledNotification.NotificationType.EvolveComplete, seconds, true);
    }

    public void StartSpawning()
    {
        FloaterData.Add(FloaterObjects.FloaterTypes.BasicFloater, "CLOCK", ButtonFloater.ButtonFloaterTypes.Action);
        // Unlike StartEvolving, this uses the unscaled stage time, leaves Inactive unchanged and
        // schedules no notification.
        EventManager.Instance.AddEvent(TimeData.DateAndTime, CurrentStage.SecondsToEvolve, TimeEvent.TimeEventTypes.SpawnFruit, data.Category.ToString().ToUpper() + "_" + DataPositionX + "_" + DataPositionZ, this);
    }

    public void Evolve()
    {
        if (FullGrown) return;

        // The previous stage's child is hidden before the index moves; UpdateObject then shows the
        // child for the new stage.
        if (data.Category == PlantData.Categories.Tree && CurrentStage.TreeData.TreeChild != null) //Hide previous stage
        {
            CurrentStage.TreeData.TreeChild.gameObject.SetActive(false);
            NotificationManager.Instance.AddStoryNotification(StoryNotification.NotificationType.Planting);
        }

        growthIndex++;

        receivedWater = false;
        waterReceived = 0;

        UpdatePlant();
        
        if (data.Category == PlantData.Categories.Tree)
            AudioManager.Instance.Play(!FullGrown ? "evolueren-boom-stage-1" : "evolueren-boom-stage-2");
        else
            AudioManager.Instance.Play(!FullGrown ? "evolueren-plant-stage-1" : "evolueren-plant-stage-2");

        QuestManager.Instance.UpdateObjectives(Objective.ObjectiveTypes.Evolve, Objective.UpdateTypes.Add, this);
        DailyChallengeManager.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.Evolve, DailyChallengeObjective.UpdateTypes.Add, 1, this);
        TutorialManager.Instance.CheckConditions(TutorialStep.Condition.EvolvePlant, this);

        Inactive = false;

        // The plant may have left the player's colliding list while inactive, so it is added back
        // when the player is within range.
        if (Vector3.Distance(cachedTransform.position, GameManager.Instance.Player.CachedTransform.position) < CollisionData.Range) GameManager.Instance.Player.CollidingEntities.SafelyAdd(this);
    }

    #endregion

    public void UpdatePlant(bool fromData = false)
    {
        Property = CurrentStage.EntityProperty;
        // Crop achievements are reported on this path too, and that includes loads with fromData
        // true.
        if (growthIndex.IsPositive())
        {
            switch (data.Category)
            {
                case PlantData.Categories.Crop:
                    AchievementsManager.Instance.HandleCropGrown(ID);
                    break;
            }
        }

        // The waterdrop floater appears until the stage has been watered. At full growth, fruit
        // spawning and the flower and fruit achievements run only for live growth, so loaded
        // plants keep the fruit state SetData gave them.
        if (!FullGrown)
        {
            FloaterData.Add(FloaterObjects.FloaterTypes.BasicFloater, receivedWater ? "CLOCK" : "WATERDROP", ButtonFloater.ButtonFloaterTypes.Action);
        }
        else if (!fromData)
        {
            receivedWater = true;

            switch (data.Category)
            {
                case PlantData.Categories.Tree:
                    fruitTree.SpawnFruit();
                    AchievementsManager.Instance.HandleFruitGrown(fruitTree.Fruit.ID);
                    break;
                case PlantData.Categories.Flower:
                    AchievementsManager.Instance.HandleFlowerGrown(ID);
                    break;
            }
        }

        UpdateObject();
    }

    private void UpdateObject()
    {
        if (data.Category == PlantData.Categories.Tree && CurrentStage.TreeData.TreeChild != null) //Show current stage
        {
            CurrentStage.TreeData.TreeChild.gameObject.SetActive(true);
        }

        // A single-stage plant without a growth mesh keeps the mesh it already has. Any other
        // stage without a growth mesh clears the mesh filter.
        if (data.Stages.Count == 1 && CurrentStage.GrowthMesh == null)
        {
            return;
        }

        gameObject.GetComponent<MeshFilter>().sharedMesh = CurrentStage.GrowthMesh != null ? ThemeEventManager.Instance.GetMesh(CurrentStage.GrowthMesh) : null;
    }

    #region Items

    public override string GetID() { return data.ID; }

    #endregion

    #region Miscellaneous

    public override void RemoveObject(bool destroy = false, bool updateObjective = true, string particleID = "", Vector3 particleOffset = default(Vector3))
    {
        if (updateObjective)
        {
            QuestManager.Instance.UpdateObjectives(Objective.ObjectiveTypes.Destroy, Objective.UpdateTypes.Add, this);
            DailyChallengeManager.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.Destroy, DailyChallengeObjective.UpdateTypes.Add, 1, this);
        }

        // A pending timed event is cancelled so it does not fire for a removed plant.
        if (gameEvent != null) EventManager.Instance.RemoveEvent(gameEvent);

        GameManager.Instance.PlantSystem.RemoveObject(this, destroy, particleID, particleOffset);
    }

    public override float GetFloaterOffset() { return CurrentStage.FloaterOffset; }

    #endregion

    #endregion

    #region Data

    protected override void SetData()
    {
        // Single-stage plants restore nothing here and only get UpdatePlant(true).
        if (data.Stages.Count > 1)
        {
            if (data.Category == PlantData.Categories.Crop)
            {
                // A crop claims the farm tile at its grid position, and the tile is reset first.
                FarmData farmData = GameManager.Instance.ExteriorWorldData.FarmDataLayer[plant.DataPositionX, plant.DataPositionZ];
                farmData.Reset();
                farmData.Crop = plant;
            }

            growthIndex = HandleData.StringToInt(0, saveData.Get("GrowthIndex"));
            waterReceived = HandleData.StringToInt(0, saveData.Get("WaterReceived"));
            receivedWater = HandleData.StringToBool(false, saveData.Get("ReceivedWater"));
            gameEventID = saveData.Get("EventID");
            eventCreator = HandleData.StringToBool(false, saveData.Get("EventCreator"));

            if (data.Category == PlantData.Categories.Tree)
            {
                // Stages are built from the saved index onward, and then the saved fruit type is
                // applied.
                InitializeStages(growthIndex, true);
                fruitTree.Initialize(saveData.Get("FruitType"));

                if (FullGrown)
                {
                    bool spawn = HandleData.StringToBool(false, saveData.Get("HasFruit"));

                    // A full-grown tree with saved fruit counts as watered. Without fruit it shows
                    // the clock while an event is pending and the waterdrop otherwise.
                    if (spawn)
                    {
                        fruitTree.SpawnFruit();
                        CompleteStage();
                    }
                    else
                    {
                        FloaterData.Add(FloaterObjects.FloaterTypes.BasicFloater, !string.IsNullOrEmpty(gameEventID) ? "CLOCK" : "WATERDROP", ButtonFloater.ButtonFloaterTypes.Action);
                        ResetStage();
                    }
                }
                else
                {
                    ResetStage();
                }
            }
            else
            {
                if (!FullGrown)
                {
                    ResetStage();
                }
                else
                {
                    CompleteStage();
                }
            }
        }

        // Always runs, with fromData true, so a loaded full-grown plant does not spawn fruit or
        // report achievements again.
        UpdatePlant(true);
    }

    public void CompleteStage()
    {
        receivedWater = true;
    }

    private void ResetStage()
    {
        // While an event ID is pending, the loaded water and event state is kept; only without one
        // is it cleared.
        if(string.IsNullOrEmpty(gameEventID))
        {
            eventCreator = false;
            waterReceived = 0;
            receivedWater = false;
        }
    }

    public override void AddSpecificData()
    {
        if (data.Stages.Count > 1)
        {
            saveData.SetIf("GrowthIndex", growthIndex, growthIndex > 0);
            saveData.SetIf("WaterReceived", waterReceived, waterReceived > 0);
            saveData.SetIf("ReceivedWater", receivedWater, receivedWater);

            if (data.Category == PlantData.Categories.Tree)
            {
                // FruitType is written unconditionally, so every saved tree carries a fruit type
                // for SetData to pass to the fruit tree.
                saveData.Set("FruitType", fruitTree.FruitType);
                saveData.SetIf("HasFruit", fruitTree.Fruit != null, fruitTree.Fruit != null);
            }

            // The event fields are saved only while an event is live, so ResetStage clears the
            // water state on the next load when no event was running.
            saveData.SetIf("EventCreator", eventCreator, gameEvent != null);
            saveData.SetIf("EventID", gameEventID, gameEvent != null);
        }
    }

    #endregion
}
