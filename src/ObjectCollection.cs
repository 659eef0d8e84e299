using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Entity list with optional limits on the number of objects and total stacks; zero means no limit.
/// The base class never stacks, and subclasses override the stack hooks.
/// </summary>
public class ObjectCollection <T> where T : Entity {

	// Private Properties
	private string id;
	private ObjectSystem<T> system;
	private int maxObjects;
	private int maxStacks;
	private System.Collections.ArrayList components = new ArrayList();
	private bool changed;
	private UIObject lastUI; // Need for inventory group.
	protected bool isStorage; // Check if ObjectCollection is Storage or Inventory

	// Protected Properties
	protected List<T> objects = new List<T>();

	public ObjectCollection(string _id, ObjectSystem<T> _system, int _maxObjects = 0, int _maxStacks = 0, bool _isStorage = false){
		id = _id;
		system = _system;
		maxObjects = _maxObjects;
		maxStacks = _maxStacks;
		isStorage = _isStorage;
	}

	// Getters / Setters
	public string ID { get{ return id; }} // The ID for ObjectCollection
	public int MaxObjects { get{ return maxObjects; } set{ maxObjects = value; }}
	public int MaxStacks { get{ return maxStacks; } set{ maxStacks = value; }}
	public List<T> Objects {get{ return objects; }} // Current collection
	public bool Changed {get{ return changed; } set{ changed = value; }}
	public UIObject LastUI {get{ return lastUI; } set{ lastUI = value; }}

	/// <summary>
	/// The return value is the last object created or stacked onto; with stacks of zero or less,
	/// one object is still made.
	/// </summary>
	public virtual T CreateObject(string objectID, int stacks = 1, bool fromData = false, bool updateObjective = true) {
		// items are only added to the overall count if they aren't from the saved data
		if (fromData) {
			updateObjective = false;
		}
		// Create and store the first item to determine wether it is stackable
		T component = StoreObject(objectID, fromData, updateObjective);
		component.Disable();

		// Finish adding the stacks in a for-loop in case the item is not stackable
		stacks--;
		for (; stacks > 0; --stacks) {
			// Non-stackable objects each get their own new entry; stackable ones add stacks onto
			// the current component.
			if (!IsStackable(component)) {
				component = StoreObject(objectID, fromData, updateObjective);
				component.Disable();
			}
			else {
				StoreObject(objectID, fromData, updateObjective, component);
			}
		}

		return component;
	}

	/// <summary>
	/// Add a component to list.
	/// </summary>
	public void Add(T component) {
		objects.Add(component);
		changed = true;
	}

	/// <summary>
	/// Remove a component from list.
	/// </summary>
	public void Remove(T component) {
		objects.Remove(component);
		changed = true;
	}

	/// <summary>
	/// Returns the first object of this type that is stackable
	/// </summary>
	/// <param name="objectID">The ID of the object to search for</param>
	/// <param name="hasStacks">If true, returns only objects with existing stacks, otherwise returns first stackable type</param>
	/// <returns>Either null or stackable type </returns>
	public T StackObject(string objectID, bool hasStacks) {
		// First match in list order; null if none.
		return objects.Find(o => o.ID == objectID && (hasStacks ? HasStacks(o) : IsStackable(o)));
	}

	/// <summary>
	/// Returns all objects of this type that are stackable
	/// </summary>
	/// <param name="objectID">The ID of the object to search for</param>
	/// <param name="hasStacks">If true, returns only objects with existing stacks, otherwise returns all stackable types</param>
	/// <returns>The list of stackable types</returns>
	public List<T> StackObjects(string objectID, bool hasStacks) {
		return objects.FindAll(o => o.ID == objectID && (hasStacks ? HasStacks(o) : IsStackable(o)));
	}

	/// <summary>
	/// Determines whether this instance is stackable.
	/// </summary>
	/// <returns>True if component can be stacked</returns>
	public virtual bool IsStackable(T component) {
		return false;
	}

	// World object stacks:

	public virtual bool HasStacks(T component) { return false; }
	public virtual int NumberOfStacks(T component) { return 0; }

	// Inventory Stacks:

	public virtual int Stacks(T component) { return 0; }
	public virtual int StacksLeft(T component) { return 0; }
	public virtual int TotalStacks() { return 0; }
	public virtual void AddStack(T component) { changed = true; }
	public virtual void AddStacks(T component, int amount) { changed = true; }
	public virtual void RemoveStack(T component) { changed = true; }
	public virtual void RemoveStacks(T component, int amount) { changed = true; }
	
	/// <summary>
	/// Stores the object.
	/// </summary>
	public virtual T StoreObject(string objectID, bool fromData = false, bool updateObjective = true, T savedComponent = null) {
		// Without a given component, it reuses the first stackable one with the same ID; otherwise
		// it creates a new object through the system.
		T component = savedComponent ?? StackObject(objectID, false);

		// If component does not exist in inventory, then add it. Otherwise add a stack.
		if (component == null) {
			component = system.CreateObject(objectID, fromData);
			Add(component);
		}
		else {
			AddStack(component); // For stackable purposes
		}

		// Update any objectives.
		if (updateObjective) {
			Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Collect, Objective.UpdateTypes.Add, component);
			Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.Collect, DailyChallengeObjective.UpdateTypes.Add, 1, component);
		}

		return component;
	}

	/// <summary>
	/// Stores the object into the correct ObjectCollection.
	/// </summary>
	public virtual T StoreObject(T component, bool updateObjective = true, bool removeObject = false) {
		T existingComponent = StackObject(component.ID, false);

		// If component does not exist in inventory, then add it. Otherwise add a stack.
		if (existingComponent == null) {
			Add(component);
		}
		else {
			AddStack(existingComponent);
			// With removeObject, the object just merged into an existing stack is removed from the
			// world.
			if (removeObject && existingComponent != component) { component.RemoveObject(true, false); }
		}

		// Update any objectives.
		if (updateObjective) {
			Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Collect, Objective.UpdateTypes.Add, component);
			Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.Collect, DailyChallengeObjective.UpdateTypes.Add, 1, component);
		}

		// Returns the object that now holds the stack, which may not be the one passed in.
		return (existingComponent != null) ? existingComponent : component;
	}

	/// <summary>
	/// Removes the object.
	/// </summary>
	public virtual bool RemoveObject(T component, int stacks = 1, bool updateObjective = true) {
		// Returns true once any pass removed the whole object instead of a stack.
		bool removed = false;

		// Loop multiple times to stack remove the object if needed
		for (; stacks > 0; --stacks) {
			T stackableComponent = StackObject(component.ID, true);
			if (stackableComponent == null) {
				// Removes the passed component when no stacked copy exists, even if it is not in
				// the list.
				Remove(component); // Remove the object from inventory
				removed = true;
			}
			else {
				RemoveStack(stackableComponent); // For stackable purposes
			}

			// Update any objectives.
			if (updateObjective) {
				// One objective update per stack removed.
				Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Collect, Objective.UpdateTypes.Remove, component);
				Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.Collect, DailyChallengeObjective.UpdateTypes.Remove, 1, component);
			}
		}
		return removed;
	}

	/// <summary>
	/// Determines whether inventory will reach max given a bulk add and prompt user to remove unnessesary objects.
	/// This is called when picking up a collection.
	/// </summary>
	public bool ReachedMax(Dictionary<string, int> _components, string _idToCheck) {
		// A maxObjects of zero means no object limit, and the stack limit is not checked either.
		if (maxObjects == 0) { return false; }

		// Check if need to temporarily add id (we do because we havent confirmed add to inventory)
		if (_components.ContainsKey(_idToCheck)) {
			_components[_idToCheck] ++;
		} else {
			_components.Add(_idToCheck, 1);
		}

		// Count number of this type we currently have, if stored with another object remove
		int _objectCount = objects.Count;
		foreach (KeyValuePair<string, int> _pair in _components) {
			_objectCount = GetObjectCount(_objectCount, _pair.Key, _pair.Value);
		}

		// Check and remove temp _id if needed
		_components[_idToCheck] --;
		if (_components[_idToCheck] == 0) { _components.Remove(_idToCheck); }

		// Return if reached inventory limit
		return _objectCount > maxObjects;
	}

	/// <summary>
	/// Determines whether inventory will reach max given a single add and prompt user to remove unnessesary objects.
	/// This is called when picking up a single item instead of collection.
	/// </summary>
	public bool ReachedMax(string objectID, int stacks = 1) {
		// The stack limit is checked first: 8 stacks held, 3 more and a max of 10 is over.
		if (maxStacks > 0 && TotalStacks() + stacks > maxStacks) { return true; }
		if (maxObjects == 0) { return false; }

		// Count number of this type we currently have
		int _objectCount = GetObjectCount(objects.Count, objectID, stacks);

		// Return if reached inventory limit
		return _objectCount > maxObjects;
	}

	/// <summary>
	/// Recursively goes through loop for each new object of type alloted by stack limit
	/// </summary>
	private int GetObjectCount(int objectCount, string objectID, int stacks) {
		List<T> components = StackObjects(objectID, false);
		foreach (T component in components) {
			stacks -= StacksLeft(component);
			if (stacks <= 0) { break; }
		}

		// If NumberOfStacks is zero or less, as in the base class, each new object holds one stack.
		while (stacks > 0) {
			objectCount ++;
			T temp = Manager<GameManager>.Instance.ItemSystem.Resources.Objects[objectID].Component as T;
			stacks -= Mathf.Max(1, NumberOfStacks(temp));
		}

		return objectCount;
	}

	/// <summary>
	/// Reacheds inventory max message.
	/// </summary>
	public virtual void ReachedMaxMessage(FeedbackMessage.MessageTypes messageType, int stacks = 0) {
		// Object Limit
		if (objects.Count >= maxObjects) {
			FeedbackMessage _message = (FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage");
			_message.UpdateMessage(messageType);
			Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
		}
		// Stack Limit
		else if (maxStacks > 0 && stacks > 0) {
			int amount = TotalStacks() + stacks - maxStacks;
			FeedbackMessage _message = (FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage");
			_message.UpdateMessage(messageType, amount);
			Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
		}
	}

	// Saving:

	/// <summary>
	/// This is used by the save game file.
	/// </summary>
	public virtual T CreateObject(Hashtable data) {
		// Stacks default to 1, and fromData is true so objectives are skipped.
		return CreateObject(data.Get("ID"), HandleData.StringToInt(1, data.Get("Stacks")), true, true);
	}

	/// <summary>
	/// The stored list is the one GetList clears and refills later.
	/// </summary>
	public virtual void SetList(System.Collections.ArrayList _components){
		components = _components;
		if (components.IsFilled()) {
			foreach (object component in components) {
				CreateObject(component.ToHashtable());
			}
		}
	}

	public virtual void GetData(Hashtable data){
		data.Set(id, GetList());
	}

	public virtual System.Collections.ArrayList GetList() {
		// The same ArrayList is cleared and refilled on each call.
		components.Clear();
		for (int i = 0; i < objects.Count; ++i) {
			components.Add(AddListObject(objects[i]));
		}
		return components;
	}

	public virtual Hashtable AddListObject(T component) {
		component.SaveData.Set("ID", component.ID);
		// Stacks are saved only above 1, since loading assumes 1 when the entry is missing.
		component.SaveData.SetIf("Stacks", Stacks(component), (Stacks(component) > 1));
		return component.SaveData;
	}
}
