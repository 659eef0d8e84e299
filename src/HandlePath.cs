using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The path side of a character's navigation: the settings of the walk under way, and whether the
/// character can walk up to an item over the tiles of its world (the walkable tiles the A* grid is
/// laid over: free tiles, steps no higher than the grid's climb limit).
/// </summary>
public class HandlePath : MonoBehaviour
{
	/// <summary>
	/// How a navigation behaves: a forced one is not cancelled by direct input, and on arrival
	/// the character may turn to a point (the one tapped).
	/// </summary>
	[Serializable]
	public class PathSettings
	{
		public bool ForcedNavigation;
		public bool LookAtOnComplete;
		public Vector3 LookAtOnCompletePosition;
	}

	#region Variables
	/// <summary>
	/// The highest step between neighbouring tiles that can be walked, as the grid graph's maxClimb.
	/// </summary>
	private const float MAX_CLIMB = 0.8f;
	private static readonly int[] STEP_X = { 1, -1, 0, 0 };
	private static readonly int[] STEP_Z = { 0, 0, 1, -1 };

	private Character character;
	private PathSettings currentSettings;
	private bool showNavigationIndicator = true;
	private int reachableChecks;
	#endregion

	#region Properties
	private Character Character
	{
		get
		{
			if (character == null)
			{
				character = GetComponent<Character>();
			}
			return character;
		}
	}

	/// <summary>
	/// The settings of the navigation under way; null while the character is not navigating. A
	/// navigation started without settings gets plain ones.
	/// </summary>
	public PathSettings CurrentSettings
	{
		get
		{
			if (Character != null)
			{
				if (Character.Mode != Character.Modes.Navigating)
				{
					currentSettings = null;
				}
				else if (currentSettings == null)
				{
					currentSettings = new PathSettings();
				}
			}
			return currentSettings;
		}
		set { currentSettings = value; }
	}

	/// <summary>
	/// Whether the goal of a path is marked.
	/// </summary>
	public bool ShowNavigationIndicator
	{
		get { return showNavigationIndicator; }
		set { showNavigationIndicator = value; }
	}

	/// <summary>
	/// A reachability check is waiting for its answer.
	/// </summary>
	public bool IsItemReachableChecking
	{
		get { return reachableChecks > 0; }
	}
	#endregion

	#region Navigation
	/// <summary>
	/// Stops the navigation under way; the character stands still.
	/// </summary>
	public void ResetNavigation()
	{
		currentSettings = null;

		if (Character != null)
		{
			Character.ResetNavigation(true);
		}
	}

	/// <summary>
	/// Forgets the tapped point the path heads for: the character does not turn to it on arrival
	/// and its indicator is no longer held.
	/// </summary>
	public void RemoveLastClickedEntity()
	{
		if (CurrentSettings != null)
		{
			currentSettings.LookAtOnComplete = false;
		}
	}

	/// <summary>
	/// Whether the path under way heads for the tile the indicator marks.
	/// </summary>
	public bool IsCurrentSettingsTarget(AreaIndicator indicator)
	{
		PathSettings settings = CurrentSettings;
		return settings != null && settings.LookAtOnComplete && indicator.TargetArea != Vector3.zero && GridData.IsSameTile(indicator.TargetArea, settings.LookAtOnCompletePosition);
	}
	#endregion

	#region Reachability
	/// <summary>
	/// Checks, from the next frame (once tiles changed this frame are in place), whether the
	/// character can walk up beside the item, and calls onReachable or onUnreachable with it.
	/// </summary>
	public void IsItemReachable(Item item, Action<Item> onReachable, Action<Item> onUnreachable = null)
	{
		reachableChecks++;
		StartCoroutine(CheckItemReachable(item, onReachable, onUnreachable));
	}

	private IEnumerator CheckItemReachable(Item item, Action<Item> onReachable, Action<Item> onUnreachable)
	{
		yield return null;

		bool reachable = item != null && CanReach(item);
		reachableChecks--;

		Action<Item> callback = reachable ? onReachable : onUnreachable;
		if (callback != null)
		{
			callback(item);
		}
	}

	/// <summary>
	/// Searches the walkable tiles from the character's tile (four neighbours a step, as the grid
	/// graph) for one on or beside the tiles the item covers.
	/// </summary>
	private bool CanReach(Item item)
	{
		int layer = Character.WorldLayer;
		if (item.WorldLayer != layer)
		{
			return false;
		}

		World3D world3D = Manager<GameManager>.Instance.WorldSystem.GetWorld3DFromLayer(layer);
		if (world3D == null)
		{
			return false;
		}
		WorldData worldData = world3D.WorldData;

		HashSet<Vector2> itemTiles = ItemTiles(item, worldData, layer);
		Vector2 start = new Vector2(GridData.SanitizeX(Character.CachedTransform.position.x, layer), GridData.SanitizeZ(Character.CachedTransform.position.z, layer));

		HashSet<Vector2> visited = new HashSet<Vector2> { start };
		Queue<Vector2> open = new Queue<Vector2>();
		open.Enqueue(start);

		while (open.Count > 0)
		{
			Vector2 tile = open.Dequeue();
			int x = (int)tile.x;
			int z = (int)tile.y;

			if (itemTiles.Contains(tile))
			{
				return true;
			}

			for (int i = 0; i < STEP_X.Length; i++)
			{
				Vector2 next = new Vector2(x + STEP_X[i], z + STEP_Z[i]);
				if (itemTiles.Contains(next))
				{
					return true;
				}

				if (visited.Contains(next))
				{
					continue;
				}
				visited.Add(next);

				int nextX = (int)next.x;
				int nextZ = (int)next.y;
				if (GridData.CheckLocation("Free", layer, nextX, nextZ, true) && Mathf.Abs(GridData.GetHeight(nextX, nextZ, layer) - GridData.GetHeight(x, z, layer)) <= MAX_CLIMB)
				{
					open.Enqueue(next);
				}
			}
		}

		return false;
	}

	/// <summary>
	/// The tile under the item and the tiles joined to it that hold the same item.
	/// </summary>
	private static HashSet<Vector2> ItemTiles(Item item, WorldData worldData, int layer)
	{
		Vector2 center = new Vector2(GridData.SanitizeX(item.CenterPosition.x, layer), GridData.SanitizeZ(item.CenterPosition.z, layer));
		HashSet<Vector2> tiles = new HashSet<Vector2> { center };
		Queue<Vector2> open = new Queue<Vector2>();
		open.Enqueue(center);

		while (open.Count > 0)
		{
			Vector2 tile = open.Dequeue();

			for (int i = 0; i < STEP_X.Length; i++)
			{
				int x = (int)tile.x + STEP_X[i];
				int z = (int)tile.y + STEP_Z[i];
				Vector2 next = new Vector2(x, z);

				if (!tiles.Contains(next) && worldData.IsValid(x, z) && worldData.ObjectTileDataLayer[x, z] != null && worldData.ObjectTileDataLayer[x, z].EntityObject == item)
				{
					tiles.Add(next);
					open.Enqueue(next);
				}
			}
		}

		return tiles;
	}
	#endregion
}
