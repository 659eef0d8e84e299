/*
 * Shows one set of child objects while a collection is incomplete and another once it is complete.
 * On Awake it registers itself with the museum system under its collectable type, and that system
 * can then call UpdateObjects.
 */
using UnityEngine;
using System.Collections.Generic;

public class FurnitureObject : MonoBehaviour {

	// Serializables
	[SerializeField] private ItemCollectableData.CollectableTypes collectableType = ItemCollectableData.CollectableTypes.Badge;
	[SerializeField] private List<GameObject> collectionIncomplete = new List<GameObject>();
	[SerializeField] private List<GameObject> collectionComplete = new List<GameObject>();

	public void UpdateObjects(bool collectionCompleted){
		collectionIncomplete.HandleAction(c => c.SetActive(!collectionCompleted));
		collectionComplete.HandleAction(c => c.SetActive(collectionCompleted));
	}
	
	// Automatically add itself to the MuseumSystem for referencing and updating
	void Awake(){ Manager<GameManager>.Instance.MuseumSystem.Add(collectableType, this); }
}
