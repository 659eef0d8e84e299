using System;
using System.Collections;

/// <summary>
/// Base for data objects that save themselves as one ArrayList: SetList keeps the loaded list and
/// lets the subclass read it, GetList hands back the list the subclass filled.
/// </summary>
[Serializable]
public class SavableArrayList {
	protected ArrayList saveData = new ArrayList();

	#region SaveData
	/// <summary>
	/// Keeps the loaded list (an empty one for null), then lets the subclass read it.
	/// </summary>
	public virtual void SetList(ArrayList _saveData) {
		saveData = _saveData ?? new ArrayList();
		SetList();
	}

	protected virtual void SetList() {
	}

	public virtual ArrayList GetList() {
		return saveData;
	}
	#endregion
}
