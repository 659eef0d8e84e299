using UnityEngine;

/// <summary>
/// The single button that shows the selected inventory item on the tile the drop indicator picked;
/// FloaterData gives it the Drop button type, so tapping it drops the item there.
/// </summary>
public class DropFloater : StaticButtonFloater
{
}
