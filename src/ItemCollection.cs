/*
 * Turns off compiler warnings CS0618 (use of an obsolete member) and CS0219 (variable assigned but
 * never used) for this file.
 */
#pragma warning disable 0618, 0219

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Specializes the generic object collection for items. Stack queries read the current stage's
/// InventoryData, and each stack change updates that data before the base class's own bookkeeping.
/// Storing an outfit marks it owned. The Hashtable CreateObject sends saved entries to the
/// collection that owns their ID and restores quest stacks and the equipped state. AddListObject
/// writes those same keys, so the two methods must stay in step. Creating an equipment upgrade
/// removes the owned items it replaces and re-equips the new one if a removed item was equipped.
/// </summary>
public class ItemCollection : ObjectCollection<Item> {
	public ItemCollection( string _id, ItemSystem _system, int _maxObjects = 0, int _maxStacks = 0, bool _isStorage = false ) : base( _id, _system, _maxObjects, _maxStacks, _isStorage ) { }
	
	public override bool IsStackable( Item component ) {
		return component.CurrentStage.InventoryData.IsStackable;
	}
	
	public override bool HasStacks( Item component ) {
		return component.CurrentStage.InventoryData.HasStacks;
	}
	
	/// <summary>
	/// A non-stackable item counts as capacity 1.
	/// </summary>
	public override int NumberOfStacks( Item component ) {
		return component.CurrentStage.InventoryData.IsStackable ? component.CurrentStage.InventoryData.NumberOfStacks : 1;
	}
	
	public override int Stacks( Item component ) {
		return component.CurrentStage.InventoryData.Stacks;
	}
	
	/// <summary>
	/// For example, a stackable item with NumberOfStacks 10 and Stacks 3 leaves 7. A non-stackable
	/// item holding 1 leaves 0.
	/// </summary>
	public override int StacksLeft( Item component ) {
		return NumberOfStacks( component ) - Stacks( component );
	}
	
	/// <summary>
	/// Sums the current stack count of every stored item, not their capacities.
	/// </summary>
	public override int TotalStacks() {
		int stacks = 0;
		objects.ForEach( delegate( Item o ) {
			stacks += o.CurrentStage.InventoryData.Stacks;
		} );
		return stacks;
	}
	
	public override void AddStack( Item component ) {
		component.CurrentStage.InventoryData.AddStack();
		base.AddStack( component );
	}
	
	public override void AddStacks( Item component, int amount ) {
		component.CurrentStage.InventoryData.AddStacks( amount );
		base.AddStacks( component, amount );
	}
	
	public override void RemoveStack( Item component ) {
		component.CurrentStage.InventoryData.RemoveStack();
		base.RemoveStack( component );
	}
	
	public override void RemoveStacks( Item component, int amount ) {
		component.CurrentStage.InventoryData.RemoveStacks( amount );
		base.RemoveStacks( component, amount );
	}
	
	/// <summary>
	/// For an outfit that is not itself the resource component, the shared resource entry is marked
	/// owned as well.
	/// </summary>
	public override Item StoreObject( string id, bool fromData = false, bool updateObjective = false, Item savedComponent = null ) {
		Item item = base.StoreObject( id, fromData, updateObjective, savedComponent );
		if ( item.Data.Type == ItemData.Types.Outfit ) {
			item.CurrentStage.OutfitData.Owned = true;
			if ( !item.IsResourceComponent ) {
				item.Resource.Component.CurrentStage.OutfitData.Owned = true;
			}
		}
		return item;
	}
	
	public override Item StoreObject( Item component, bool updateObjective = false, bool removeObject = false ) {
		Item item = base.StoreObject( component, updateObjective, removeObject );
		if ( component.Data.Type == ItemData.Types.Outfit ) {
			component.CurrentStage.OutfitData.Owned = true;
			if ( !component.IsResourceComponent ) {
				component.Resource.Component.CurrentStage.OutfitData.Owned = true;
			}
		}
		// Falls back to the passed component when the base store returns null.
		return item != null ? item : component;
	}
	
	public override Item CreateObject( Hashtable data ) {
		// Asks the item system which collection owns this saved ID.
		ItemCollection collection = Manager<GameManager>.Instance.ItemSystem.GetCollection( data.Get( "ID" ), 1, false );
		if ( collection == null ) {
			return null;
		}
		else if ( collection != this && ( !isStorage || collection != Manager<GameManager>.Instance.ItemSystem.Inventory ) ) {
			return collection.CreateObject( data );
		}
		
		Item component = base.CreateObject( data );
		if ( component == null ) {
			return null;
		}
		
		// A missing QuestStacks key reads as the default 0, matching AddListObject, which writes
		// the key only when the value is positive.
		component.CurrentStage.InventoryData.QuestStacks = HandleData.StringToInt( 0, data.Get( "QuestStacks" ) );
		switch ( component.CurrentStage.InformationData.Category ) {
		case ItemInformationData.Categories.Equipment:
			break;
		case ItemInformationData.Categories.Outfit:
			component.CurrentStage.OutfitData.Owned = true;
			// Only the key's presence is checked. AddListObject writes "Equiped" only when true,
			// so presence means equipped.
			if ( data.ContainsKey( "Equiped" ) ) {
				component.CurrentStage.OutfitData.Equiped = true;
				Manager<DataManager>.Instance.PlayerData.Outfit.WearOutfitPart( component, false );
			}
			break;
		}
		return component;
	}
	
	public override Item CreateObject( string objectID, int stacks, bool fromData, bool updateObjective ) {
		bool removedEquipped = false;
		// Returns no item once the item system's maximum for this ID is reached, or when the
		// resource stage reports OwnsUpgrade.
		if ( Manager<GameManager>.Instance.ItemSystem.ReachedMaximumObjects( objectID ) || Manager<GameManager>.Instance.ItemSystem.Resources.Objects[ objectID ].Component.CurrentStage.OwnsUpgrade ) {
			return null;
		}
		else if ( Manager<GameManager>.Instance.ItemSystem.Resources.Objects[ objectID ].Component.CurrentStage.InformationData.Category == ItemInformationData.Categories.Equipment && Manager<GameManager>.Instance.ItemSystem.Resources.Objects[ objectID ].Component.CurrentStage.EquipmentData.IsUpgrade ) {
			Item upgradeComponent = Manager<GameManager>.Instance.ItemSystem.Resources.Objects[ objectID ].Component;
			// Walks the RequiredEquipmentID chain down to the first non-upgrade entry and removes
			// each owned predecessor. For example, if C requires B and B requires A, creating C
			// removes B and then A, and the walk stops at A.
			while ( upgradeComponent.CurrentStage.EquipmentData.IsUpgrade ) {
				Item replaceEquipmentComponent = objects.Find( delegate( Item i ) { return i.ID == upgradeComponent.CurrentStage.EquipmentData.RequiredEquipmentID; } );
				if ( replaceEquipmentComponent != null ) {
					if ( replaceEquipmentComponent.CurrentStage.EquipmentData.Equiped ) {
						removedEquipped = true;
					}
					replaceEquipmentComponent.RemoveObject( true, false, string.Empty, default( Vector3 ) );
				}
				upgradeComponent = Manager<GameManager>.Instance.ItemSystem.Resources.Objects[ upgradeComponent.CurrentStage.EquipmentData.RequiredEquipmentID ].Component;
			}
		}
		
		Item newComponent = base.CreateObject( objectID, stacks, fromData, updateObjective );
		
		// If any removed piece was equipped, the new item is given its appearance and equipped in
		// its place, and the player's animation is reset.
		if ( removedEquipped ) {
			Manager<GameManager>.Instance.Player.AreaIndicators.ClearIndicators();
			newComponent.CreateItemAppearence();
			newComponent.Equip( true );
			Manager<GameManager>.Instance.Player.ResetAnimation( true );
		}
		
		// Any equipment creation refreshes stamina and the equipment button for the item the
		// player has equipped.
		if ( Manager<GameManager>.Instance.ItemSystem.Resources.Objects[ objectID ].Component.CurrentStage.InformationData.Category == ItemInformationData.Categories.Equipment ) {
			Manager<DataManager>.Instance.PlayerData.Stamina.UpdateStamina();
			Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.UpdateStamina( Manager<GameManager>.Instance.Player.EquipedItem );
		}
		
		return newComponent;
	}
	
	/// <summary>
	/// Sets each item's quest stacks from the map, or 0 for IDs not in it. Items with a positive
	/// count get their quest actions cleared and rebuilt by the quest manager.
	/// </summary>
	public void UpdateQuestStacks( Dictionary<string, int> activeQuestItems ) {
		for ( int i = 0; i < objects.Count; i++ ) {
			objects[ i ].CurrentStage.InventoryData.QuestStacks = activeQuestItems.ContainsKey( objects[ i ].ID ) ? activeQuestItems[ objects[ i ].ID ] : 0;
			if ( objects[ i ].CurrentStage.InventoryData.QuestStacks.IsPositive() ) {
				objects[ i ].CurrentStage.InventoryData.QuestActions.Clear();
				Manager<QuestManager>.Instance.SetQuestActions( objects[ i ] );
			}
		}
	}
	
	public override Hashtable AddListObject( Item component ) {
		base.AddListObject( component );
		// Writes QuestStacks and Equiped only when positive or true, and the Hashtable
		// CreateObject reads them with that rule.
		component.SaveData.SetIf( "QuestStacks", component.CurrentStage.InventoryData.QuestStacks, component.CurrentStage.InventoryData.QuestStacks.IsPositive() );
		switch ( component.CurrentStage.InformationData.Category ) {
		case ItemInformationData.Categories.Equipment:
			break;
		case ItemInformationData.Categories.Outfit:
			component.SaveData.SetIf( "Equiped", component.CurrentStage.OutfitData.Equiped, component.CurrentStage.OutfitData.Equiped );
			break;
		}
		return component.SaveData;
	}
}
