/*
 * Tracks whether one collectable has been donated and keeps an attached Collectable's shown state
 * in step with that flag. Donate and SetData change the flag and toggle the view. GetData writes
 * the ID into saveData, while SetData reads the flag from its "Donated" entry.
 */
using UnityEngine;
using System.Collections;

public class CollectableObject : SavableHashtable {

	// Private Properties
	private bool donated;
	private Collectable collectable;
	private string id = string.Empty;
	private ItemCollectableData.CollectableTypes collectableType = ItemCollectableData.CollectableTypes.Bug;

	public CollectableObject(string id, ItemCollectableData.CollectableTypes collectableType){
		this.id = id;
		this.collectableType = collectableType;
	}

	/// <summary>
	/// Leaves collectableType at its Bug default, so Donate reports Bug for objects built here.
	/// </summary>
	public CollectableObject(string id, Collectable collectable){
		this.id = id;
		this.collectable = collectable;
	}

	// Getters / Setters
	public string ID {get{ return id; }}
	public ItemCollectableData.CollectableTypes CollectableType {get{ return collectableType; }}
	public bool Donated {get{ return donated; }}
	/// <summary>
	/// Applies the current flag at once, so a view attached after loading or donating matches it.
	/// </summary>
	public Collectable Collectable {set{ collectable = value; collectable.Toggle(donated); }} // Handles change during run-time

	/// <summary>
	/// Marks collectable as donated.
	/// </summary>
	public void Donate() {
		donated = true;
		// The achievement is reported with the collectable's type, given at construction.
		Manager<AchievementsManager>.Instance.HandleDonateAchievement(collectableType, false);
		if (collectable != null) { collectable.Toggle(donated); }
	}

	protected override void SetData () {
		
		// Donated:
		donated = HandleData.StringToBool(true, HashtableExtensions.Get(saveData, "Donated"));
		if (collectable != null) { collectable.Toggle(donated); }
	}

	public override Hashtable GetData () {

		// ID:
		HashtableExtensions.Set(saveData, "ID", ID);
		return saveData;
	}
}
