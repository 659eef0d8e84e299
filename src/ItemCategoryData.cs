/*
 * Describes an item category pattern as a comma-separated path of up to three levels: category, a
 * first-level type, and for Decoration or Outfit a second-level type. The string constructor
 * parses such a path, and Path and GetCategories turn the fields back into one. The two IsMatch
 * overloads test another category, or an item's current stage, against the pattern. The
 * firstSpecific and secondSpecific flags record how many levels the path gave, so a shorter path
 * matches more items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemCategoryData : BaseClass {
	[SerializeField]
	private ItemInformationData.Categories category;
	[SerializeField]
	private ItemCollectableData.CollectableTypes collectableType;
	[SerializeField]
	private ItemOutfitData.OutfitTypes outfitType;
	[SerializeField]
	private ItemClothingData.ClothingTypes clothingType;
	[SerializeField]
	private ItemDecorationData.DecorationTypes decorationType;
	[SerializeField]
	private ItemFurnitureData.FurnitureTypes furnitureType;
	[SerializeField]
	private ItemFloraData.FloraTypes floraType;
	[SerializeField]
	private ItemConsumptionData.ConsumptionTypes consumptionType;
	/// <summary>
	/// When false, the pattern gave only a category and matches any item in it; the parameterless
	/// constructor leaves it true.
	/// </summary>
	[SerializeField]
	private	bool	firstSpecific	= true;
	/// <summary>
	/// When false, no second-level type was given, so any furniture or clothing subtype matches. It
	/// is read only for Decoration and Outfit.
	/// </summary>
	[SerializeField]
	private	bool	secondSpecific	= true;
	
	public ItemCategoryData() { }
	
	/// <summary>
	/// Splits on commas and takes one token per level. For example, "Outfit,Clothing,Dress" sets
	/// category Outfit, outfitType Clothing and clothingType Dress, and keeps both flags true.
	/// "Outfit,Headgear" clears secondSpecific, and "Outfit" alone clears firstSpecific.
	/// </summary>
	public ItemCategoryData( string path ) {
		List<string> categories = new List<string>( path.Split( new char[]{ ',' } ) );
		if ( categories.IsFilled() ) {
			// Each StringToEnum call here is given a per-enum default as its first argument.
			category = HandleData.StringToEnum( ItemInformationData.Categories.Miscellaneous, categories[ 0 ] );
			// Removing the consumed token keeps the next level at index 0.
			categories.RemoveAt ( 0 );
			if ( categories.IsFilled() ) {
				switch ( category ) {
				case ItemInformationData.Categories.Decoration:
					decorationType = HandleData.StringToEnum( ItemDecorationData.DecorationTypes.Miscellaneous, categories[ 0 ] );
					categories.RemoveAt ( 0 );
					if ( categories.IsFilled() ) {
						furnitureType = HandleData.StringToEnum( ItemFurnitureData.FurnitureTypes.Miscellaneous, categories[ 0 ] );
					}
					else {
						secondSpecific = false;
					}
					break;
				case ItemInformationData.Categories.Outfit:
					outfitType = HandleData.StringToEnum( ItemOutfitData.OutfitTypes.Headgear, categories[ 0 ] );
					categories.RemoveAt ( 0 );
					if ( categories.IsFilled() ) {
						clothingType = HandleData.StringToEnum( ItemClothingData.ClothingTypes.Shirt, categories[ 0 ] );
					}
					else {
						secondSpecific = false;
					}
					break;
				// Collectable, Consumption and Flora have one type level only, so any token after
				// it is ignored and secondSpecific stays true.
				case ItemInformationData.Categories.Collectable:
					collectableType = HandleData.StringToEnum( ItemCollectableData.CollectableTypes.Fish, categories[ 0 ] );
					break;
				case ItemInformationData.Categories.Consumption:
					consumptionType = HandleData.StringToEnum( ItemConsumptionData.ConsumptionTypes.Miscellaneous, categories[ 0 ] );
					break;
				case ItemInformationData.Categories.Flora:
					floraType = HandleData.StringToEnum( ItemFloraData.FloraTypes.Miscellaneous, categories[ 0 ] );
					break;
				}
			}
			else {
				firstSpecific = false;
			}
		}
	}
	
	public ItemInformationData.Categories Category { get { return category; } set { category = value; } }
	public ItemCollectableData.CollectableTypes CollectableType { get { return collectableType; } set { collectableType = value; } }
	public ItemOutfitData.OutfitTypes OutfitType { get { return outfitType; } set { outfitType = value; } }
	public ItemClothingData.ClothingTypes ClothingType { get { return clothingType; } set { clothingType = value; } }
	public ItemDecorationData.DecorationTypes DecorationType { get { return decorationType; } set { decorationType = value; } }
	public ItemFurnitureData.FurnitureTypes FurnitureType { get { return furnitureType; } set { furnitureType = value; } }
	public ItemFloraData.FloraTypes FloraType { get { return floraType; } set { floraType = value; } }
	public ItemConsumptionData.ConsumptionTypes ConsumptionType { get { return consumptionType; } set { consumptionType = value; } }
	
	/// <summary>
	/// The flags of this instance decide how strict the test is, and the argument is treated as a
	/// concrete category. For example, a pattern parsed from "Outfit,Clothing" matches an
	/// Outfit/Clothing argument with any clothingType. A pattern from "Outfit,Clothing,Dress" needs
	/// clothingType Dress.
	/// </summary>
	public bool IsMatch( ItemCategoryData itemCategoryData ) {
		if ( category != itemCategoryData.Category ) {
			return false;
		}
		
		switch ( itemCategoryData.Category ) {
		case ItemInformationData.Categories.Decoration:
			// The furniture level is compared only when the argument's decoration type is
			// Furniture. Other decoration types match on decorationType alone.
			return !firstSpecific || ( decorationType == itemCategoryData.DecorationType && ( !secondSpecific || itemCategoryData.DecorationType != ItemDecorationData.DecorationTypes.Furniture || furnitureType == itemCategoryData.FurnitureType ) );
		case ItemInformationData.Categories.Outfit:
			return !firstSpecific || ( outfitType == itemCategoryData.OutfitType && ( !secondSpecific || itemCategoryData.OutfitType != ItemOutfitData.OutfitTypes.Clothing || clothingType == itemCategoryData.ClothingType ) );
		case ItemInformationData.Categories.Collectable:
			return !firstSpecific || collectableType == itemCategoryData.CollectableType;
		case ItemInformationData.Categories.Consumption:
			return !firstSpecific || consumptionType == itemCategoryData.ConsumptionType;
		case ItemInformationData.Categories.Flora:
			return !firstSpecific || floraType == itemCategoryData.FloraType;
		default:
			// Reached for categories without sub-levels, which have already passed the category
			// check above.
			return category == itemCategoryData.Category;
		}
	}
	
	/// <summary>
	/// Follows the same rules as the overload above, but reads the types from the item's current
	/// stage data, including its nested furniture and clothing data.
	/// </summary>
	public bool IsMatch( Item item ) {
		if ( category != item.CurrentStage.InformationData.Category ) {
			return false;
		}
		
		switch ( item.CurrentStage.InformationData.Category ) {
		case ItemInformationData.Categories.Decoration:
			return !firstSpecific || ( decorationType == item.CurrentStage.DecorationData.DecorationType && ( !secondSpecific || item.CurrentStage.DecorationData.DecorationType != ItemDecorationData.DecorationTypes.Furniture || furnitureType == item.CurrentStage.DecorationData.FurnitureData.FurnitureType ) );
		case ItemInformationData.Categories.Outfit:
			return !firstSpecific || ( outfitType == item.CurrentStage.OutfitData.OutfitType && ( !secondSpecific || item.CurrentStage.OutfitData.OutfitType != ItemOutfitData.OutfitTypes.Clothing || clothingType == item.CurrentStage.OutfitData.ClothingData.ClothingType ) );
		case ItemInformationData.Categories.Collectable:
			return !firstSpecific || collectableType == item.CurrentStage.CollectableData.CollectableType;
		case ItemInformationData.Categories.Consumption:
			return !firstSpecific || consumptionType == item.CurrentStage.ConsumptionData.ConsumptionType;
		case ItemInformationData.Categories.Flora:
			return !firstSpecific || floraType == item.CurrentStage.FloraData.FloraType;
		default:
			return category == item.CurrentStage.InformationData.Category;
		}
	}
	
	/// <summary>
	/// Joins the GetCategories entries with commas, so the result has the form the string
	/// constructor parses, for example "Outfit,Clothing,Dress". The loop uses up the new list that
	/// GetCategories builds on each call.
	/// </summary>
	public string Path {
		get {
			string path = string.Empty;
			List<string> list = GetCategories();
			while ( list.IsFilled() ) {
				path += ( string.IsNullOrEmpty( path ) ? string.Empty : "," ) + list[ 0 ];
				list.RemoveAt ( 0 );
			}
			return path;
		}
	}
	
	/// <summary>
	/// Always starts with the category name. The first-level type is added only when firstSpecific
	/// is set, and the second-level type only when secondSpecific is set and the first level is
	/// Furniture or Clothing.
	/// </summary>
	public List<string> GetCategories() {
		List<string> list;
		
		list = new List<string>() { category.ToString() };
		if ( firstSpecific ) {
			switch ( category ) {
			case ItemInformationData.Categories.Decoration:
				list.Add( decorationType.ToString() );
				if ( secondSpecific && decorationType == ItemDecorationData.DecorationTypes.Furniture ) {
					list.Add( furnitureType.ToString() );
				}
				break;
			case ItemInformationData.Categories.Outfit:
				list.Add( outfitType.ToString() );
				if ( secondSpecific && outfitType == ItemOutfitData.OutfitTypes.Clothing ) {
					list.Add( clothingType.ToString() );
				}
				break;
			case ItemInformationData.Categories.Collectable:
				list.Add( collectableType.ToString() );
				break;
			case ItemInformationData.Categories.Consumption:
				list.Add( consumptionType.ToString() );
				break;
			case ItemInformationData.Categories.Flora:
				list.Add( floraType.ToString() );
				break;
			}
		}
		return list;
	}
}
