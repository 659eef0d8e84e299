/*
 * Represents one playable area, either the outdoor world or one of the interiors. Each area gets
 * its own scene holder for objects, and the outdoor world also gets one for terrain. The area's
 * enum value is used as an index that moves its ground plane by WORLD_OFFSET_VECTOR. In that way,
 * each area sits in its own part of the scene.
 */
using UnityEngine;

public class World3D
{
    /// <summary>
    /// The integer values serve as Layer and as the position multiplier. Inserting an entry in the
    /// middle would shift every area after it. For example, Shop is 2, so its plane sits at (40, 0,
    /// 40) plus 2 × WORLD_OFFSET_VECTOR.
    /// </summary>
    public enum Worlds : int
    {
        World,
        Playerhouse,
        Shop,
        Pirateshack,
        Bakery,
        Townhall,
        Museum,
        MuseumAquarium,
        MuseumBugs,
        Planehouse,
        MayorMansion,
        Contractor,
        MuseumShells,
        Tent,
        TownhallBadges,
    }

    World3D.Worlds world;
    WorldData worldData;
    Transform groundHolder;
    Transform objectHolder;
    Vector3 doorPosition = Vector3.zero;

    public World3D(World3D.Worlds _world, WorldData _worldData)
    {
        world = _world;
        worldData = _worldData;

        // Only the outdoor world gets a terrain holder. For any other area, groundHolder stays
        // null, so LoadTerrain would place the terrain at the scene root.
        if (world == Worlds.World)
        {
            groundHolder = new GameObject("[" + world.ToString() + "] Terrain").transform;
        }
        objectHolder = new GameObject("[" + world.ToString() + "] Objects").transform;
    }

    public World3D.Worlds World
    {
        get { return world; }
    }

    public int Layer
    {
        get { return (int)world; }
    }

    public WorldData WorldData
    {
        get { return worldData; }
    }

    public Transform ObjectHolder
    {
        get { return objectHolder; }
    }

    public Vector3 DoorPosition
    {
        get { return doorPosition; }
        set { doorPosition = value; }
    }

    public void MakePlane(bool isSea)
    {
        Transform plane = (MonoBehaviour.Instantiate(GameResources.Quad) as GameObject).transform;

        // The quad is scaled 100 × 100 and centred at (40, 40) within this area's offset.
        plane.position = new Vector3(40, 0, 40) + Constants.WORLD_OFFSET_VECTOR * (float)Layer;
        plane.localScale = new Vector3(100, 1, 100);

        // A plane that is not sea is given the black material and lowered by 0.3 under the ground.
        // A sea plane keeps the quad's own material.
        if (!isSea)
        {
            plane.GetComponent<Renderer>().sharedMaterial = GameResources.Materials["BLACK"];
            plane.gameObject.name = "Black Plane";
            plane.transform.position += new Vector3(0, -.3f, 0);
        }

        plane.parent = objectHolder.transform;
        plane.GetComponent<Renderer>().enabled = true;
    }

    public void LoadTerrain()
    {
        (MonoBehaviour.Instantiate(GameResources.GetGameObject("TERRAIN")) as GameObject).transform.parent = groundHolder;
    }

    public void LoadCollisionMesh()
    {
        // The collision mesh is loaded from Resources and left at the scene root, not under either
        // holder.
        MonoBehaviour.Instantiate((GameObject)Resources.Load("Prefabs/Terrain/collisionmesh"));
    }
}
