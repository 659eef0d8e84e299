using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the asset entries cached by path while the game loads; they are released once loading is
/// done.
/// </summary>
public class ResourceManager : Manager<ResourceManager>
{
	#region Fields
	private Dictionary<string, Object> pathsEntries = new Dictionary<string, Object>();
	#endregion

	#region Methods
	/// <summary>
	/// Drops every cached entry; the assets themselves are freed by the next unload of unused
	/// assets.
	/// </summary>
	public void ReleasePathsEntries()
	{
		pathsEntries.Clear();
	}
	#endregion
}
