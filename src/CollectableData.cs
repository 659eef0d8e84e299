/*
 * Tracks collectable entries by ID, records which ones are donated, and reports to one furniture
 * object whether all of them are donated. Entries must be registered through Add before loading,
 * because loading only updates IDs that already exist; saving writes only donated entries.
 */
using System.Collections;
using System.Collections.Generic;

public class CollectableData : SavableArrayList {

    private Dictionary<string, CollectableObject> collectables = new Dictionary<string,CollectableObject>();

	FurnitureObject furnitureObject;

	public Dictionary<string, CollectableObject> Collectables { 
		get { return this.collectables; }
	}

    public int AmountDonated {
        get { return new List<CollectableObject>(this.collectables.Values).FindAll(c => c.Donated).Count; }
    }

    public bool AllDonated {
        // Returns true when no undonated entry exists, so an empty dictionary counts as all
        // donated.
        get { return new List<CollectableObject>(this.collectables.Values).Find(c => !c.Donated) == null; }
    }

    public void Add(string id, ItemCollectableData.CollectableTypes collectableType) {

        // A repeated id leaves the existing entry untouched.
        if (!this.collectables.ContainsKey(id)) {

            this.collectables.Add(id, new CollectableObject(id, collectableType));
        }
    }

    public void Add(Collectable collectable) {

        if (this.collectables.ContainsKey(collectable.ID)) {

            // An existing entry keeps its state and only gets the new Collectable reference.
            this.collectables[collectable.ID].Collectable = collectable;

        } else {

            this.collectables.Add(collectable.ID, new CollectableObject(collectable.ID, collectable));
        }
    }

    public void Add(FurnitureObject furnitureObject) {

        this.furnitureObject = furnitureObject;

        // Pushes the current completion state at once, so the furniture matches data that is
        // already loaded.
        this.UpdateCompletion();
    }

	protected override void SetList() {

		foreach (object collectable in saveData) {

			this.SetData(collectable.ToHashtable());
		}

        this.UpdateCompletion();
	}

    public void UpdateCompletion() {

        if (this.furnitureObject != null) {
            this.furnitureObject.UpdateObjects(this.AllDonated);
        }
    }

	void SetData(Hashtable _saveData) {

		// Saved records whose ID was never registered are skipped.
		if (this.collectables.ContainsKey(HashtableExtensions.Get(_saveData, "ID"))) {

			this.collectables[HashtableExtensions.Get(_saveData, "ID")].SetData(_saveData);
        }
	}

	public override ArrayList GetList() {

		// The list is cleared before rebuilding so records from earlier saves don't pile up.
		saveData.Clear();

		foreach (CollectableObject collectable in this.collectables.Values) {
			
			if (collectable.Donated) {
				saveData.Add(collectable.GetData());
			}
		}

		return base.GetList();
	}
}
