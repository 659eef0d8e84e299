using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fish food: the fishes it draws and the chance (0 to 1) that a bite is one of them.
/// </summary>
[Serializable]
public class ItemFishFoodData : ItemBaseData {
	[SerializeField]
	private	float			chanceFactor	= 0.5f;
	[SerializeField]
	private	List<string>	affectedFishes	= new List<string>();
	
	public ItemFishFoodData() : base() { }
	
	public ItemFishFoodData( ItemFishFoodData originalData ) : base() {
		chanceFactor = originalData.ChanceFactor;
		affectedFishes = new List<string>( originalData.AffectedFishes );
	}
	
	public float ChanceFactor { get { return chanceFactor; } set { chanceFactor = value; } }
	public List<string> AffectedFishes { get { return affectedFishes; } }
	public int AffectedFishCount { get { return affectedFishes.Count; } }
}
