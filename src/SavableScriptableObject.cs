using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base for data assets (objectives and the like) that save their run-time state as one
/// Hashtable beside the asset's own serialized fields.
/// </summary>
[Serializable]
public class SavableScriptableObject : ScriptableObject {
	protected Hashtable saveData = new Hashtable();

	/// <summary>
	/// The table last loaded or filled; callers hand it on to rebuild from it.
	/// </summary>
	public Hashtable SaveData {
		get { return saveData; }
	}

	#region SaveData
	/// <summary>
	/// Keeps the loaded table (an empty one for null), then lets the subclass read it.
	/// </summary>
	public virtual void SetData(Hashtable _saveData) {
		saveData = _saveData ?? new Hashtable();
		SetData();
	}

	protected virtual void SetData() {
	}

	public virtual Hashtable GetData() {
		return saveData;
	}
	#endregion
}
