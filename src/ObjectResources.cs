using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every prefab of one object type found under Resources/Prefabs/&lt;folder&gt;, keyed by the
/// object's ID. Each prefab gets a resource component: a copy parked under an inactive holder, so
/// it never wakes up or updates, and callers can read its data (and mark run-time state on it)
/// without touching the prefab the world copies are made from.
/// </summary>
public class ObjectResources<T> where T : Entity {
	protected string folder;
	protected Dictionary<string, ObjectResourceData<T>> objects = new Dictionary<string, ObjectResourceData<T>>();
	protected Transform holder;

	public ObjectResources(string _folder) {
		folder = _folder;
		Load();
	}

	public Dictionary<string, ObjectResourceData<T>> Objects { get { return objects; } }

	/// <summary>
	/// Loads every prefab of the folder that carries a T; a later prefab with an ID already loaded
	/// replaces the earlier one.
	/// </summary>
	protected void Load() {
		GameObject holderObject = new GameObject("[Resources] " + folder);
		holderObject.SetActive(false);
		holder = holderObject.transform;

		foreach(GameObject prefab in Resources.LoadAll<GameObject>("Prefabs/" + folder)) {
			if(prefab.GetComponent<T>() == null) {
				continue;
			}

			T component = ((GameObject)Object.Instantiate(prefab, holder)).GetComponent<T>();
			component.name = prefab.name;
			objects.Set(component.ID, CreateData(prefab, component));
		}
	}

	protected virtual ObjectResourceData<T> CreateData(GameObject prefab, T component) {
		return new ObjectResourceData<T>(prefab, component);
	}
}
