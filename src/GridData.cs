using UnityEngine;

/// <summary>
/// The tile grid of the worlds: turns world positions into tiles of the world on a layer (each
/// layer's world lies WORLD_OFFSET_VECTOR further along) and back, and finds tiles that suit an
/// action ("filter"): placing, burying, farming or what a piece of equipment can work on.
/// </summary>
public static class GridData
{
    #region Positions
    public static int SanitizeX(float x, int layer)
    {
        return Mathf.RoundToInt(x - Constants.WORLD_OFFSET_VECTOR.x * layer);
    }

    public static int SanitizeZ(float z, int layer)
    {
        return Mathf.RoundToInt(z - Constants.WORLD_OFFSET_VECTOR.z * layer);
    }

    /// <summary>
    /// Indoors the floor is flat; outdoors the height comes from the ground and cliffs of the tile.
    /// </summary>
    public static float GetHeight(int x, int z, int layer)
    {
        if (layer != (int)World3D.Worlds.World)
        {
            return Constants.INTERIOR_GROUND_HEIGHT;
        }
        return Manager<GameManager>.Instance.ExteriorWorldData.GetHeight(x, z);
    }

    /// <summary>
    /// The tile under a world position: as tile indexes (x, 0, z) when local, otherwise as the
    /// world position of the tile's centre on its surface.
    /// </summary>
    public static Vector3 GetGridPosition(int layer, Vector3 position, bool local = true)
    {
        int x = SanitizeX(position.x, layer);
        int z = SanitizeZ(position.z, layer);
        return local ? new Vector3(x, 0f, z) : ToWorld(layer, x, z);
    }

    public static bool IsSameTile(Vector3 a, Vector3 b)
    {
        return Mathf.RoundToInt(a.x) == Mathf.RoundToInt(b.x) && Mathf.RoundToInt(a.z) == Mathf.RoundToInt(b.z);
    }

    private static Vector3 ToWorld(int layer, int x, int z)
    {
        return new Vector3(x, GetHeight(x, z, layer), z) + Constants.WORLD_OFFSET_VECTOR * layer;
    }
    #endregion

    #region Locations
    /// <summary>
    /// The tile in front of the origin that suits the filter, else (when searching around) the
    /// nearest suitable tile around the origin; as a world position, zero when there is none.
    /// </summary>
    public static Vector3 GetGridLocation(int layer, Transform origin, string filter, bool checkObjects = true, bool searchAround = true)
    {
        Vector3 forward = origin.forward;
        return GetGridLocation(layer, origin.position, new Vector3(Mathf.Round(forward.x), 0f, Mathf.Round(forward.z)), filter, checkObjects, searchAround);
    }

    /// <summary>
    /// The tile one step along direction from the position (the tile under it for a zero
    /// direction) when it suits the filter, else (when searching around) the suitable tile of the
    /// eight around the position that lies closest to it; zero when there is none.
    /// </summary>
    public static Vector3 GetGridLocation(int layer, Vector3 position, Vector3 direction, string filter, bool checkObjects = true, bool searchAround = true)
    {
        int x = SanitizeX(position.x, layer);
        int z = SanitizeZ(position.z, layer);
        int targetX = x + Mathf.RoundToInt(direction.x);
        int targetZ = z + Mathf.RoundToInt(direction.z);

        if (CheckLocation(filter, layer, targetX, targetZ, checkObjects))
        {
            return ToWorld(layer, targetX, targetZ);
        }

        if (searchAround)
        {
            int bestX = 0, bestZ = 0, bestDistance = int.MaxValue;

            for (int dx = -1; dx <= 1; dx++)
            {
                for (int dz = -1; dz <= 1; dz++)
                {
                    int distance = (x + dx - targetX) * (x + dx - targetX) + (z + dz - targetZ) * (z + dz - targetZ);
                    if ((dx != 0 || dz != 0) && distance < bestDistance && CheckLocation(filter, layer, x + dx, z + dz, checkObjects))
                    {
                        bestX = x + dx;
                        bestZ = z + dz;
                        bestDistance = distance;
                    }
                }
            }

            if (bestDistance != int.MaxValue)
            {
                return ToWorld(layer, bestX, bestZ);
            }
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Looks for a tile near the position that the item's equipment can work on and keeps it as
    /// the equipment's available target (zero when there is none).
    /// </summary>
    public static void UpdateActionLocation(int layer, Vector3 position, Vector3 direction, Item item, bool searchAround)
    {
        if (item.CurrentStage.EquipmentData == null)
        {
            return;
        }
        item.CurrentStage.EquipmentData.AvailableTarget = GetGridLocation(layer, position, direction, item.CurrentStage.EquipmentData.Action.ToString(), true, searchAround);
    }

    /// <summary>
    /// Whether tile x, z of the world on the layer suits the filter. Placing filters ("Free",
    /// "Move", "Dropping", "ToolBarPurchase") need walkable ground, "Burying" an open hole off the
    /// farm, "Farming" ploughed land without a crop; equipment actions need something to work on.
    /// Without checkObjects, what stands on a tile is not looked at for the placing filters.
    /// </summary>
    public static bool CheckLocation(string filter, int layer, int x, int z, bool checkObjects = true)
    {
        World3D world3D = Manager<GameManager>.Instance.WorldSystem.GetWorld3DFromLayer(layer);
        WorldData worldData = world3D.WorldData;

        if (!worldData.IsValid(x, z) || worldData.IsWaterAt(x, z) || worldData.GroundLayer[x, z] == WorldData.GroundType.BLACK)
        {
            return false;
        }

        ObjectTileData tile = worldData.ObjectTileDataLayer[x, z];
        Entity entity = tile != null ? tile.EntityObject : null;
        bool empty = entity == null || !checkObjects;
        bool outside = layer == (int)World3D.Worlds.World;

        switch (filter)
        {
            case "Dropping":
                // A free flat surface takes only an item that can be placed on one: the item
                // selected in the quick inventory.
                Item dropped = Manager<MenuManager>.Instance.QuickInventory.SelectedItem;
                return empty || (tile.IsFlatSurface && entity.Item.CurrentStage.WorldData.LinkedItem == null && dropped != null && dropped.CurrentStage.WorldData.IsPlacable);
            case "Free":
                return empty;
            case "Move":
            case "ToolBarPurchase":
                // A flat surface with nothing on it takes an item too.
                return empty || (tile.IsFlatSurface && entity.Item.CurrentStage.WorldData.LinkedItem == null);
            case "Burying":
                return outside && empty && tile != null && tile.HoleObject != null && tile.HoleObject.BuriedItem == null && !worldData.IsFarmGroundAt(x, z) && IsSoftGround(worldData, x, z);
            case "Farming":
                return outside && empty && worldData.FarmDataLayer[x, z].IsFarmable;
            case "Ploughing":
                return outside && entity == null && !worldData.IsFarmGroundAt(x, z) && worldData.GroundLayer[x, z] == WorldData.GroundType.GRASS;
            case "Digging":
                return outside && IsSoftGround(worldData, x, z) && (entity == null || tile.HoleObject != null || (entity.Plant != null && entity.Plant.RemovedByDigging));
            case "Watering":
                return entity != null && entity.Plant != null && !entity.Plant.FullGrown && !entity.Plant.ReceivedWater;
            case "Cutting":
                return entity != null && entity.Plant != null && entity.Plant.Data.Category == PlantData.Categories.Tree && entity.Plant.FullGrown;
            case "Damaging":
                return entity != null && entity.Category == Entity.Categories.Rock;
            case "Cleaning":
                return entity != null && entity.Category == Entity.Categories.Cobweb;
            case "Catching":
                // The net swings at the tile in front of the player wherever bugs live.
                return outside;
            default:
                return false;
        }
    }

    private static bool IsSoftGround(WorldData worldData, int x, int z)
    {
        return worldData.GroundLayer[x, z] == WorldData.GroundType.GRASS || worldData.GroundLayer[x, z] == WorldData.GroundType.SAND;
    }
    #endregion
}
