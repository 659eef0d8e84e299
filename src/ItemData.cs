/*
 * Defines an item: its type, ID, entity property and an ordered list of stages. Most queries go
 * through SelectedStage, which indexes stages by selectedStageIndex. Collection maps the type to
 * one of the item system's collections. Initialize guarantees at least one stage, so index 0 is
 * valid after it runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemData : ItemBaseData {
	public enum Types {
		Inventory,
		Outfit,
		Resource,
		Equipment,
		Invisible
	}
	
	[SerializeField]
	private	Types						type;
	[SerializeField]
	private	int							selectedStageIndex;
	[SerializeField]
	private	string						id				= string.Empty;
	[SerializeField]
	private	Entity.Properties			property		= Entity.Properties.PickUp;
	[SerializeField]
	private	List<ItemStageData>			stages			= new List<ItemStageData>();
	
	public ItemData() { }
	
	public Types Type { get { return type; } set { type = value; } }
	public string ID { get { return id; } set { id = value; } }
	public Entity.Properties Property { get { return property; } set { property = value; } }
	public List<ItemStageData> Stages { get { return stages; } }
	public int SelectedStageIndex { get { return selectedStageIndex; } set { selectedStageIndex = value; } }
	/// <summary>
	/// Indexes the list directly, so selectedStageIndex must lie within stages.
	/// </summary>
	public ItemStageData SelectedStage { get { return stages[ selectedStageIndex ]; } }
	
	public bool IsPurchasable( bool handleUpgrades = false, bool handleLevelRequired = false, bool handleSubscription = true, bool ignoreUnlocked = false ) {
		return SelectedStage.IsPurchasable( id, handleUpgrades, handleLevelRequired, handleSubscription, ignoreUnlocked );
	}
	
	public bool IsValidDynamicReward( int maxPearlPrice = 0, int maxGemPrice = 0 ) {
		return SelectedStage.IsValidDynamicReward( id, maxPearlPrice, maxGemPrice );
	}
	
	public bool IsValidDynamicChallengeReward( int[] gemPrices, int[] pearlPrices ) {
		return SelectedStage.IsValidDynamicChallengeReward( id, gemPrices, pearlPrices );
	}
	
	/// <summary>
	/// True for Garbage items in the inventory, or for inventory and outfit items that are
	/// purchasable when the level requirement is also checked.
	/// </summary>
	public bool IsCollectable {
		get {
			return ( type == Types.Inventory && SelectedStage.InformationData.Category == ItemInformationData.Categories.Garbage ) || ( ( type == Types.Inventory || type == Types.Outfit ) && IsPurchasable( false, true, true, false ) );
		}
	}
	
	public bool IsBadge {
		get {
			return SelectedStage.InformationData.Category == ItemInformationData.Categories.Collectable && SelectedStage.InformationData.CollectableData.CollectableType == ItemCollectableData.CollectableTypes.Badge;
		}
	}

	/// <summary>
	/// Requires a positive effective stack count, the Collectable category and an entry not yet
	/// donated in the museum record for its type and ID. A Squirrel NPC accepts every collectable
	/// except badges, and a Corgi accepts only badges.
	/// </summary>
	public bool IsDonatable( NPC.NPCType npcType ) {
		return SelectedStage.InventoryData.EffectiveStacks().IsPositive() && SelectedStage.InformationData.Category == ItemInformationData.Categories.Collectable && !Manager<GameManager>.Instance.MuseumSystem.Collectables[ SelectedStage.CollectableData.CollectableType ].Collectables[ id ].Donated
			&& ( ( npcType == NPC.NPCType.Squirrel && SelectedStage.InformationData.CollectableData.CollectableType != ItemCollectableData.CollectableTypes.Badge ) || ( npcType == NPC.NPCType.Corgi && SelectedStage.InformationData.CollectableData.CollectableType == ItemCollectableData.CollectableTypes.Badge ) );
	}
	
	/// <summary>
	/// Returns null for values outside the enum.
	/// </summary>
	public ItemCollection Collection {
		get {
			switch ( type ) {
			case Types.Inventory:
				return Manager<GameManager>.Instance.ItemSystem.Inventory;
			case Types.Outfit:
				return Manager<GameManager>.Instance.ItemSystem.Outfits;
			case Types.Resource:
				return Manager<GameManager>.Instance.ItemSystem.Silo;
			case Types.Equipment:
				return Manager<GameManager>.Instance.ItemSystem.Equipment;
			case Types.Invisible:
				return Manager<GameManager>.Instance.ItemSystem.Invisible;
			default:
				return null;
			}
		}
	}
	
	public override void Initialize() {
		if ( stages.IsEmpty() ) {
			stages.Add( new ItemStageData() );
		}
	}
	
	public override void Optimize() {
		for ( int i = 0; i < stages.Count; i++ ) {
			stages[ i ].Optimize();
		}
		base.Optimize();
	}
	
	/// <summary>
	/// Copies type, ID and property; selectedStageIndex is not copied. The stage list is passed the
	/// source's count through its Update helper, then each stage copies the source stage at the
	/// same index.
	/// </summary>
	public void CopyData( ItemData originalData ) {
		type = originalData.Type;
		id = originalData.ID;
		property = originalData.Property;
		stages.Update( originalData.Stages.Count, null );
		for ( int i = 0; i < stages.Count; i++ ) {
			stages[ i ].CopyData( originalData.Stages[ i ] );
		}
	}
}
