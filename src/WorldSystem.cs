using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Makes the worlds of the game: the island outside (layer 0) and the building interiors, one
/// World3D with its WorldData per World3D.Worlds value, each at its own offset. Generate works out
/// the tile layers; Build puts the worlds' ground, planes and collision in the scene.
/// </summary>
public class WorldSystem : MonoBehaviour
{
	#region Variables
	private const string COLLISION_MESH_PATH = "Prefabs/Terrain/collisionmesh";
	private const string INTERIORS_PATH = "Prefabs/Terrain/AllInteriors";

	/// <summary>
	/// The island's shape: grass up to ISLAND_RADIUS tiles from the centre, then a sand beach,
	/// shallow water, and open sea beyond. The hill in the middle is one cliff level higher.
	/// </summary>
	private const float ISLAND_RADIUS = 28f;
	private const float BEACH_WIDTH = 3f;
	private const float SHALLOW_WIDTH = 3f;
	private const float HILL_RADIUS = 6f;
	private static readonly Vector2 HILL_CENTRE = new Vector2(52f, 52f);

	private List<World3D> worlds = new List<World3D>();
	private GameObject interiors;
	#endregion

	#region Properties
	/// <summary>
	/// The tile layers of the island outside.
	/// </summary>
	public WorldData ExteriorWorldData
	{
		get { return worlds.IsFilled() ? worlds[0].WorldData : null; }
	}
	#endregion

	#region Generation
	/// <summary>
	/// Makes the World3D of every world, with its tile layers. Repeated calls do nothing.
	/// </summary>
	public void Generate()
	{
		if (worlds.IsFilled())
		{
			return;
		}

		foreach (World3D.Worlds world in Enum.GetValues(typeof(World3D.Worlds)))
		{
			worlds.Add(new World3D(world, world == World3D.Worlds.World ? GenerateIsland() : GenerateInterior()));
		}
	}

	/// <summary>
	/// The island: ground by the distance from the map's centre, with the hill on top.
	/// </summary>
	private WorldData GenerateIsland()
	{
		WorldData.GroundType[,] ground = new WorldData.GroundType[Constants.WORLD_SIZE_WIDTH, Constants.WORLD_SIZE_HEIGHT];
		int[,] cliffs = new int[Constants.WORLD_SIZE_WIDTH, Constants.WORLD_SIZE_HEIGHT];
		Vector2 centre = new Vector2(Constants.WORLD_SIZE_WIDTH * 0.5f, Constants.WORLD_SIZE_HEIGHT * 0.5f);

		for (int x = 0; x < Constants.WORLD_SIZE_WIDTH; x++)
		{
			for (int z = 0; z < Constants.WORLD_SIZE_HEIGHT; z++)
			{
				float distance = Vector2.Distance(new Vector2(x, z), centre);

				if (distance <= ISLAND_RADIUS)
				{
					ground[x, z] = WorldData.GroundType.GRASS;
				}
				else if (distance <= ISLAND_RADIUS + BEACH_WIDTH)
				{
					ground[x, z] = WorldData.GroundType.SAND;
				}
				else if (distance <= ISLAND_RADIUS + BEACH_WIDTH + SHALLOW_WIDTH)
				{
					ground[x, z] = WorldData.GroundType.WATER;
				}
				else
				{
					ground[x, z] = WorldData.GroundType.EMPTY;
				}

				cliffs[x, z] = Vector2.Distance(new Vector2(x, z), HILL_CENTRE) <= HILL_RADIUS ? 2 : 1;
			}
		}

		return new WorldData(ground, cliffs);
	}

	/// <summary>
	/// An interior: one flat floor over the whole grid.
	/// </summary>
	private WorldData GenerateInterior()
	{
		WorldData.GroundType[,] ground = new WorldData.GroundType[Constants.WORLD_SIZE_WIDTH, Constants.WORLD_SIZE_HEIGHT];
		int[,] cliffs = new int[Constants.WORLD_SIZE_WIDTH, Constants.WORLD_SIZE_HEIGHT];

		for (int x = 0; x < Constants.WORLD_SIZE_WIDTH; x++)
		{
			for (int z = 0; z < Constants.WORLD_SIZE_HEIGHT; z++)
			{
				ground[x, z] = WorldData.GroundType.STONE;
				cliffs[x, z] = 1;
			}
		}

		return new WorldData(ground, cliffs);
	}
	#endregion

	#region Building
	/// <summary>
	/// Puts the worlds in the scene: the island's sea, terrain and collision ground, the
	/// interiors (with a dark plane under each) at their offsets, and the NPCs at their homes.
	/// </summary>
	public void Build()
	{
		foreach (World3D world3D in worlds)
		{
			if (world3D.World == World3D.Worlds.World)
			{
				world3D.MakePlane(true);
				world3D.LoadTerrain();
				world3D.LoadCollisionMesh();
			}
			else
			{
				world3D.MakePlane(false);
			}
		}

		if (interiors == null)
		{
			interiors = (GameObject)Instantiate(Resources.Load(INTERIORS_PATH));
			interiors.name = "AllInteriors";
		}

		CreateNPCs();
	}

	/// <summary>
	/// Makes every NPC of GameResources.NPCs in its home world, on the tile under its prefab
	/// position, and registers it with the GameManager. An NPC waits inactive until
	/// GameManager.UpdateNPCs activates it after the startup popups.
	/// </summary>
	private void CreateNPCs()
	{
		foreach (ObjectResourceData<NPC> data in GameResources.NPCs.Objects.Values)
		{
			NPC npc = ((GameObject)Instantiate(data.Prefab, FindWorld3D(data.Component.HomeWorldType).ObjectHolder)).GetComponent<NPC>();
			npc.name = data.Prefab.name;
			npc.World3D = npc.HomeWorld;
			npc.CachedTransform.position = GridData.GetGridPosition(npc.WorldLayer, npc.CachedTransform.position, false);
			npc.ActivateNPC(false);

			Manager<GameManager>.Instance.NPCs.Add(npc.npcType, npc);
			Manager<GameManager>.Instance.NPCsByString.Add(npc.GetID(), npc);
			if (npc.Outside)
			{
				Manager<GameManager>.Instance.OutsideNPCs.Add(npc);
			}
		}
	}
	#endregion

	#region SaveData
	/// <summary>
	/// What the NPCs remember (introduced, chit chats, the day of their last quest): one table an
	/// NPC under "NPCs", read back by each NPC of the same type once the NPCs are made.
	/// </summary>
	public void GetData(Hashtable data)
	{
		ArrayList list = new ArrayList();
		foreach (NPC npc in Manager<GameManager>.Instance.NPCs.Values)
		{
			list.Add(npc.GetData());
		}

		data.Set("NPCs", list);
	}

	public void SetData(ArrayList list)
	{
		foreach (object entry in list)
		{
			Hashtable npcData = entry.ToHashtable();
			NPC npc = Manager<GameManager>.Instance.NPCList.Find(n => (int)n.npcType == HandleData.StringToInt(-1, npcData.Get("Type")));
			if (npc != null)
			{
				npc.SetData(npcData);
			}
		}
	}
	#endregion

	#region Lookups
	public World3D FindWorld3D(World3D.Worlds world)
	{
		return worlds.Find(w => w.World == world);
	}

	/// <summary>
	/// The world of the layer; a world's layer is its World3D.Worlds value.
	/// </summary>
	public World3D GetWorld3DFromLayer(int layer)
	{
		return worlds.Find(w => w.Layer == layer);
	}

	/// <summary>
	/// The names the ground art goes by: the ground type in lower case, e.g. "grass".
	/// </summary>
	public string GetGroundTypeName(WorldData.GroundType groundType)
	{
		return groundType.ToString().ToLower();
	}

	public string GetTransitionTypeName(WorldData.TransitionType transitionType)
	{
		return transitionType.ToString().ToLower();
	}

	public string GetTransitionRotationName(WorldData.TransitionRotation transitionRotation)
	{
		return transitionRotation.ToString().ToLower();
	}
	#endregion
}
