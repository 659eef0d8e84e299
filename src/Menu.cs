using UnityEngine;

/// <summary>
/// A full screen of the interface (the in-game HUD, the world map, dialogs). MenuManager keeps one
/// current menu; setting another disables it.
/// </summary>
public class Menu : UIObject
{
	/// <summary>
	/// Hides or shows the menu's own widgets, for example while the player is busy.
	/// </summary>
	public virtual void UpdateVisibility(bool isHidden)
	{
		gameObject.SetActive(!isHidden);
	}
}
