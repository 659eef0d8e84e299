/*
 * Drives one inventory slot: it holds an Item and a stack count, shows the item's mesh, materials
 * and count label, and switches between its Default, Selected and Inactive child objects.
 * InitializeBase must run first, because every other method reads the cachedTransforms entries it
 * fills. Whether a "Selected" child exists splits badges into two kinds: badges with one stay
 * visible and blank their content when emptied, and badges without one are disabled instead. Touch
 * input goes to the owning UI given to Initialize through SendMessage: holds go only to a
 * CollectionPopup, and selections go only to other owners.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemBadge : UIObject
{
    private const int NOT_INDEXED = -1;

    // Cached variables
    private UIObject assignedUI;
    private int index = NOT_INDEXED;

    private Renderer cachedRenderer;
    private MeshFilter cachedMeshFilter;
    private UILabel stacksLabel;

    // Badge variables
    private Item item;
    private int stacks;

    private bool selected;
    private bool baseInactive;
    private bool inactive;

    // Properties
    public int Index { get { return index; } }
    public Item Item { get { return item; } }
    public int Stacks
    {
        get { return stacks; }
        set { stacks = value; }
    }

    /// <summary>
    /// Stacks not reserved by quests; this needs a non-null item. With 5 stacks and 5 quest stacks
    /// the result is 0, which UpdateStacks turns into the inactive look.
    /// </summary>
    public int EffectiveStacks
    {
        get { return stacks - item.CurrentStage.InventoryData.QuestStacks; }
    }

    public bool Selected 
    { 
        get { return selected; }
        set { selected = value; }
    }

    public bool Free { get { return item == null; } }
    public bool Occupied { get { return item != null; } }

    /// <summary>
    /// Gates every input forward below: the slot must hold an item with at least one stack, must
    /// not be shown inactive, and must have had its index set by Initialize in place of
    /// NOT_INDEXED.
    /// </summary>
    public bool Selectable
    {
        get { return !inactive && stacks >= 1 && Occupied && !index.IsNegative(); }
    }

    public override void InitializeBase()
    {
        base.InitializeBase();

        // Child objects transforms
        cachedTransforms.Add("Object", CachedTransform.FindChild("ObjectHolder/Object"));
        cachedTransforms.Add("Default", CachedTransform.FindChild("Default"));
        cachedTransforms.Add("Selected", CachedTransform.FindChild("Selected"));
        cachedTransforms.Add("Inactive", CachedTransform.FindChild("Inactive"));

        // Only a missing Selected child has its key removed, so ContainsKey("Selected") marks
        // badges that have a selected look. A missing Inactive child keeps its key with a null
        // value, which is why Disable and UpdateInactive test for null.
        if (cachedTransforms["Selected"] == null)
            cachedTransforms.Remove("Selected");

        cachedRenderer = cachedTransforms["Object"].GetComponent<Renderer>();
        cachedMeshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();
        stacksLabel = CachedTransform.FindChild("Stacks").GetComponent<UILabel>();
    }

    public void Initialize(int _index, UIObject _assignedUI)
    {
        index = _index;
        assignedUI = _assignedUI;

        if (cachedTransforms.ContainsKey("Selected"))
            UpdateSelected(false);
        else
        {
            selected = true;
            Disable();
        }
    }

    public override void Disable()
    {
        // Restores the Default look before hiding, so the badge is not left flagged inactive.
        if (cachedTransforms["Inactive"] != null && inactive)
        {
            inactive = false;
            cachedTransforms["Inactive"].gameObject.SetActive(false);
            cachedTransforms["Default"].gameObject.SetActive(true);
        }

        base.Disable();
    }

    public void StartHoldItem()
    {
        if (Selectable && assignedUI is CollectionPopup)
            assignedUI.SendMessage("StartHoldSelection", this);
    }

    public void StopHoldItem()
    {
        if (Selectable && assignedUI is CollectionPopup)
            assignedUI.SendMessage("StopHoldSelection", this);
    }

    public void SelectItem()
    {
        if (Selectable && !(assignedUI is CollectionPopup))
            assignedUI.SendMessage("UpdateSelection", this);
    }

    /// <summary>
    /// When fetchStacks is true and the item tracks stacks, the count comes from its inventory
    /// data; otherwise numberOfStacks is used, so UpdateBadge(item, false, false, 3) shows 3.
    /// </summary>
    public void UpdateBadge(Item _item, bool _inactive = false, bool fetchStacks = true, int numberOfStacks = 1)
    {
        item = _item;
        // Stored before UpdateInactive, so this flag acts as a floor that later UpdateInactive
        // calls cannot lower.
        baseInactive = _inactive;
        UpdateInactive(_inactive);

        if (item != null)
        {
            item.CreateItemAppearence();

            stacks = fetchStacks && item.CurrentStage.InventoryData.HasStacks ? item.CurrentStage.InventoryData.Stacks : numberOfStacks;
            TransformExtensions.SetLocal(cachedTransforms["Object"], item.CurrentStage.InventoryData.TransformData.TransformData);
            UpdateInformation(true);
            item.UpdateMaterials(cachedRenderer);
        }
        else
        {
            stacks = 0;
            TransformExtensions.ResetLocal(cachedTransforms["Object"]);
            if (cachedTransforms.ContainsKey("Selected"))
                UpdateInformation(false);
            else
                Disable();
        }
    }

    public void UpdateInactive(bool _inactive)
    {
        if (cachedTransforms["Inactive"] != null)
        {
            // The result is the OR of the base flag and the argument, so with baseInactive true
            // even UpdateInactive(false) shows the Inactive child.
            inactive = baseInactive ? true : _inactive;
            cachedTransforms["Inactive"].gameObject.SetActive(inactive);
            cachedTransforms["Default"].gameObject.SetActive(!inactive);
        }
    }

    public void UpdateInformation(bool filled)
    {
        if (filled)
        {
            UpdateStacks();
            item.CreateItemAppearence();
            item.UpdateMesh(cachedMeshFilter);
        }
        else
        {
            stacksLabel.text = string.Empty;
            UpdateInactive(baseInactive);
            cachedMeshFilter.sharedMesh = null;
        }
    }

    public void UpdateStacks()
    {
        // A single stack shows no number, so counts of 0 and 1 both leave the label blank.
        stacksLabel.text = stacks > 1 ? stacks.ToString() : string.Empty;

        // Only badges with a selected look grey out items whose stacks are all reserved, and not
        // when an InventoryTab owns them.
        if (cachedTransforms.ContainsKey("Selected"))
            UpdateInactive(EffectiveStacks == 0 && (assignedUI == null || assignedUI.GetType() != typeof(InventoryTab)));
    }

    public override void Clear()
    {
        base.Clear();

        if (cachedTransforms.ContainsKey("Selected") && item != null)
        {
            // Selectable slots with an item keep it; empty ones are reset like other badges.
            stacks = item.CurrentStage.InventoryData.HasStacks ? item.CurrentStage.InventoryData.Stacks : 1;
            UpdateInformation(true);
        }
        else
        {
            stacks = 0;
            // UpdateBadge(null) also resets baseInactive to false through its default argument.
            UpdateBadge(null);
        }
    }

    /// <summary>
    /// Changes only the visuals; the selected field and Selectable stay as they are. This needs the
    /// Selected key, so Initialize calls it only when that child exists.
    /// </summary>
    public void UpdateSelected(bool selected)
    {
        cachedTransforms["Default"].gameObject.SetActive(!selected);
        cachedTransforms["Selected"].gameObject.SetActive(selected);
    }
}
