using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The animation steps a piece of equipment plays while it is used.
/// </summary>
[Serializable]
public class ItemEquipmentAnimationData : ItemBaseData {
	[SerializeField]
	private	List<ItemEquipmentAnimation>	animations	= new List<ItemEquipmentAnimation>();
	
	public ItemEquipmentAnimationData() : base() { }
	
	public ItemEquipmentAnimationData( ItemEquipmentAnimationData originalData ) : base() {
		foreach ( ItemEquipmentAnimation animation in originalData.Animations ) {
			ItemEquipmentAnimation copy = new ItemEquipmentAnimation();
			copy.CopyData( animation );
			animations.Add( copy );
		}
	}
	
	public List<ItemEquipmentAnimation> Animations { get { return animations; } }
}
