/*
 * Stores the clothing subtype of an outfit item and maps each subtype to a fixed representative
 * item from the item system's resources.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemClothingData : ItemBaseData {
	public enum ClothingTypes {
		Shirt,
		Dress
	}
	
	[SerializeField]
	private	ClothingTypes	clothingType;
	
	public ItemClothingData() : base() { }
	
	/// <summary>
	/// Copies only the subtype; the base part is freshly constructed.
	/// </summary>
	public ItemClothingData( ItemClothingData originalData ) : base() {
		clothingType = originalData.ClothingType;
	}
	
	public ClothingTypes ClothingType { get { return clothingType; } set { clothingType = value; } }
	
	/// <summary>
	/// Each subtype looks up one hard-coded resource ID. Values outside the enum return null.
	/// </summary>
	public Item GetInactiveItem {
		get {
			switch ( clothingType ) {
			case ClothingTypes.Shirt:
				return ( (ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources ).GetItem( "CLOTHING_M_WHITEFLOWERSAZURE" );
			case ClothingTypes.Dress:
				return ( (ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources ).GetItem( "CLOTHING_F_LADYEVENINGDRESS" );
			default:
				return null;
			}
		}
	}
}
