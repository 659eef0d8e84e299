using UnityEngine;

/// <summary>
/// A page of a tabbed popup. Showing a tab resets it to its first view; a tab with a scrolling
/// list draws it through its own drag camera, which is fitted to the screen width.
/// </summary>
public class Tab : UIObject
{
	#region Inspector Variables

	[SerializeField]
	protected Camera dragCamera = null;

	#endregion

	#region Variables

	private Rect baseCameraRect;
	private bool baseCameraRectSet = false;

	#endregion

	#region Properties

	/// <summary>
	/// The camera the tab's list is drawn with.
	/// </summary>
	public Camera DragCamera
	{
		get
		{
			return dragCamera;
		}
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Puts the tab back on its first view.
	/// </summary>
	public virtual void ResetTab()
	{
	}

	#endregion

	#region Protected Methods

	/// <summary>
	/// Narrows the camera's viewport around the screen centre by MenuManager's ResolutionFactor,
	/// so on a wider screen it still covers the same part of the interface.
	/// </summary>
	protected void UpdateDragCamera(Camera camera)
	{
		if(!baseCameraRectSet) {
			baseCameraRect = camera.rect;
			baseCameraRectSet = true;
		}

		float factor = Manager<MenuManager>.Instance.ResolutionFactor;
		camera.rect = new Rect(0.5f - (0.5f - baseCameraRect.x) / factor, baseCameraRect.y, baseCameraRect.width / factor, baseCameraRect.height);
	}

	#endregion
}
