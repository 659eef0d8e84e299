using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The parts of the island and which of them are open to the player.
/// </summary>
public class WorldManager : Manager<WorldManager>
{
	#region Fields
	[SerializeField]
	private List<WorldPart> worldParts = new List<WorldPart>();
	#endregion

	#region Methods
	/// <summary>
	/// A new game opens only the central part.
	/// </summary>
	public override void NewGame()
	{
		base.NewGame();

		worldParts.HandleAction(p => p.IsUnlocked = p.Part == WorldPart.WorldParts.Central);
	}

	/// <summary>
	/// Runs after the world system built the terrain: shows the scene object of each part (named
	/// after the part) only while that part is unlocked.
	/// </summary>
	public void Build()
	{
		foreach (WorldPart worldPart in worldParts)
		{
			GameObject partObject = GameObject.Find(worldPart.Part.ToString());
			if (partObject != null)
				partObject.SetActive(worldPart.IsUnlocked);
		}
	}
	#endregion
}
