using UnityEngine;

/// <summary>
/// The equipped tool's button: it points at the tile the tool will act on and can be dragged to
/// another tile, which the action indicator then takes as the target.
/// </summary>
public class EquipmentButtonFloater : AnimatedButtonFloater
{
	public override void InitializeBase()
	{
		base.InitializeBase();

		IsDraggable = true;
	}
}
