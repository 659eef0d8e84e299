/*
 * Holds collectable settings: the subtype, the size range and the XP. Alongside these it keeps
 * runtime state, length and isSpawned, which Unity does not serialize because those private fields
 * lack SerializeField.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemCollectableData : ItemBaseData {
	public enum CollectableTypes {
		Fish,
		Bug,
		Shell,
		Badge,
		Jellyfish
	}
	
	[SerializeField]
	private	CollectableTypes	collectableType;
	[SerializeField]
	private	Vector2				sizeRange	= new Vector2( 1.0f, 1.0f );
	[SerializeField]
	private	int					xp;
	private	float				length;
	private	bool				isSpawned;
	
	public ItemCollectableData() : base() { }
	
	/// <summary>
	/// Copies only the serialized configuration, so the copy starts with length 0 and isSpawned
	/// false.
	/// </summary>
	public ItemCollectableData( ItemCollectableData originalData ) : base() {
		collectableType = originalData.CollectableType;
		sizeRange = originalData.SizeRange;
		xp = originalData.XP;
	}
	
	public CollectableTypes CollectableType { get { return collectableType; } set { collectableType = value; } }
	public Vector2 SizeRange { get { return sizeRange; } set { sizeRange = value; } }
	public int XP { get { return xp; } set { xp = value; } }
	public float Length { get { return length; } set { length = value; } }
	public bool IsSpawned { get { return isSpawned; } set { isSpawned = value; } }
	
	/// <summary>
	/// Clears the spawn flag and rolls a new length with UnityEngine.Random.Range between
	/// sizeRange.x and sizeRange.y. With the default range (1,1), the length is always 1.
	/// </summary>
	public void HandleShellFound() {
		isSpawned = false;
		length = UnityEngine.Random.Range( sizeRange.x, sizeRange.y );
	}
	
	/// <summary>
	/// Zeroes sizeRange, so a later HandleShellFound yields length 0.
	/// </summary>
	public override void Optimize() {
		sizeRange = Vector2.zero;
		base.Optimize();
	}
}
