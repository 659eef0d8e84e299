using UnityEngine;

/// <summary>
/// An entry of a scrolling list, pooled by the list that shows T entries.
/// </summary>
public class ScrollViewObject<T> : UIObject where T : UIObject
{
}
