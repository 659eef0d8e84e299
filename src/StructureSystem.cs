using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The system of the structures. Every structure type exists once: a new game builds each one
/// where its prefab places it, on its first stage.
/// </summary>
public class StructureSystem : ObjectSystem<Structure>
{
	/// <summary>
	/// The player's house, the structure whose building leads to the player's house interior.
	/// </summary>
	public Structure PlayerHouse
	{
		get { return objects.Find(s => s.Data.TargetWorld == World3D.Worlds.Playerhouse); }
	}

	public override void NewGame()
	{
		foreach (ObjectResourceData<Structure> data in resources.Objects.Values)
		{
			if (objects.Find(s => s.ID == data.ID) == null)
			{
				Structure structure = CreateObject(data.ID);
				PlaceStructure(structure, structure.CachedTransform.position);
				structure.InitializeObject();
			}
		}

		if (PlayerHouse != null)
		{
			PlayerHouse.UpdateInterior();
		}
	}

	/// <summary>
	/// Structures are remade at their saved position; the structure reads its stage itself.
	/// </summary>
	protected override Structure CreateObject(Hashtable data)
	{
		Structure structure = CreateObject(data.Get("ID"), true);

		if (structure != null)
		{
			PlaceStructure(structure, HandleData.StringToVector(structure.CachedTransform.position, data.Get("Position")));
			structure.SetData(data);
		}
		return structure;
	}

	/// <summary>
	/// A structure stands where it is put in world space, in the world whose area holds that
	/// position (each world spans WORLD_SIZE_WIDTH from its offset, with the gap to the next world
	/// split between both); it occupies the tile at its position.
	/// </summary>
	private void PlaceStructure(Structure structure, Vector3 position)
	{
		float margin = (Constants.WORLD_OFFSET_VECTOR.x - Constants.WORLD_SIZE_WIDTH) * 0.5f;
		int layer = Mathf.Max(0, Mathf.FloorToInt((position.x + margin) / Constants.WORLD_OFFSET_VECTOR.x));
		World3D world3D = Manager<GameManager>.Instance.WorldSystem.GetWorld3DFromLayer(layer);

		structure.World3D = world3D;
		structure.CachedTransform.parent = world3D.ObjectHolder;
		structure.CachedTransform.position = position;
		structure.Enable();

		int x = structure.DataPositionX;
		int z = structure.DataPositionZ;
		if (world3D.WorldData.IsValid(x, z))
		{
			world3D.WorldData.ObjectTileDataLayer[x, z] = new ObjectTileData(structure.gameObject);
		}

		objects.SafelyAdd(structure);
	}
}
