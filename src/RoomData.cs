/*
 * Holds one room's floor and wall quads, and the items that decorate each of them. Assigning a new
 * deployer swaps it with the old one: the old item goes back into the inventory, and the new
 * item's material goes onto the quad. The quad's original texture tiling is kept so that each new
 * material is tiled the same way. When saved, the room stores only the two deployer IDs. On load,
 * items are rebuilt from those IDs through the same setters.
 */
using UnityEngine;
using System.Collections;
using System;

public class RoomData : SavableHashtable
{
    Transform floorQuad;
    Transform wallQuad;
    Renderer floorRenderer;
    Renderer wallRenderer;
    Bounds bounds;
    Item floorDeployer;
    Item wallDeployer;

    /// <summary>
    /// These are read from the shared materials in the constructor, before any deployer changes a
    /// material. They are put back after every swap.
    /// </summary>
    Vector2 floorTextureScale = Vector2.zero;
    Vector2 wallTextureScale = Vector2.zero;
    Vector2 wallTextureOffset = Vector2.zero;

    public RoomData(Transform _floorQuad, Transform _wallQuad)
    {
        floorQuad = _floorQuad;
        wallQuad = _wallQuad;
        floorRenderer = floorQuad.GetComponent<Renderer>();
        wallRenderer = wallQuad.GetComponent<Renderer>();
        BoxCollider floorCollider = floorQuad.GetComponent<BoxCollider>();
        Vector3 center = floorQuad.position + floorCollider.center;
        Vector3 size = floorCollider.size;
        floorTextureScale = floorRenderer.sharedMaterial.mainTextureScale;
        wallTextureScale = wallRenderer.sharedMaterial.mainTextureScale;
        wallTextureOffset = wallRenderer.sharedMaterial.mainTextureOffset;
        // The centre is moved to y = 0, and IsWithinBounds moves the tested point to y = 0 as
        // well. This way the test works on the horizontal position.
        center.y = 0;
        bounds = new Bounds(center, size);
    }

    public Bounds Bounds
    {
        get
        {
            return bounds;
        }
    }

    public Item FloorDeployer
    {
        get { return floorDeployer; }
        set
        {
            // If the same item is assigned again, nothing happens. This avoids running the
            // inventory exchange and the objective updates a second time.
            if (floorDeployer != value)
            {
                floorDeployer = SwitchItem(floorDeployer, value, floorRenderer, floorTextureScale);
            }
        }
    }

    public Item WallDeployer
    {
        get { return wallDeployer; }
        set
        {
            if (wallDeployer != value)
            {
                wallDeployer = SwitchItem(wallDeployer, value, wallRenderer, wallTextureScale, wallTextureOffset);
            }
        }
    }

    /// <summary>
    /// On the first assignment, when currentDeployer is null, only the material is applied and
    /// there is no inventory exchange. After that, targetDeployer must belong to a collection. The
    /// wall passes its stored offset; the floor gets the default zero offset.
    /// </summary>
    private Item SwitchItem(Item currentDeployer, Item targetDeployer, Renderer renderer, Vector2 textureScale, Vector2 textureOffset = default(Vector2))
    {
        if (currentDeployer != null)
        {
            bool isFromQuickInventory = false;

            // The index is read before the target is removed, so that the old item can later be
            // put into the target's slot.
            int itemIndex = targetDeployer.Data.Collection.Objects.IndexOf(targetDeployer);

            // The two items trade places directly in the quick inventory only when StackObject
            // returns null for the current item and the target has no stacks. Otherwise the target
            // is removed and the old item is added.
            if (currentDeployer.Data.Collection.StackObject(currentDeployer.ID, false) == null
                && !targetDeployer.CurrentStage.InventoryData.HasStacks)
            {
                Manager<MenuManager>.Instance.QuickInventory.SwitchItem(targetDeployer, currentDeployer);
                isFromQuickInventory = true;
            }

            if (!isFromQuickInventory)
            {
                Manager<MenuManager>.Instance.QuickInventory.RemoveItem(targetDeployer);
            }
            targetDeployer.Data.Collection.RemoveObject(targetDeployer, 1, true);
            currentDeployer = currentDeployer.Data.Collection.StoreObject(currentDeployer, true, true);

            if (!isFromQuickInventory)
            {
                Manager<MenuManager>.Instance.QuickInventory.AddItem(currentDeployer);
            }

            if (isFromQuickInventory)
            {
                // This puts the returned item at the slot the target had, for example slot 3,
                // instead of wherever StoreObject placed it.
                currentDeployer.Data.Collection.Objects.Reposition(currentDeployer, itemIndex);
            }

            ((InventoryTab)Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.InventoryTab]).UpdateInventory();
            ((InventoryTab)Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.InventoryTab]).FindSelection(i => i.Item == currentDeployer);

            Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Decorate, Objective.UpdateTypes.Add, targetDeployer);
            Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.Decorate, DailyChallengeObjective.UpdateTypes.Add, 1, targetDeployer);
        }
        targetDeployer.UpdateMaterial(renderer);
        // The stored scale and offset are set after UpdateMaterial, so every deployer's material
        // is tiled the same way on this quad.
        renderer.material.mainTextureScale = textureScale;
        renderer.material.mainTextureOffset = textureOffset;

        targetDeployer.Disable();

        return targetDeployer;
    }

    public bool IsWithinBounds(Vector3 position)
    {
        position.y = 0;
        return bounds.Contains(position);
    }

    protected override void SetData()
    {
        FloorDeployer = Manager<GameManager>.Instance.ItemSystem.CreateObject(saveData.Get("Floor"), false, false);
        WallDeployer = Manager<GameManager>.Instance.ItemSystem.CreateObject(saveData.Get("Wall"), false, false);
    }

    public override Hashtable GetData()
    {
        // Both deployers must be set before saving, because only their IDs are written. The base
        // class then returns the filled table.
        saveData.Set("Floor", floorDeployer.ID);
        saveData.Set("Wall", wallDeployer.ID);

        return base.GetData();
    }
}
