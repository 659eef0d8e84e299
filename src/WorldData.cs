using UnityEngine;

/// <summary>
/// The tile layers of one world: ground type and cliff height per tile, the transitions between
/// ground types, what stands on each tile and the farm land. Tiles are indexed [x, z] in the
/// world's own grid (see GridData for world positions).
/// </summary>
public class WorldData
{
    #region Enums
    /// <summary>
    /// EMPTY is open sea (no ground); BLACK is the unreachable dark ground around the map.
    /// </summary>
    public enum GroundType
    {
        EMPTY,
        WATER,
        SAND,
        GRASS,
        STONE,
        BLACK,
        BRIDGE
    }

    /// <summary>
    /// SIDE borders one other ground type along an edge, CORNER on the outside of a corner,
    /// INNERCORNER on the inside of one.
    /// </summary>
    public enum TransitionType
    {
        SIDE,
        CORNER,
        INNERCORNER
    }

    /// <summary>
    /// The side (or corner, clockwise from it) the other ground type lies on.
    /// </summary>
    public enum TransitionRotation
    {
        NORTH,
        EAST,
        SOUTH,
        WEST
    }
    #endregion

    #region Variables
    private int width;
    private int height;
    private GroundType[,] groundLayer;
    private int[,] cliffLayer;
    private GroundTransition[,] groundTransitionLayer;
    private ObjectTileData[,] objectTileDataLayer;
    private FarmData[,] farmDataLayer;

    // The four sides in the order of TransitionRotation: north (+z), east (+x), south, west.
    private static readonly int[] sideX = { 0, 1, 0, -1 };
    private static readonly int[] sideZ = { 1, 0, -1, 0 };
    #endregion

    /// <summary>
    /// A world of the given ground and cliff heights (1 is ground level), both [x, z] of the same
    /// size; every tile starts empty and unploughed, and the ground transitions are worked out.
    /// </summary>
    public WorldData(GroundType[,] _groundLayer, int[,] _cliffLayer)
    {
        groundLayer = _groundLayer;
        cliffLayer = _cliffLayer;
        width = groundLayer.GetLength(0);
        height = groundLayer.GetLength(1);

        objectTileDataLayer = new ObjectTileData[width, height];
        farmDataLayer = new FarmData[width, height];
        for (int x = 0; x < width; x++)
        {
            for (int z = 0; z < height; z++)
            {
                farmDataLayer[x, z] = new FarmData();
            }
        }

        UpdateGroundTransitions();
    }

    #region Properties
    public int Width
    {
        get { return width; }
    }

    public int Height
    {
        get { return height; }
    }

    public GroundType[,] GroundLayer
    {
        get { return groundLayer; }
    }

    public int[,] CliffLayer
    {
        get { return cliffLayer; }
    }

    public GroundTransition[,] GroundTransitionLayer
    {
        get { return groundTransitionLayer; }
    }

    public ObjectTileData[,] ObjectTileDataLayer
    {
        get { return objectTileDataLayer; }
    }

    public FarmData[,] FarmDataLayer
    {
        get { return farmDataLayer; }
    }
    #endregion

    #region Tiles
    public bool IsValid(int x, int z)
    {
        return x >= 0 && z >= 0 && x < width && z < height;
    }

    /// <summary>
    /// Sea and water, and anything off the map, count as water.
    /// </summary>
    public bool IsWaterAt(int x, int z)
    {
        return !IsValid(x, z) || groundLayer[x, z] == GroundType.EMPTY || groundLayer[x, z] == GroundType.WATER;
    }

    public bool IsFarmGroundAt(int x, int z)
    {
        return IsValid(x, z) && farmDataLayer[x, z].Ploughed;
    }

    /// <summary>
    /// The surface height of the tile: sea level on water, beach level on sand, ground level on
    /// other ground, one cliff step higher for each cliff level above 1.
    /// </summary>
    public float GetHeight(int x, int z)
    {
        if (IsWaterAt(x, z))
        {
            return Constants.WORLD_SEA_LEVEL;
        }
        if (groundLayer[x, z] == GroundType.SAND)
        {
            return Constants.WORLD_BEACH_LEVEL;
        }
        return Constants.WORLD_GROUND_LEVEL + (cliffLayer[x, z] - 1).Min(0) * (Constants.WORLD_CLIFF_LEVEL - Constants.WORLD_GROUND_LEVEL);
    }

    /// <summary>
    /// The tile under a world position of the outdoor world, as (x, z).
    /// </summary>
    public static Vector2 GetTileFromPosition(Vector3 position)
    {
        return new Vector2(Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.z));
    }

    /// <summary>
    /// The objects on the tile under a world position of the world on the layer; null off the map.
    /// </summary>
    public ObjectTileData GetObjectTileDataLayer(Vector3 position, int layer)
    {
        int x = GridData.SanitizeX(position.x, layer);
        int z = GridData.SanitizeZ(position.z, layer);
        return IsValid(x, z) ? objectTileDataLayer[x, z] : null;
    }

    /// <summary>
    /// True when a neighbouring tile (also the diagonal ones when asked) lies on another cliff
    /// level.
    /// </summary>
    public bool BordersCliff(int x, int z, bool diagonals)
    {
        for (int dx = -1; dx <= 1; dx++)
        {
            for (int dz = -1; dz <= 1; dz++)
            {
                if ((dx == 0 && dz == 0) || (!diagonals && dx != 0 && dz != 0) || !IsValid(x + dx, z + dz))
                {
                    continue;
                }
                if (cliffLayer[x + dx, z + dz] != cliffLayer[x, z])
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool BordersBridge(int x, int z)
    {
        for (int side = 0; side < 4; side++)
        {
            if (IsValid(x + sideX[side], z + sideZ[side]) && groundLayer[x + sideX[side], z + sideZ[side]] == GroundType.BRIDGE)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The nearest water tile at most distance tiles away (the tile itself included), as a
    /// position at sea level; zero when there is none.
    /// </summary>
    public Vector3 getNearWaterTile(int x, int z, int distance)
    {
        return GetNearTile(x, z, distance, (tx, tz) => IsWaterAt(tx, tz));
    }

    /// <summary>
    /// The nearest water tile within two tiles that does not lie beside a bridge; zero when there
    /// is none.
    /// </summary>
    public Vector3 GetNearFishingTile(int x, int z)
    {
        return GetNearTile(x, z, 2, (tx, tz) => IsValid(tx, tz) && IsWaterAt(tx, tz) && !BordersBridge(tx, tz));
    }

    private Vector3 GetNearTile(int x, int z, int distance, System.Func<int, int, bool> match)
    {
        Vector3 nearest = Vector3.zero;
        int nearestDistance = int.MaxValue;

        for (int dx = -distance; dx <= distance; dx++)
        {
            for (int dz = -distance; dz <= distance; dz++)
            {
                int tileDistance = dx * dx + dz * dz;
                if (tileDistance < nearestDistance && match(x + dx, z + dz))
                {
                    nearest = new Vector3(x + dx, Constants.WORLD_SEA_LEVEL, z + dz);
                    nearestDistance = tileDistance;
                }
            }
        }
        return nearest;
    }
    #endregion

    #region Transitions
    /// <summary>
    /// Works out, for every tile, the transition to a different ground type beside it: a side
    /// when one side differs, an inner corner when two neighbouring sides differ, and a corner
    /// when only a diagonal differs. Tiles without one hold null.
    /// </summary>
    public void UpdateGroundTransitions()
    {
        groundTransitionLayer = new GroundTransition[width, height];

        for (int x = 0; x < width; x++)
        {
            for (int z = 0; z < height; z++)
            {
                groundTransitionLayer[x, z] = GetGroundTransition(x, z);
            }
        }
    }

    private GroundTransition GetGroundTransition(int x, int z)
    {
        GroundType mine = groundLayer[x, z];

        for (int side = 0; side < 4; side++)
        {
            GroundType other;
            if (!DiffersAt(x + sideX[side], z + sideZ[side], mine, out other))
            {
                continue;
            }

            // Two sides next to each other that differ make an inner corner.
            int next = (side + 1) % 4;
            GroundType nextOther;
            if (DiffersAt(x + sideX[next], z + sideZ[next], mine, out nextOther))
            {
                return new GroundTransition(TransitionType.INNERCORNER, (TransitionRotation)side, mine, other);
            }
            int previous = (side + 3) % 4;
            if (DiffersAt(x + sideX[previous], z + sideZ[previous], mine, out nextOther))
            {
                return new GroundTransition(TransitionType.INNERCORNER, (TransitionRotation)previous, mine, nextOther);
            }
            return new GroundTransition(TransitionType.SIDE, (TransitionRotation)side, mine, other);
        }

        for (int side = 0; side < 4; side++)
        {
            int next = (side + 1) % 4;
            GroundType other;
            if (DiffersAt(x + sideX[side] + sideX[next], z + sideZ[side] + sideZ[next], mine, out other))
            {
                return new GroundTransition(TransitionType.CORNER, (TransitionRotation)side, mine, other);
            }
        }
        return null;
    }

    private bool DiffersAt(int x, int z, GroundType mine, out GroundType other)
    {
        other = IsValid(x, z) ? groundLayer[x, z] : GroundType.EMPTY;
        return other != mine;
    }
    #endregion
}
