using System;
using UnityEngine;

/// <summary>
/// Plantable items: a seedbox grows a crop where it is farmed.
/// </summary>
[Serializable]
public class ItemFloraData : ItemBaseData {
	public enum FloraTypes {
		Miscellaneous,
		Seedbox,
		FlowerBulb,
		Sapling
	}
	
	[SerializeField]
	private	FloraTypes	floraType;
	
	public ItemFloraData() : base() { }
	
	public ItemFloraData( ItemFloraData originalData ) : base() {
		floraType = originalData.FloraType;
	}
	
	public FloraTypes FloraType { get { return floraType; } set { floraType = value; } }
}
