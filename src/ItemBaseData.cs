using System;
using UnityEngine;

[Serializable]
public class ItemBaseData {

	// Constructors
	public ItemBaseData() { }

	// Initialize data
	public virtual void Initialize() {}

	// Optimize data before transfering/back-up
	public virtual void Optimize() {}

	// Optimize child data before transfering/back-up
	protected void Optimize<T>(ref T data) where T : ItemBaseData {
		if (data != null) {
			data.Optimize();
			data = null;
		}
	}

	// Clear data
	public virtual void Clear() {}
}
