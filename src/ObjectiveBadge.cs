/*
 * Renders one quest objective as a badge: a 3D preview under ObjectHolder, a label with the
 * objective type and ratio, Complete and Incomplete markers, and a View button. UpdateBadge is the
 * entry point. On first use it instantiates hidden NPC heads and quest icons, then picks a
 * catalogue resource item, clears the previous preview and builds a new one through HandleID or
 * HandleCategory. A preview either fills the shared Object mesh renderer or activates a separate
 * transform tracked in activeObject, which ClearObject hides again. View later uses the objective
 * type and the resource item chosen in UpdateBadge to focus either the catalogue or the world map.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectiveBadge : UIObject
{
    private const int NOT_INDEXED = -1;

    // Cached variables
    private int index = NOT_INDEXED;
    private Renderer cachedRenderer;
    private MeshFilter cachedMeshFilter;
    /// <summary>
    /// Captured in InitializeBase so that ClearObject, and previews given no materials, can restore
    /// the renderer's own materials.
    /// </summary>
    private Material[] originalMaterials;
    private UILabel typeAmountLabel;
    private Item resourceItem;

    // Private variables
    private Objective objective;
    /// <summary>
    /// Rotation applied to Object when no TransformData is supplied.
    /// </summary>
    private Vector3 categoryAngles = new Vector3(0f, 180f, 0f);
    /// <summary>
    /// Heads are keyed by NPC type and icons by prefab name. Both are instantiated once per badge
    /// and reused across objectives: they are hidden between uses and never destroyed here.
    /// </summary>
    private Dictionary<NPC.NPCType, Transform> questHeads = new Dictionary<NPC.NPCType, Transform>();
    private Dictionary<string, Transform> questIcons = new Dictionary<string, Transform>();
    private Transform activeObject;

    // Properties
    public int Index { get { return index; } }

    /// <summary>
    /// Only Catch objectives skip the catalogue lookup.
    /// </summary>
    private bool CanView
    {
        get { return objective.ObjectiveType != Objective.ObjectiveTypes.Catch; }
    }

    /// <summary>
    /// False for the six location-based types, which View sends to the world map; every other type
    /// is resolved to a catalogue item.
    /// </summary>
    public bool HasResourceItem
    {
        get 
        { 
            return objective.ObjectiveType != Objective.ObjectiveTypes.Conversate && objective.ObjectiveType != Objective.ObjectiveTypes.Deliver && objective.ObjectiveType != Objective.ObjectiveTypes.Donate && 
                objective.ObjectiveType != Objective.ObjectiveTypes.Plough && objective.ObjectiveType != Objective.ObjectiveTypes.Unlock && objective.ObjectiveType != Objective.ObjectiveTypes.Upgrade;
        }
    }

    public override void InitializeBase()
    {
        base.InitializeBase();

        // Child objects transforms
        cachedTransforms.Add("ObjectHolder", CachedTransform.FindChild("Content/ObjectHolder"));
        cachedTransforms.Add("Object", cachedTransforms["ObjectHolder"].FindChild("Object"));
        cachedTransforms.Add("Incomplete", CachedTransform.FindChild("Content/Incomplete"));
        cachedTransforms.Add("Complete", CachedTransform.FindChild("Content/Complete"));
        cachedTransforms.Add("ViewButton", CachedTransform.FindChild("Content/ViewButton"));
        typeAmountLabel = CachedTransform.FindChild("TypeAmount").GetComponent<UILabel>();
        cachedRenderer = cachedTransforms["Object"].GetComponent<Renderer>();
        cachedMeshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();
        originalMaterials = cachedRenderer.sharedMaterials;
    }

    public void Initialize(int _index)
    {
        index = _index;
    }

    private void InitializeQuestHeads()
    {
        foreach (NPC npc in Manager<GameManager>.Instance.NPCs.Values)
        {
            // Dictionary.Add throws if two NPCs share a type.
            questHeads.Add(npc.npcType, Instantiate(npc.QuestHeadPrefab).transform);
            // Records the prefab's transform so its local values survive reparenting; the position
            // and scale below are derived from them. For example, a local y of 150 becomes 1.5,
            // and a scale of 100 becomes 1, or 0.8 for Sway with its 125 divisor and 0.04 x
            // offset.
            OriginalTransform originalTransform = new OriginalTransform(questHeads[npc.npcType], true);
            questHeads[npc.npcType].parent = cachedTransforms["ObjectHolder"];
            originalTransform.RestoreLocal(questHeads[npc.npcType]);
            questHeads[npc.npcType].localPosition = new Vector3(npc.npcType == NPC.NPCType.Sway ? 0.04f : 0f, questHeads[npc.npcType].localPosition.y / 100f, 0f);
            questHeads[npc.npcType].localEulerAngles = Vector3.zero;
            questHeads[npc.npcType].localScale /= npc.npcType == NPC.NPCType.Sway ? 125 : 100;
            SetLayer(questHeads[npc.npcType].gameObject);
            questHeads[npc.npcType].gameObject.SetActive(false);
        }
    }

    private void InitializeQuestIcons()
    {
        foreach (GameObject gameObject in GameResources.QuestIcons.Values)
        {
            // Keyed by the prefab's name, which UpdateIcon builds its lookups against; the clone's
            // own name is not used.
            questIcons.Add(gameObject.name, Instantiate(gameObject).transform);
            questIcons[gameObject.name].parent = cachedTransforms["ObjectHolder"];
            SetLayer(questIcons[gameObject.name].gameObject);
            questIcons[gameObject.name].gameObject.SetActive(false);
        }
    }

    public void UpdateBadge(Objective objective)
    {
        this.objective = objective;

        // Lazy setup: while GameManager lists no NPCs, the heads dictionary stays empty and this
        // is retried on the next call.
        if (questHeads.IsEmpty())
            InitializeQuestHeads();
        if (questIcons.IsEmpty())
            InitializeQuestIcons();

        // Null objectives, and objectives that are neither active nor complete, hide the badge.
        if (objective != null && (objective.Active || objective.Complete))
        {
            // Reset on each call so that View never acts on a previous objective's item. An object
            // ID takes priority over a category ID.
            resourceItem = null;

            if(CanView && HasResourceItem)
            {
                if (!string.IsNullOrEmpty(objective.RequiredObjectID))
                    resourceItem = GetCatalogueItemById();
                else if (!string.IsNullOrEmpty(objective.RequiredCategoryID))
                    resourceItem = GetCatalogueItemByCategory();
            }

            // Location types always get the button; resource types get it only when their item was
            // found and is purchasable.
            cachedTransforms["ViewButton"].gameObject.SetActive(!HasResourceItem || (resourceItem != null && resourceItem.Data.IsPurchasable(true)));

            // Hides the previous preview first, because the UpdateObject overloads only show or
            // replace, never hide.
            ClearObject();
            UpdateObject();
            typeAmountLabel.text = string.Format("{0}  {1}", objective.LocalizedObjectiveType, objective.Ratio);
            cachedTransforms["Incomplete"].gameObject.SetActive(!objective.Complete);
            cachedTransforms["Complete"].gameObject.SetActive(objective.Complete);
            objective.Updated = false;
            Enable();
        }
        else
            Disable();
    }

    /// <summary>
    /// Items resolve to their own component, plants to the item given by their ResourceItem, and
    /// other entity types to null.
    /// </summary>
    private Item GetCatalogueItemById()
    {
        switch (objective.ObjectType)
        {
            case Entity.Types.Item:
                return Manager<GameManager>.Instance.ItemSystem.Resources.Objects[objective.RequiredObjectID].Component;
            case Entity.Types.Plant:
                return Manager<GameManager>.Instance.PlantSystem.Resources.Objects[objective.RequiredObjectID].Component.ResourceItem;
            default:
                return null;
        }
    }

    private Item GetCatalogueItemByCategory()
    {
        string path = objective.RequiredCategoryPath;

        if (string.IsNullOrEmpty(path))
            return null;

        CatalogueCategory category = null;

        // A path containing "Outfit" anywhere is looked up among outfit categories; the first item
        // of the category found becomes the resource item.
        if (path.Contains("Outfit"))
            category = Manager<MenuManager>.Instance.InventoryPopup.GetOutfitCategory(new ItemCategoryData(path));
        else
            category = Manager<MenuManager>.Instance.InventoryPopup.GetCatalogueCategory(new ItemCategoryData(path));

        return category != null ? category.Items.First() : null;
    }

    private void UpdateObject()
    {
        // Conversate shows the target's head first; the ID and category handlers below still run
        // and may add their own preview.
        if (objective.ObjectiveType == Objective.ObjectiveTypes.Conversate)
            UpdateNPC(((ObjectiveConversate)objective).Target);

        if (HandleID())
            return;
        if (HandleCategory())
            return;

        ClearObject();
    }

    /// <summary>
    /// Returns true whenever an ID is set, even for entity types with no case here, so
    /// HandleCategory is then skipped.
    /// </summary>
    private bool HandleID()
    {
        string id = objective.RequiredObjectID;

        if (!string.IsNullOrEmpty(id))
        {
            switch (objective.ObjectType)
            {
                case Entity.Types.Plant:
                    // These plant categories draw their last growth stage's mesh and materials
                    // into Object; trees show RequiredGameObject as a separate transform.
                    switch (Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.Data.Category)
                    {
                        case PlantData.Categories.Flower:
                        case PlantData.Categories.Crop:
                        case PlantData.Categories.Weed:
                        case PlantData.Categories.TreeStump:
                            UpdateObject(Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.LastStage.TransformData, Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.LastStage.GrowthMesh, Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].GetMaterials(null));
                            break;
                        case PlantData.Categories.Tree:
                            UpdateObject(Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.LastStage.TransformData, objective.RequiredGameObject);
                            break;
                    }
                    break;
                case Entity.Types.Item:
                    UpdateObject(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component.CurrentStage.InventoryData.TransformData.TransformData, Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component);
                    break;
                case Entity.Types.Structure:
                    // Uses the NextStage placement when one is set, else the current stage's.
                    Structure structure = Manager<GameManager>.Instance.StructureSystem.Objects.Find(o => o.ID == id);
                    UpdateObject(structure.NextStage != null ? structure.NextStage.TransformData : structure.CurrentStage.TransformData, objective.RequiredGameObject);
                    break;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Always returns true, so with both IDs empty the preview stays as ClearObject left it, plus
    /// any Conversate head.
    /// </summary>
    private bool HandleCategory()
    {
        string id = objective.RequiredCategoryID;

        if (!string.IsNullOrEmpty(id))
        {
            // Known categories show their stored transform; any other ID falls back to a quest
            // icon.
            if (GameResources.Categories.ContainsKey(id))
                UpdateObject(null, GameResources.Categories[id]);
            else
                UpdateIcon(id);
        }

        return true;
    }

    private void UpdateIcon(string id)
    {
        // Prefixes the ID with the action for four types, so a Harvest objective on category Fruit
        // looks up "HarvestFruit"; other types use the ID unchanged. A missing icon passes null,
        // which shows nothing.
        switch (objective.ObjectiveType)
        {
            case Objective.ObjectiveTypes.Destroy:
                id = "Destroy" + id;
                break;
            case Objective.ObjectiveTypes.Evolve:
                id = "Evolve" + id;
                break;
            case Objective.ObjectiveTypes.Cut:
                id = "Cut" + id;
                break;
            case Objective.ObjectiveTypes.Harvest:
                id = "Harvest" + id;
                break;                
        }
        UpdateObject(null, questIcons.ContainsKey(id) ? questIcons[id] : null);
    }

    /// <summary>
    /// Without TransformData, Object is reset and turned by categoryAngles; with no materials
    /// given, the original materials come back, and a null mesh leaves Object empty.
    /// </summary>
    private void UpdateObject(TransformData transformData, Mesh mesh, params Material[] materials)
    {
        if (transformData != null)
            TransformExtensions.SetLocal(cachedTransforms["Object"], transformData);
        else
        {
            TransformExtensions.ResetLocal(cachedTransforms["Object"]);
            cachedTransforms["Object"].localEulerAngles = categoryAngles;
        }

        cachedRenderer.sharedMaterials = materials.IsFilled() ? materials : originalMaterials;
        cachedMeshFilter.sharedMesh = mesh;
    }

    /// <summary>
    /// Same placement rule as the mesh overload, but the item supplies both mesh and materials.
    /// </summary>
    private void UpdateObject(TransformData transformData, Item item)
    {
        if (transformData != null)
            TransformExtensions.SetLocal(cachedTransforms["Object"], transformData);
        else
        {
            TransformExtensions.ResetLocal(cachedTransforms["Object"]);
            cachedTransforms["Object"].localEulerAngles = categoryAngles;
        }

        item.UpdateMesh(cachedMeshFilter);
        item.UpdateMaterials(cachedRenderer);
    }

    /// <summary>
    /// Moves a separate object under ObjectHolder, tracks it for ClearObject and shows it; a null
    /// target changes nothing.
    /// </summary>
    private void UpdateObject(TransformData transformData, Transform targetTransform)
    {
        if (targetTransform != null)
        {
            targetTransform.parent = cachedTransforms["ObjectHolder"];

            if (transformData != null)
                TransformExtensions.SetLocal(targetTransform, transformData);
            else
                TransformExtensions.ResetLocal(targetTransform);

            activeObject = targetTransform;
            SetLayer(activeObject.gameObject);
            activeObject.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Undoes every kind of preview: Object returns to a reset transform with its original
    /// materials and no mesh, and the tracked object is hidden but kept for reuse.
    /// </summary>
    private void ClearObject()
    {
        TransformExtensions.ResetLocal(cachedTransforms["Object"]);
        cachedRenderer.sharedMaterials = originalMaterials;
        cachedMeshFilter.sharedMesh = null;

        if (activeObject != null)
        {
            activeObject.gameObject.SetActive(false);
            activeObject = null;
        }
    }

    private void UpdateNPC(NPC.NPCType npcType)
    {
        // The dictionary indexer throws if no head was created for this NPC type.
        activeObject = questHeads[npcType];
        SetLayer(activeObject.gameObject);
        activeObject.gameObject.SetActive(true);
    }

    /// <summary>
    /// Location types gather a world and a position here, then close the current popup and move the
    /// world map there; resource types skip that step and only focus their item in the catalogue.
    /// </summary>
    public void View()
    {
        Vector3 position = Vector3.zero;
        World3D.Worlds world = World3D.Worlds.World;
        NPC npc = null;

        switch(objective.ObjectiveType)
        {
            case Objective.ObjectiveTypes.Conversate:
                npc = Manager<GameManager>.Instance.GetNPC(((ObjectiveConversate)objective).Target);
                world = npc.World3D.World == Manager<GameManager>.Instance.Player.World3D.World ? npc.World3D.World : World3D.Worlds.World; // Set current map to World if NPC is not accessible on the same map as player
                // The position is the NPC's own when it is on the player's world or on the main
                // World; otherwise it is the structure whose TargetWorld is the NPC's world. For a
                // player in World and an NPC in another world X, the map stays on World and
                // centres on that structure.
                position = npc.World3D.World == Manager<GameManager>.Instance.Player.World3D.World || npc.World3D.World == World3D.Worlds.World ? npc.CachedTransform.position : Manager<GameManager>.Instance.StructureSystem.Objects.Find(s => s.Data.TargetWorld == npc.World3D.World).CachedTransform.position;
                break;
            case Objective.ObjectiveTypes.Deliver:
                npc = Manager<GameManager>.Instance.GetNPC(((ObjectiveDeliver)objective).Target);
                world = npc.World3D.World == Manager<GameManager>.Instance.Player.World3D.World ? npc.World3D.World : World3D.Worlds.World; // Set current map to World if NPC is not accessible on the same map as player
                position = npc.World3D.World == Manager<GameManager>.Instance.Player.World3D.World || npc.World3D.World == World3D.Worlds.World ? npc.CachedTransform.position : Manager<GameManager>.Instance.StructureSystem.Objects.Find(s => s.Data.TargetWorld == npc.World3D.World).CachedTransform.position;
                break;
            case Objective.ObjectiveTypes.Donate:
                // Donate targets the structure with ID MUSEUM and Plough a fixed point, both on
                // the default World map.
                position = Manager<GameManager>.Instance.StructureSystem.Objects.Find(s => s.ID == "MUSEUM").CachedTransform.position;
                break;
            case Objective.ObjectiveTypes.Plough:
                position = new Vector3(64, 0f, 23f);
                break;
            case Objective.ObjectiveTypes.Upgrade:
            case Objective.ObjectiveTypes.Unlock:
                // Upgrade and Unlock centre on the structure named by the objective's required ID.
                position = Manager<GameManager>.Instance.StructureSystem.Objects.Find(s => s.ID == objective.RequiredObjectID).CachedTransform.position;
                break;
            // Only types with a resource item reach this case, so the world map step below is
            // skipped for them.
            default:
                if (resourceItem != null)
                    resourceItem.FocusInCatalogue(true);
                break;
        }

        if (!HasResourceItem)
        {
            Manager<MenuManager>.Instance.Popups.Current.Close();
            Manager<MenuManager>.Instance.WorldMapMenu.UpdateFocus(position, world);
        }
    }
}
