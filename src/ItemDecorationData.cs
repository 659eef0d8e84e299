/*
 * Holds the decoration subtype of an item. Only Furniture carries nested ItemFurnitureData, which
 * the copy constructor, GetInactiveItem, AddCategory and Optimize all treat as present only for
 * that type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemDecorationData : ItemBaseData {
	public enum DecorationTypes {
		Miscellaneous,
		Furniture,
		Lamp,
		Fence,
		Plant,
		Floor,
		Wallpaper
	}
	
	[SerializeField]
	private	DecorationTypes		decorationType;
	[SerializeField]
	private	ItemFurnitureData	furnitureData;
	
	public ItemDecorationData() : base() { }

	/// <summary>
	/// Deep-copies the furniture data only for Furniture; other types leave the copy's
	/// furnitureData null.
	/// </summary>
	public ItemDecorationData( ItemDecorationData originalData ) : base() {
		decorationType = originalData.DecorationType;
		if ( decorationType == DecorationTypes.Furniture ) {
			furnitureData = new ItemFurnitureData( originalData.FurnitureData );
		}
	}
	
	public DecorationTypes DecorationType { get { return decorationType; } set { decorationType = value; } }
	public ItemFurnitureData FurnitureData { get { return furnitureData; } }
	/// <summary>
	/// Only Floor and Wallpaper count as deployable.
	/// </summary>
	public bool Deployable { get { return decorationType == DecorationTypes.Floor || decorationType == DecorationTypes.Wallpaper; } }
	
	public Item GetInactiveItem {
		get {
			switch ( decorationType ) {
			case DecorationTypes.Fence:
				return ( (ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources ).GetItem( "FENCE_WOOD_MIDDLE" );
			case DecorationTypes.Plant:
				return ( (ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources ).GetItem( "ALOE_IN_POT" );
			case DecorationTypes.Furniture:
				// Lets the furniture data pick its own item first. If that returns null, it falls
				// back to the same item used for Miscellaneous.
				return furnitureData.GetInactiveItem ?? ( (ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources ).GetItem( "PILLOW_JAPANESE_RED" );
			case DecorationTypes.Miscellaneous:
				return ( (ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources ).GetItem( "PILLOW_JAPANESE_RED" );
			case DecorationTypes.Lamp:
				return ( (ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources ).GetItem( "LAMP_FRENCH" );
			case DecorationTypes.Floor:
				return ( (ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources ).GetItem( "FLOOR_BLUE_CHECKER" );
			case DecorationTypes.Wallpaper:
				return ( (ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources ).GetItem( "WALLPAPER_BAMBOO" );
			default:
				return null;
			}
		}
	}
	
	/// <summary>
	/// Appends the category levels in the same order ItemCategoryData.GetCategories uses. The
	/// furniture type follows only for Furniture.
	/// </summary>
	public void AddCategory( List<string> list ) {
		list.Add( decorationType.ToString() );
		if ( decorationType == DecorationTypes.Furniture ) {
			list.Add( furnitureData.FurnitureType.ToString() );
		}
	}
	
	/// <summary>
	/// For types other than Furniture, passes the furniture field by reference to the generic
	/// Optimize helper before the base optimization runs.
	/// </summary>
	public override void Optimize() {
		if ( decorationType != DecorationTypes.Furniture ) {
			this.Optimize<ItemFurnitureData>( ref furnitureData );
		}
		base.Optimize();
	}
}
