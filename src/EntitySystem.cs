using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The system of the plain world entities: rocks, cobwebs, signs, mailboxes, bulletin boards.
/// </summary>
public class EntitySystem : ObjectSystem<Entity>
{
	/// <summary>
	/// Rocks lying on a new island.
	/// </summary>
	private const int NEW_GAME_ROCKS = 10;

	/// <summary>
	/// A new island has rocks (of every rock type there is) lying on its grass.
	/// </summary>
	public override void NewGame()
	{
		List<string> rocks = new List<string>();
		foreach (ObjectResourceData<Entity> data in resources.Objects.Values)
		{
			if (data.Component.Category == Entity.Categories.Rock)
			{
				rocks.Add(data.ID);
			}
		}

		SpawnOnIsland(rocks, NEW_GAME_ROCKS);
	}

	/// <summary>
	/// How many placed entities there are of each of the given categories; categories without
	/// any are left out.
	/// </summary>
	public Dictionary<Entity.Categories, int> GetCategories(List<Entity.Categories> categories)
	{
		Dictionary<Entity.Categories, int> counts = new Dictionary<Entity.Categories, int>();

		foreach (Entity entity in objects)
		{
			if (categories.IsEmpty() || categories.Contains(entity.Category))
			{
				counts.Set(entity.Category, counts.Get(entity.Category) + 1);
			}
		}
		return counts;
	}

	/// <summary>
	/// Spawns amount entities (at most maxAmount), each of a random ID of ids, on random free
	/// tiles of the world on the layer whose position lies within the bounds.
	/// </summary>
	public List<Entity> CreateObjects(int amount, string spawnName, int layer, int maxAmount, Bounds bounds, string[] ids)
	{
		List<Entity> created = new List<Entity>();
		List<Vector2> tiles = new List<Vector2>();

		for (int x = Mathf.FloorToInt(bounds.min.x); x <= Mathf.CeilToInt(bounds.max.x); x++)
		{
			for (int z = Mathf.FloorToInt(bounds.min.z); z <= Mathf.CeilToInt(bounds.max.z); z++)
			{
				// The bounds are in world space, the tiles in the layer's own grid.
				int gridX = x - Mathf.RoundToInt(Constants.WORLD_OFFSET_VECTOR.x * layer);
				if (bounds.Contains(new Vector3(x, bounds.center.y, z)) && IsFreeTile(gridX, z, layer))
				{
					tiles.Add(new Vector2(gridX, z));
				}
			}
		}

		amount = Mathf.Min(amount, maxAmount);
		for (int i = 0; i < amount && tiles.IsFilled(); i++)
		{
			Vector2 tile = tiles.RandomEntry();
			tiles.Remove(tile);

			Entity entity = CreateObject(new List<string>(ids).RandomEntry(), (int)tile.x, (int)tile.y, layer);
			if (entity != null)
			{
				entity.name = spawnName + "_" + entity.name;
				created.Add(entity);
			}
		}
		return created;
	}
}
