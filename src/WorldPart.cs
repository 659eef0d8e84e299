/*
 * Serialized pair naming one area of the world and whether it is unlocked, with both values
 * readable and settable.
 */
using System;
using UnityEngine;

[Serializable]
public class WorldPart 
{
	public enum WorldParts {
		Central,
		North,
		West,
		NorthWest,
		Secret,
		Lighthouse
	};

	#region Member Variables
	[SerializeField]
	private WorldParts part;
	[SerializeField]
	private bool isUnlocked;
	#endregion

	#region Member Properties
	public WorldParts Part {
		get { return part; }
		set { part = value; }
	}

	public bool IsUnlocked {
		get { return isUnlocked; }
		set { isUnlocked = value; }
	}
	#endregion
}
