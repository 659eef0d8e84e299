using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A serialized list of entries the editor offers as a drop-down selection; concrete subclasses
/// exist so Unity can serialize it.
/// </summary>
[Serializable]
public class SelectionDropDownList<T>
{
	[SerializeField]
	protected List<T> list = new List<T>();

	public List<T> List
	{
		get
		{
			return list;
		}
	}
}
