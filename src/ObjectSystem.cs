using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of the systems that own one kind of world object (entities, plants, structures, items,
/// holes). It makes objects from the loaded resources, places them on the world grid (one tile of
/// the world's ObjectTileDataLayer each), removes them again, and saves every placed object.
/// Objects made but not placed (stored items, hanging fruit) wait under the system's holder.
/// </summary>
public class ObjectSystem<T> : SavableHashtableSystem where T : Entity
{
	#region Variables
	protected ObjectResources<T> resources;
	protected List<T> objects = new List<T>();
	protected Transform holder;
	#endregion

	#region Properties
	public ObjectResources<T> Resources
	{
		get { return resources; }
	}

	/// <summary>
	/// The objects placed in the worlds.
	/// </summary>
	public List<T> Objects
	{
		get { return objects; }
	}

	public Transform Holder
	{
		get { return holder; }
	}
	#endregion

	#region Functions
	public virtual void Initialize(ObjectResources<T> _resources)
	{
		resources = _resources;

		if (holder == null)
		{
			holder = new GameObject("[" + GetType().Name + "] Holder").transform;
		}
	}

	/// <summary>
	/// Fills the worlds for a game without save data.
	/// </summary>
	public virtual void NewGame() { }

	/// <summary>
	/// Runs when the player comes back on a later day.
	/// </summary>
	public virtual void HandleInactivity() { }

	/// <summary>
	/// Makes a new object of the type from its prefab. It is not placed in a world; null for an
	/// unknown ID.
	/// </summary>
	public virtual T CreateObject(string id, bool fromData = false, bool storeObject = false)
	{
		ObjectResourceData<T> data = (resources != null && !string.IsNullOrEmpty(id)) ? resources.Objects.Get(id) : null;
		if (data == null)
		{
			Debug.LogError(string.Format("[{0}] Object [{1}] not found", GetType().Name, id));
			return null;
		}

		T component = ((GameObject)Instantiate(data.Prefab, holder)).GetComponent<T>();
		component.name = data.Prefab.name;
		component.Initialize(fromData, storeObject);
		return component;
	}

	/// <summary>
	/// Makes a new object and places it on tile x, z of the world on the given layer.
	/// </summary>
	public virtual T CreateObject(string id, int x, int z, int layer = 0, bool fromData = false)
	{
		T component = CreateObject(id, fromData);

		if (component != null)
		{
			PlaceObject(component, x, z, layer);
		}
		return component;
	}

	/// <summary>
	/// Puts the object on tile x, z of a world: under the world's object holder, at the tile's
	/// height, occupying the tile, and in the placed objects.
	/// </summary>
	public virtual void PlaceObject(T component, int x, int z, int layer)
	{
		World3D world3D = Manager<GameManager>.Instance.WorldSystem.GetWorld3DFromLayer(layer);

		component.World3D = world3D;
		component.CachedTransform.parent = world3D.ObjectHolder;
		component.CachedTransform.position = GridToWorld(x, z, layer);
		component.Enable();

		if (world3D.WorldData.IsValid(x, z))
		{
			world3D.WorldData.ObjectTileDataLayer[x, z] = new ObjectTileData(component.gameObject);
		}

		objects.SafelyAdd(component);
		// The object stands in the way of the paths over its tile.
		Manager<AstarManager>.Instance.UpdateGraph(world3D.World, component.CachedTransform.position, Vector3.one);
	}

	/// <summary>
	/// Takes the object out of its world: the tile is freed, the player lets go of it, and it is
	/// destroyed or parked (disabled) under the holder.
	/// </summary>
	public virtual void RemoveObject(T component, bool destroy = false, string particleID = "", Vector3 particleOffset = default(Vector3))
	{
		if (component == null)
		{
			return;
		}

		objects.Remove(component);
		ClearTile(component);
		if (component.World3D != null)
		{
			Manager<AstarManager>.Instance.UpdateGraph(component.World3D.World, component.CachedTransform.position, Vector3.one);
		}

		if (!string.IsNullOrEmpty(particleID))
		{
			GameResources.CreateParticle(particleID, null, component.CachedTransform.position + particleOffset, ParticleHandler.ParticleMode.Destroy, 1.5f);
		}

		if (Manager<GameManager>.Instance.Player != null)
		{
			Manager<GameManager>.Instance.Player.CollidingEntities.SafelyRemove(component);
		}

		if (destroy)
		{
			Destroy(component.gameObject);
		}
		else
		{
			component.Disable();
			component.CachedTransform.parent = holder;
		}
	}

	/// <summary>
	/// Frees the tile under the object, if the tile still points to it.
	/// </summary>
	protected void ClearTile(T component)
	{
		if (component.World3D == null)
		{
			return;
		}

		int x = component.DataPositionX;
		int z = component.DataPositionZ;
		WorldData worldData = component.World3D.WorldData;

		if (worldData.IsValid(x, z) && worldData.ObjectTileDataLayer[x, z] != null && worldData.ObjectTileDataLayer[x, z].EntityObject == component)
		{
			worldData.ObjectTileDataLayer[x, z] = null;
		}
	}

	/// <summary>
	/// The world position of tile x, z on a layer: each layer's world lies WORLD_OFFSET_VECTOR
	/// further along.
	/// </summary>
	public static Vector3 GridToWorld(int x, int z, int layer)
	{
		return new Vector3(x, GridData.GetHeight(x, z, layer), z) + Constants.WORLD_OFFSET_VECTOR * layer;
	}

	/// <summary>
	/// Places amount objects, each of a random one of the IDs, on random free grass tiles of the
	/// island away from the water.
	/// </summary>
	protected void SpawnOnIsland(List<string> ids, int amount)
	{
		WorldData worldData = Manager<GameManager>.Instance.ExteriorWorldData;

		for (int i = 0, tries = 0; i < amount && ids.IsFilled() && tries < amount * 50; tries++)
		{
			int x = Random.Range(0, worldData.Width);
			int z = Random.Range(0, worldData.Height);

			if (IsFreeTile(x, z, 0) && worldData.GroundLayer[x, z] == WorldData.GroundType.GRASS && worldData.getNearWaterTile(x, z, 1) == Vector3.zero)
			{
				CreateObject(ids.RandomEntry(), x, z, 0);
				i++;
			}
		}
	}

	/// <summary>
	/// Whether tile x, z of the world on the layer exists and holds no object.
	/// </summary>
	public static bool IsFreeTile(int x, int z, int layer)
	{
		WorldData worldData = Manager<GameManager>.Instance.WorldSystem.GetWorld3DFromLayer(layer).WorldData;
		return worldData.IsValid(x, z) && (worldData.ObjectTileDataLayer[x, z] == null || worldData.ObjectTileDataLayer[x, z].GridObject == null);
	}
	#endregion

	#region SaveData
	/// <summary>
	/// Remakes every saved object where it was saved, then lets it read its own data.
	/// </summary>
	protected override void SetData()
	{
		ArrayList list = saveData.GetArrayList("Objects");

		if (list.IsFilled())
		{
			foreach (object entry in list)
			{
				CreateObject(entry.ToHashtable());
			}
		}
	}

	protected virtual T CreateObject(Hashtable data)
	{
		T component = CreateObject(data.Get("ID"), HandleData.StringToInt(0, data.Get("X")), HandleData.StringToInt(0, data.Get("Y")), HandleData.StringToInt(0, data.Get("Layer")), true);

		if (component != null)
		{
			component.SetData(data);
		}
		return component;
	}

	/// <summary>
	/// Saves the placed objects, each as its own table, under "Objects".
	/// </summary>
	public override void GetData(Hashtable data)
	{
		ArrayList list = new ArrayList();
		for (int i = 0; i < objects.Count; i++)
		{
			list.Add(objects[i].GetData());
		}

		saveData.Set("Objects", list);
		base.GetData(data);
	}
	#endregion
}
