/*
 * Builds one A* grid graph per world, sized from a mesh collider found in the loaded scene, and
 * keys the graphs by the world's integer value. Initialize must run before AddGraph, because it
 * fetches the AstarPath component that receives the graphs. The UpdateGraph overloads start
 * coroutines that wait one frame, re-evaluate the nodes inside a box, and can then call back so
 * the caller can path on the updated graph.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;

[RequireComponent(typeof(AstarPath))]
public class AstarManager : Manager<AstarManager>
{
    public delegate void navigationAfterGraphUpdate(Vector3 target, HandlePath.PathSettings settings = null);

    [SerializeField]
    private float nodeSize = 1 / 3f;

    private AstarPath astarPath;

    private Dictionary<int, GridGraph> allGridGraphs = new Dictionary<int, GridGraph>();

    private GameObject obstaclePrefab;

    public GameObject ObstaclePrefab
    {
        get { return obstaclePrefab; }
    }

    public override void Initialize()
    {
        base.Initialize();

        astarPath = GetComponent<AstarPath>();

        obstaclePrefab = (GameObject)Resources.Load("Prefabs/AStar/Obstacle");
    }

    public void AddGraph(World3D.Worlds world, bool scanAfter)
    {
        // A world that already has a graph is skipped, so it is neither rebuilt nor rescanned.
        if (Added(world))
            return;

        if (world == World3D.Worlds.World)
        {
            AddGraphWithMeshCollider(World3D.Worlds.World, GameObject.Find("_collisionGround").GetComponent<MeshCollider>(), scanAfter);
        }
        else if (world == World3D.Worlds.Playerhouse)
        {
            AddGraphWithMeshCollider(World3D.Worlds.Playerhouse, GameObject.Find("Playerhouse_Terrain").GetComponentInChildren<MeshCollider>(), scanAfter);
        }
        else
        {
            AddGraphWithMeshCollider(world, GameObject.Find("[" + world.ToString() + "] Objects").GetComponentInChildren<MeshCollider>(), scanAfter);
        }
    }

    private void AddGraphWithMeshCollider(World3D.Worlds world, Collider collider, bool scanOnCreate = false)
    {
        GridGraph gridGraph = new GridGraph();

        astarPath.astarData.AddGraph(gridGraph);

        gridGraph.nodeSize = nodeSize;

        // Starts at the collider's minimum x and z corner at height -1. The steps below shift the
        // center so that the grid's corner lands on this point.
        Vector3 center = new Vector3(collider.bounds.center.x - collider.bounds.extents.x, -1f, collider.bounds.center.z - collider.bounds.extents.z);

        gridGraph.center = center;

        gridGraph.rotation = new Vector3(0f, 0f, 0f);

        gridGraph.cutCorners = true;

        gridGraph.neighbours = NumNeighbours.Four;

        gridGraph.maxClimb = 0.8f;

        gridGraph.maxSlope = 50f;

        gridGraph.erodeIterations = 0;

        /******************** Measure the Map Size ********************/
        gridGraph.width = Mathf.RoundToInt(collider.bounds.extents.x * 2.2f * 3f);
        // Covers 1.1 times the collider's size at three nodes per unit, so a half-extent of 10
        // gives 66 nodes. The factor 3 is fixed and does not follow nodeSize.
        gridGraph.depth = Mathf.RoundToInt(collider.bounds.extents.z * 2.2f * 3f);
        gridGraph.UpdateSizeFromWidthDepth();
        /***************************************************************/


        /******************** Set CollisionTesting Variables ********************/
        gridGraph.collision.type = ColliderType.Ray;
        gridGraph.collision.collisionCheck = true;
        gridGraph.collision.height = 5f;
        gridGraph.collision.collisionOffset = 0;
        gridGraph.collision.mask = 12288;
        gridGraph.collision.heightCheck = true;
        gridGraph.collision.heightMask = 512;
        gridGraph.GenerateMatrix();

        // Mapping the graph-space origin through the matrix gives the grid's world-space corner.
        // Subtracting that corner's offset from the center moves the corner to where the center
        // was set, and the center is then rounded to whole units.
        Vector3 centerInGraphSpace = gridGraph.matrix.MultiplyPoint3x4(new Vector3(0, 0, 0));

        Vector3 positonOffset = centerInGraphSpace - gridGraph.center;

        center = gridGraph.center;

        gridGraph.center = center - positonOffset;

        gridGraph.center = new Vector3(Mathf.Round(gridGraph.center.x), Mathf.Round(gridGraph.center.y), Mathf.Round(gridGraph.center.z));
        gridGraph.UpdateSizeFromWidthDepth();
        /**********************************************************************/

        gridGraph.name = world.ToString();

        allGridGraphs.Add((int)world, gridGraph);

        if (scanOnCreate)
        {
            gridGraph.ScanInternal();
        }
    }

    public void Scan(World3D.Worlds world)
    {
        // Throws KeyNotFoundException if AddGraph has not been called for this world.
        allGridGraphs[(int)world].ScanInternal();
    }

    public bool Added(World3D.Worlds world)
    {
        return allGridGraphs.ContainsKey((int)world);
    }

    public void UpdateGraph(World3D.Worlds world, Vector3 position, Vector3 size, float waitTime = 0)
    {
        // The box height is forced to 5, which matches the collision height given to every graph.
        size.y = 5f;
        StartCoroutine(UpdateGraph(world, new GraphUpdateObject(new Bounds(position, size)), waitTime));
    }

    public void UpdateGraph(World3D.Worlds world, Vector3 position, Vector3 size, navigationAfterGraphUpdate callback, Vector3 target, HandlePath.PathSettings settings, float waitTime = 0)
    {
        size.y = 5f;
        StartCoroutine(UpdateGraph(world, new GraphUpdateObject(new Bounds(position, size)), callback, target, settings, waitTime));
    }

    public IEnumerator UpdateGraph(World3D.Worlds world, GraphUpdateObject ob, float waitTime = 0)
    {
        // Waits one frame before touching the graph, and a world with no graph is skipped.
        yield return 0;
        if (allGridGraphs.ContainsKey((int)world))
        {
            GridGraph gridGraph = allGridGraphs[(int)world];

            if (gridGraph != null)
            {
                gridGraph.UpdateArea(ob);
            }
        }
    }

    public IEnumerator UpdateGraph(World3D.Worlds world, GraphUpdateObject ob, navigationAfterGraphUpdate callback, Vector3 target, HandlePath.PathSettings settings, float waitTime = 0)
    {
        yield return 0;

        if (allGridGraphs.ContainsKey((int)world))
        {
            GridGraph gridGraph = allGridGraphs[(int)world];

            if (gridGraph != null)
            {
                gridGraph.UpdateArea(ob);
            }

            // The callback runs whenever the world has an entry, even if the stored graph is null.
            if (callback != null)
            {
                callback(target, settings);
            }
        }
    }
}
