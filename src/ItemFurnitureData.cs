using System;
using UnityEngine;

/// <summary>
/// Furniture: its kind, and whether it is a cabinet that stores items.
/// </summary>
[Serializable]
public class ItemFurnitureData : ItemBaseData {
	public enum FurnitureTypes {
		Miscellaneous,
		Bed,
		Chair,
		Table,
		Cabinet,
		Carpet
	}
	
	[SerializeField]
	private	FurnitureTypes	furnitureType;
	[SerializeField]
	private	bool			isStorage;
	
	public ItemFurnitureData() : base() { }
	
	public ItemFurnitureData( ItemFurnitureData originalData ) : base() {
		furnitureType = originalData.FurnitureType;
		isStorage = originalData.IsStorage;
	}
	
	public FurnitureTypes FurnitureType { get { return furnitureType; } set { furnitureType = value; } }
	public bool IsStorage { get { return isStorage; } set { isStorage = value; } }
	
	/// <summary>
	/// Placeholder item shown for this furniture type; null for types without one, so the
	/// decoration falls back to its own default.
	/// </summary>
	public Item GetInactiveItem {
		get {
			switch ( furnitureType ) {
			case FurnitureTypes.Bed:
				return ( (ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources ).GetItem( "BED_BLUE_HEADBOARD" );
			default:
				return null;
			}
		}
	}
}
