/*
 * Item is a scene entity that stands for a world object, a held piece of equipment, an outfit part
 * or a catalogue entry. Nearly every property reads through the selected stage of its ItemData,
 * and Resource looks up the catalogue copy by ID so that a world instance can borrow that copy's
 * store data, meshes and materials. Removal works one stack at a time. It only unequips, closes
 * events and hands off to the item system once the collection no longer holds this object. Saving
 * and loading keep rotation, layering, shell and burial state in step between AddSpecificData and
 * SetData.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The class representing the general functionality of a <see cref="Item"/>.
/// </summary>
public class Item : Entity
{
    /// <summary>
    /// The copy of the resource prefab made by CreateItemAppearence; when set, the mesh, material
    /// and animation lookups read from it instead of loading them from the resource.
    /// </summary>
    private GameObject itemAppearanceObject;
    private bool isSelected;
    private Currency.Types selectedCurrency;
    /// <summary>
    /// Only one animation is tracked; UpdateAnimation stops this one before it stores the next.
    /// </summary>
    private AnimateObject currentAnimation;

    /// <summary>
    /// Marks the catalogue copy held by the resource, as opposed to an instance placed in the
    /// world; it decides where mesh data comes from and whether the appearance is parented.
    /// </summary>
    private bool isResourceComponent;

    private bool showAd;

    #region Serialized Variables

    [SerializeField] private ItemData data = new ItemData();

    #endregion

    #region Public Properties

    public ItemData Data { get { return data; } }

    // Placement
    public ItemStageData CurrentStage { get { return data.SelectedStage; } }

    // Purchase
    public bool IsSelected { get { return isSelected; } set { isSelected = value; } }
    public Currency.Types SelectedCurrency { get { return selectedCurrency; } set { selectedCurrency = value; } }
    /// <summary>
    /// The price follows the chosen currency: Gems reads the processed catalogue gem price, and any
    /// other currency falls back to the pearl price.
    /// </summary>
    public int SelectedAmount { get { return selectedCurrency == Currency.Types.Gems ? CurrentStage.StoreData.ProcessedCatalogueGemPrice : CurrentStage.StoreData.ProcessedCataloguePearlPrice; } }
    public bool IsResourceComponent { get { return isResourceComponent; } set { isResourceComponent = value; } }
    /// <summary>
    /// Quick purchase is offered only on the catalogue copy, and only when its data reports it as
    /// purchasable.
    /// </summary>
    public bool IsQuickPurchasable { get { return isResourceComponent && Data.IsPurchasable(); } }

    // Resource
    public ItemResourceData Resource { get { return GameManager.Instance.ItemSystem.Resources.Objects[data.ID] as ItemResourceData; } }

    // Appearance
    public CatalogueCategory LinkedCatalogueCategory { get { return Resource.Component.CurrentStage.StoreData.LinkedCatalogueCategory; } }
    public CatalogueCategory LinkedOutfitCategory { get { return Resource.Component.CurrentStage.StoreData.LinkedOutfitCategory; } }

    // Localization
    public string LocalizedDisplayName { get { return LocalizationManager.Instance.FindLocalizedObject(LocalizedPath, "DisplayNames", ID, CurrentStage.InformationData.DisplayName).ProcessNPCs(); } }
    public string LocalizedDisplayNamePlural { get { return LocalizationManager.Instance.FindLocalizedObject(LocalizedPath, "Plurals", ID, CurrentStage.InformationData.DisplayNamePlural).ProcessNPCs(); } }
    public string LocalizedDescription { get { return LocalizationManager.Instance.FindLocalizedObject(LocalizedPath, "Descriptions", ID, CurrentStage.InformationData.Description).ProcessNPCs(); } }

    #endregion

    #region Runtime Methods

    /// <summary>
    /// Type and property must be set and the stage initialized before base.Awake runs. Objects on
    /// layer 8 skip the base Awake entirely but still get their stage initialized.
    /// </summary>
    protected override void Awake()
    {
        type = Types.Item;
        property = data.Property;

        CurrentStage.Initialize();

        item = this;

        if (gameObject.layer != 8)
        {
            base.Awake();
        }
    }

    #region Public Methods
    public bool ShowAd { get { return showAd; } set { showAd = value; } }

    //Called when you want the catalogue or outfits tab to focus in on that item (used for d-catalogue notifications on item store)
    public void FocusInCatalogue(bool showAd = false)
    {
        this.showAd = showAd;

        // If this is the actual resource item, make it the purchase item, or else you wont be able to see the catalogue categories. 
        // If this is the interactable in the world then that also work since they refer to the resource too..
        Item purchased = isResourceComponent ? this : Resource.Component;

        // The catalogue tab wins when both categories are linked; with neither linked the call
        // only records showAd.
        if (purchased.CurrentStage.StoreData.LinkedCatalogueCategory != null)
        {
            MenuManager.Instance.InventoryPopup.FocusInCatalogueTab(this);
        }
        else if (purchased.CurrentStage.StoreData.LinkedOutfitCategory != null)
        {
            MenuManager.Instance.InventoryPopup.FocusInOutfitTab(this);

        }



    }

    public override void Initialize(bool fromData = false, bool storeObject = false)
    {
        base.Initialize(fromData);
    }

    public override void Disable()
    {
        base.Disable();
        // Runs after the base disable so the transform goes back under the item system holder;
        // buried items are left where they are.
        ResetAppearance();
    }

    public override void RemoveObject(bool destroy = false, bool updateObjective = true, string particleID = "", Vector3 particleOffset = default(Vector3))
    {
        ItemCollection collection = data.Collection;
        // Removal takes one stack. If the collection still holds this object afterwards, copies
        // remain and the object must stay alive, so the cleanup below is skipped.
        if (collection.Objects.Contains(this))
        {
            collection.RemoveObject(this, 1, updateObjective);

            if (collection.Objects.Contains(this))
            {
                return;
            }
        }

        if (CurrentStage.InformationData.Category == ItemInformationData.Categories.Outfit)
        {
            if (CurrentStage.OutfitData.Equiped)
            {
                DataManager.Instance.PlayerData.PlayerPreview.RemoveOutfitPart(this);
            }
        }

        if (CurrentStage.InformationData.Category == ItemInformationData.Categories.Equipment)
        {
            ResetEquipment();
        }

        if (gameEvent != null) gameEvent.Complete = true;

        GameManager.Instance.ItemSystem.RemoveObject(this, destroy, particleID, particleOffset);
    }

    protected override bool IsInteractable()
    {
        // && binds tighter than ||, so the furniture and storage checks form one term. Example: a
        // non-storage decoration with no linked store is interactable only in tool mode, and an
        // item resting on a flat surface that carries a linked item is blocked unless it is
        // storage.
        return base.IsInteractable() && (!CurrentStage.WorldData.IsFlatSurface || CurrentStage.WorldData.LinkedItem == null || CurrentStage.IsStorage)
            && (CurrentStage.StoreData.LinkedStore != null || CurrentStage.InformationData.Category != ItemInformationData.Categories.Decoration || CurrentStage.DecorationData.DecorationType == ItemDecorationData.DecorationTypes.Furniture
                && CurrentStage.DecorationData.FurnitureData.IsStorage || MenuManager.Instance.InGameMenu.MenuMode == InGameMenu.MenuModes.ToolMode);
    }

    public override void OverrideProperty()
    {
        // Items tied to a store keep their property as it is; the branches below follow the same
        // rules as IsInteractable.
        if (CurrentStage.StoreData.LinkedStore == null)
        {
            if (MenuManager.Instance.InGameMenu.MenuMode == InGameMenu.MenuModes.ToolMode)
                Property = Properties.Move;
            else if (!CurrentStage.IsStorage && CurrentStage.WorldData.IsFlatSurface && CurrentStage.WorldData.LinkedItem != null)
                Property = Properties.None;
            else
                Property = data.Property;
        }
    }

    public virtual void Equip(bool instant = false)
    {
        CurrentStage.EquipmentData.Equiped = true;
        GameManager.Instance.Player.EquipItem(this, instant);
        // The collider stays off while the item is held; ResetEquipment turns it back on.
        DisableCollider();
    }

    public virtual void Unequip()
    {
        CurrentStage.EquipmentData.Equiped = false;
        GameManager.Instance.Player.UnequipItem(this);
    }

    public void ResetEquipment()
    {
        // Also runs for an item the player holds as DisabledEquipment even when its equipped flag
        // is already false.
        if (!CurrentStage.EquipmentData.Equiped && GameManager.Instance.Player.DisabledEquipment != this) return;

        CurrentStage.EquipmentData.Equiped = false;

        if (GameManager.Instance.Player.DisabledEquipment == this)
        {
            GameManager.Instance.Player.DisabledEquipment = null;
        }

        EnableCollider();

        // The item is detached from the player first; the Disable call at the end runs
        // ResetAppearance, which moves it under the item system holder.
        cachedTransform.parent = null;

        GameManager.Instance.Player.UpdateMixing();
        GameManager.Instance.Player.EquipedItem = null;
        GameManager.Instance.Player.EquipAnimation = string.Empty;
        MenuManager.Instance.InGameMenu.EquipmentButton.UpdateEquipment(null);

        Disable();
    }

    public override void Read()
    {
        if (CurrentStage.IsStorage) MenuManager.Instance.Set<Popup>("CabinetPopup");
    }

    public Item Purchase(int stacks = 1)
    {
        AnalyticsManager.Instance.BuyIngameItem(data.ID);

        // A single stored copy is always created, whatever the stacks argument. The linked store
        // is told about this catalogue item, while the quest and challenge updates receive the new
        // copy.
        Item purchased = GameManager.Instance.ItemSystem.CreateStoredItem(data.ID, 1, false, true, true, FeedbackMessage.MessageTypes.ItemTransferred);

        if (CurrentStage.StoreData.LinkedStore != null)
        {
            CurrentStage.StoreData.LinkedStore.HandlePurchased(this);
        }

        QuestManager.Instance.UpdateObjectives(Objective.ObjectiveTypes.Purchase, Objective.UpdateTypes.Add, purchased);
        DailyChallengeManager.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.Purchase, DailyChallengeObjective.UpdateTypes.Add, 1, purchased);
        AudioManager.Instance.PlayQueue("purchase");

        return purchased;
    }

    public override void UpdateAppearance()
    {
        // Equipped items keep the transform the player gives them, so stage placement and the
        // collider are applied only when the item is not held.
        if (CurrentStage.EquipmentData == null || !CurrentStage.EquipmentData.Equiped)
        {
            cachedTransform.SetLocal(CurrentStage.WorldData.TransformData.TransformData);
            // The collider value shrinks as the stage scale grows: a stage scale y of 1.5 gives
            // 1.35 / 1.5 = 0.9.
            CollisionData.UpdateCollider(1.35f / CurrentStage.WorldData.TransformData.Scale.y);
        }
    }

    public void ResetAppearance()
    {
        if (CurrentStage.WorldData.Buried) return;

        cachedTransform.ResetLocal();

        // Without an item system the parent is left unchanged after the local reset.
        if (GameManager.Instance.ItemSystem != null)
        {
            cachedTransform.parent = GameManager.Instance.ItemSystem.Holder;
        }
    }

    #endregion

    public void UpdateAnimation(string animation, AnimateObject.AnimationMode mode, GameObject gameObject, Vector3 position = default(Vector3))
    {
        StopAnimation();
        currentAnimation = GameResources.InitAnimation(animation, mode, gameObject, position);
    }

    public void StopAnimation()
    {
        if (currentAnimation != null)
        {
            currentAnimation.StopAnimation(false);
            currentAnimation = null;
        }
    }

    public override string GetID() { return data.ID; }

    #region Paths

    public override string GetPath() { return CurrentStage.GetPath; }

    /// <summary>
    /// With Path "Furniture", Theme "Beach" and name "Chair" this gives
    /// "Prefabs/Items/Furniture/BeachPack/Chair"; the other three paths follow the same pattern.
    /// </summary>
    public string AssetPath { get { return string.Format("Prefabs/Items/{0}/{1}Pack/{2}", Path, CurrentStage.InformationData.Theme, name); } }

    public string AssetPathFolder { get { return string.Format("Prefabs/Items/{0}/{1}Pack/", Path, CurrentStage.InformationData.Theme); } }

    public string FilePath { get { return string.Format("Prefabs/ItemData/{0}/{1}Pack/{2}", Path, CurrentStage.InformationData.Theme, name); } }

    public string FilePathFolder { get { return string.Format("Prefabs/ItemData/{0}/{1}Pack/", Path, CurrentStage.InformationData.Theme); } }

    public List<string> GetLabels { get { return CurrentStage.GetLabels; } }

    public override string GetLocalizedPath()
    {
        // Built once and cached in localizedPath; later changes to Path are not picked up.
        if (string.IsNullOrEmpty(localizedPath))
        {
            localizedPath = string.Format("Objects/Items/{0}", Path);
        }
        return localizedPath;
    }

    #endregion

    #region Miscellaneous

    public override float GetFloaterOffset() { return CurrentStage.WorldData.FloaterOffset; }

    public override Vector3 GetCenterPosition()
    {
        // While offered for sale, the item's parent gives the center, so that parent must exist.
        // Otherwise the stage's local offset is subtracted from the item's own position.
        return Property == Properties.Buy ? CachedTransform.parent.position : CachedTransform.position - CurrentStage.WorldData.TransformData.Position;
    }

    #endregion

    #endregion

    #region Data

    public void CopyData(Item originalItem)
    {
        name = originalItem.name;
        data.CopyData(originalItem.Data);
    }

    protected override void SetData()
    {
        // General
        rotation = HandleData.StringToInt(0, saveData.Get("Rotation"));
        // The stage's y angle is cut back to its remainder below 90 before the saved quarter turns
        // are added. Example: a stage y of 100 and rotation 2 gives 100 - 90 + 180 = 190 degrees.
        cachedTransform.eulerAngles = CurrentStage.WorldData.TransformData.EulerAngles - new Vector3(0f, Mathf.FloorToInt(CurrentStage.WorldData.TransformData.EulerAngles.y / 90f) * 90f, 0f) + new Vector3(0f, rotation * 90f, 0f);

        // Layering
        if (saveData.ContainsKey("LinkedItem"))
        {
            CurrentStage.WorldData.SetData(saveData["LinkedItem"].ToHashtable(), this);
        }

        // Collectables
        if (CurrentStage.CollectableData != null)
        {
            if (CurrentStage.CollectableData.CollectableType == ItemCollectableData.CollectableTypes.Shell)
                CurrentStage.CollectableData.IsSpawned = HandleData.StringToBool(false, saveData.Get("IsSpawnedShell"));
        }

        // Hole
        if (CurrentStage.IsBuriable)
        {
            // A buried item gets a new hole at its saved grid position; the hole is given the item
            // and then closed.
            CurrentStage.WorldData.Buried = HandleData.StringToBool(false, saveData.Get("Buried"));

            if (CurrentStage.WorldData.Buried)
            {
                Hole hole = GameManager.Instance.HoleSystem.CreateHole("BASIC_HOLE", DataPositionX, DataPositionZ);
                hole.BuriedItem = this;
                hole.CloseHole();
            }
        }
    }

    /// <summary>
    /// Each key is the counterpart of a read in SetData, which falls back to 0 for a missing
    /// Rotation and to false for missing flags.
    /// </summary>
    public override void AddSpecificData()
    {
        // General
        saveData.SetIf("Rotation", rotation, rotation > 0);

        // Layering
        saveData.SetIf("LinkedItem", CurrentStage.WorldData.GetData(), CurrentStage.WorldData.LinkedItem != null);

        // Collectables
        saveData.SetIf("IsSpawnedShell", CurrentStage.CollectableData != null && CurrentStage.CollectableData.IsSpawned, CurrentStage.IsSpawnedShell);

        // Hole
        saveData.SetIf("Buried", CurrentStage.WorldData.Buried, CurrentStage.IsBuriable);
    }

    #endregion

    #region Mesh Loading

    //Called for catalogue icon, to get the current mesh a catalogue
    public void UpdateMesh(MeshFilter meshFilter)
    {
        // The catalogue copy loads straight from the resource, while a world instance reads from
        // its own appearance object. The same split appears in the three methods below.
        if (isResourceComponent)
        {
            Resource.LoadMesh(meshFilter);
        }
        else
        {
            meshFilter.sharedMesh = Resource.GetMesh(itemAppearanceObject);
        }
    }

    public void UpdateMaterials(Renderer renderer, bool hidden = false)
    {
        if (isResourceComponent)
        {
            Resource.LoadMaterials(renderer, hidden);
        }
        else
        {
            renderer.sharedMaterials = Resource.GetMaterials(itemAppearanceObject, hidden);
        }
    }


    public void UpdateMaterial(Renderer renderer)
    {
        if (isResourceComponent)
        {
            Resource.LoadMaterial(renderer);
        }
        else
        {
            renderer.sharedMaterial = Resource.GetMaterial(itemAppearanceObject);
        }
    }

    public void UpdateTexture(Material material)
    {
        if (isResourceComponent)
        {
            Resource.LoadTexture(material);
        }
        else
        {
            material.mainTexture = Resource.GetTexture(itemAppearanceObject);
        }
    }

    #endregion

    #region Model Appearence

    public void CreateItemAppearence()
    {
        // Runs once per item; a second call keeps the existing appearance.
        if (itemAppearanceObject != null) return;

        //Load the resource components prefab to get the mesh and materials
        GameObject resourcesAppearance = Resource.Resource;

        if (resourcesAppearance == null) return;

        GameObject itemAppearance = Instantiate(resourcesAppearance);

        // The catalogue copy's appearance is not parented to it, so its zeroed local transform is
        // relative to the scene root.
        if (!isResourceComponent)
        {
            itemAppearance.transform.parent = transform;
        }

        itemAppearance.transform.localPosition = Vector3.zero;
        itemAppearance.transform.localEulerAngles = Vector3.zero;
        itemAppearance.transform.localScale = Vector3.one;

        itemAppearanceObject = itemAppearance;

        // After the new child exists, the collision data refreshes from the transform's children
        // so it takes in the instantiated model.
        if (collisionData != null)
        {
            collisionData.UpdateChilds(transform);
        }
    }

    public new Animation GetAnimation()
    {
        // Hides the inherited GetAnimation. It prefers the Animation on the appearance copy and
        // otherwise falls back to the one on this object.
        return itemAppearanceObject != null ? itemAppearanceObject.GetComponent<Animation>() : GetComponent<Animation>();
    }

    #endregion
}
