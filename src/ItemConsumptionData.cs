/*
 * Holds the consumable subtype of an item. Fish food carries nested ItemFishFoodData, Fruit is the
 * only growable type, and some subtypes map to a fixed representative resource item.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemConsumptionData : ItemBaseData {
	public enum ConsumptionTypes {
		Miscellaneous,
		FishFood,
		PuzzlePiece,
		Fruit
	}
	
	[SerializeField]
	private	ConsumptionTypes	consumptionType;
	[SerializeField]
	private	ItemFishFoodData	fishFoodData;
	
	public ItemConsumptionData() : base() { }
	
	/// <summary>
	/// Deep-copies the fish-food data only for FishFood; other types leave the copy's fishFoodData
	/// null.
	/// </summary>
	public ItemConsumptionData( ItemConsumptionData originalData ) : base() {
		consumptionType = originalData.ConsumptionType;
		if ( consumptionType == ConsumptionTypes.FishFood ) {
			fishFoodData = new ItemFishFoodData( originalData.FishFoodData );
		}
	}
	
	public ConsumptionTypes ConsumptionType { get { return consumptionType; } set { consumptionType = value; } }
	public ItemFishFoodData FishFoodData { get { return fishFoodData; } }
	public bool Growable { get { return consumptionType == ConsumptionTypes.Fruit; } }
	
	/// <summary>
	/// FishFood and Fruit each look up one hard-coded resource ID. Miscellaneous, PuzzlePiece and
	/// any other value return null.
	/// </summary>
	public Item GetInactiveItem {
		get {
			switch ( consumptionType ) {
			case ConsumptionTypes.FishFood:
				return ( (ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources ).GetItem( "FISH_FOOD_BASIC" );
			case ConsumptionTypes.Fruit:
				return ( (ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources ).GetItem( "PEACH" );
			default:
				return null;
			}
		}
	}
	
	/// <summary>
	/// For types other than FishFood, passes the fish-food field by reference to the generic
	/// Optimize helper before the base optimization runs.
	/// </summary>
	public override void Optimize() {
		if ( consumptionType != ConsumptionTypes.FishFood ) {
			this.Optimize<ItemFishFoodData>( ref fishFoodData );
		}
		base.Optimize();
	}
}
