/*
 * Holds an achievement's id and an unlocked flag that Unlock sets and the write-only Achieved
 * property can set or clear.
 */
using UnityEngine;

public class Achievement 
{
	#region Member Variables
	private string id;
	private bool achieved;
	#endregion
	
	#region Member Properties
	public string Id { get { return id; } }

	public bool Achieved {
		set { achieved = value; }
	}
	#endregion

	#region Constructors
	public Achievement (string id) {
		this.id = id;
	}
	#endregion
	
	#region Methods
	public void Unlock () {
		if (!achieved) {
			achieved = true;
		}
	}
	#endregion
}
