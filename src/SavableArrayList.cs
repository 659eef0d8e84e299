using System;
using System.Collections;

/// <summary>
/// Base for data objects that save themselves as one ArrayList: SetList keeps the loaded list and
/// lets the subclass read it, GetList hands back the list the subclass filled.
/// </summary>
[Serializable]
public class SavableArrayList {
	private ArrayList data;

	/// <summary>
	/// The list of the data; a subclass made by the loader without its constructor starts with an
	/// empty one too.
	/// </summary>
	protected ArrayList saveData {
		get { return data ?? (data = new ArrayList()); }
		set { data = value; }
	}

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
