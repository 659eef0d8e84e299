/*
 * A serializable record that pairs an animation name with an ID, an interval and a playback speed.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemEquipmentAnimation {
	[SerializeField]
	private	float		interval;
	[SerializeField]
	private	string		id				= string.Empty;
	[SerializeField]
	private	string		animation		= string.Empty;
	/// <summary>
	/// Defaults to 1, and the three-argument constructor leaves it at that value.
	/// </summary>
	[SerializeField]
	private	float		speed			= 1.0f;
	
	public ItemEquipmentAnimation() { }
	
	public ItemEquipmentAnimation( string id, string animation, float interval ) {
		this.id = id;
		this.animation = animation;
		this.interval = interval;
	}
	
	public string ID { get { return id; } set { id = value; } }
	public string Animation { get { return animation; } set { animation = value; } }
	public float Interval { get { return interval; } set { interval = value; } }
	public float Speed { get { return speed; } set { speed = value; } }
	
	/// <summary>
	/// Overwrites all four fields, including speed, which the constructor does not take.
	/// </summary>
	public void CopyData( ItemEquipmentAnimation originalData ) {
		id = originalData.ID;
		animation = originalData.Animation;
		interval = originalData.Interval;
		speed = originalData.Speed;
	}
}
