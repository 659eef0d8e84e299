using System.Collections;
using UnityEngine;

/// <summary>
/// Base for game systems (components on the GameManager) that save their state as one Hashtable,
/// stored in the save file under the system's class name.
/// </summary>
public class SavableHashtableSystem : MonoBehaviour {
	protected Hashtable saveData = new Hashtable();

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

	/// <summary>
	/// Empty tables are not written to the save file.
	/// </summary>
	public virtual void GetData(Hashtable data) {
		if(saveData.IsFilled()) {
			data.Set(GetType().Name, saveData);
		}
	}
	#endregion
}
