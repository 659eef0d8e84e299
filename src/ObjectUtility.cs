/*
 * Collects every descendant of a transform into one flat list.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ObjectUtility
{
	/// <summary>
	/// The list is depth-first with each child directly followed by its descendants. The root
	/// transform itself is not included.
	/// </summary>
	public static List<Transform> GetAllChildrenAndSubChildren(Transform transform)
	{
        List<Transform> children = new List<Transform>();

        foreach (Transform child in transform)
		{
            children.Add(child);

            if (child.childCount > 0)
			{
                children.AddRange(GetAllChildrenAndSubChildren(child));
            }
        }
        
        return children;
    }
}
