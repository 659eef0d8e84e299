using System.Collections;

/// <summary>
/// Base for plain data objects that save themselves as one Hashtable: SetData keeps the loaded
/// table and lets the subclass read it, GetData hands back the table the subclass filled.
/// </summary>
public class SavableHashtable {
	protected Hashtable saveData = new Hashtable();

	#region SaveData
	/// <summary>
	/// Keeps the loaded table, then lets the subclass read it; a null table still reaches the
	/// subclass (so it can rebuild itself) and is replaced by an empty one for the next save.
	/// </summary>
	public virtual void SetData(Hashtable _saveData) {
		saveData = _saveData;
		SetData();

		if(saveData == null) {
			saveData = new Hashtable();
		}
	}

	protected virtual void SetData() {
	}

	public virtual Hashtable GetData() {
		return saveData;
	}

	/// <summary>
	/// Puts the table into data under the class name; empty tables are not written.
	/// </summary>
	public virtual void GetData(Hashtable data) {
		Hashtable table = GetData();
		if(table.IsFilled()) {
			data.Set(GetType().Name, table);
		}
	}
	#endregion
}
