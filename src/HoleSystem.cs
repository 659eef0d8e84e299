using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The system of the holes dug in the island. An open hole stands on its tile as the tile's hole;
/// a closed hole keeps the item buried in it, and holes are not saved themselves: a buried item
/// remakes its closed hole when it is loaded.
/// </summary>
public class HoleSystem : ObjectSystem<Hole>
{
	/// <summary>
	/// Makes a hole of the type at tile x, z. A shown hole (one remade for a buried item) just
	/// appears; a dug one makes the dig sound, except at a tree stump, which plays its own.
	/// </summary>
	public Hole CreateHole(string id, int x, int z, int layer = 0, bool show = true, bool stump = false)
	{
		Hole hole = CreateObject(id, false);
		if (hole == null)
		{
			return null;
		}

		World3D world3D = Manager<GameManager>.Instance.WorldSystem.GetWorld3DFromLayer(layer);
		hole.World3D = world3D;
		hole.CachedTransform.parent = world3D.ObjectHolder;
		hole.CachedTransform.position = GridToWorld(x, z, layer);
		hole.Enable();

		if (world3D.WorldData.IsValid(x, z))
		{
			ObjectTileData tile = world3D.WorldData.ObjectTileDataLayer[x, z];
			if (tile == null)
			{
				tile = new ObjectTileData();
				world3D.WorldData.ObjectTileDataLayer[x, z] = tile;
			}
			tile.HoleObject = hole;
		}

		objects.SafelyAdd(hole);

		hole.BuryHole(show || stump);
		return hole;
	}

	/// <summary>
	/// A removed hole frees its tile's hole slot.
	/// </summary>
	public override void RemoveObject(Hole hole, bool destroy = false, string particleID = "", Vector3 particleOffset = default(Vector3))
	{
		if (hole != null && hole.World3D != null)
		{
			WorldData worldData = hole.World3D.WorldData;
			int x = hole.DataPositionX;
			int z = hole.DataPositionZ;

			if (worldData.IsValid(x, z) && worldData.ObjectTileDataLayer[x, z] != null && worldData.ObjectTileDataLayer[x, z].HoleObject == hole)
			{
				worldData.ObjectTileDataLayer[x, z].HoleObject = null;
			}
		}

		base.RemoveObject(hole, destroy, particleID, particleOffset);
	}

	/// <summary>
	/// Holes are remade from their buried items, so nothing is written.
	/// </summary>
	public override void GetData(Hashtable data)
	{
	}
}
