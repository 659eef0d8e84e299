using UnityEngine;

/// <summary>
/// The camera of the world map: it looks down on the focused point (the map's centre when none
/// is given) of the world shown, each world lying WORLD_OFFSET_VECTOR times its index away from
/// the outdoor world. It is active only while the map is open.
/// </summary>
public class WorldMapCamera : MonoBehaviour
{
	#region Inspector Variables

	/// <summary>
	/// Where the camera stands from the point it looks at.
	/// </summary>
	[SerializeField]
	private Vector3 viewOffset = new Vector3(0.0f, 60.0f, -40.0f);

	/// <summary>
	/// The point looked at when the map opens without a focus, within the world.
	/// </summary>
	[SerializeField]
	private Vector3 mapCenter = Vector3.zero;

	#endregion

	#region Variables

	private Camera cachedCamera;
	private Rect baseCameraRect;
	private bool baseCameraRectSet = false;

	#endregion

	#region Properties

	public Camera CachedCamera
	{
		get
		{
			if (cachedCamera == null)
			{
				cachedCamera = GetComponent<Camera>();
			}

			return cachedCamera;
		}
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Turns the camera on over the focused point of the target world, or off.
	/// </summary>
	public void UpdateCamera(bool enabled, Vector3 focusedPosition = default(Vector3), World3D.Worlds targetWorld = World3D.Worlds.World)
	{
		gameObject.SetActive(enabled);

		if (!enabled)
		{
			return;
		}

		Vector3 target = focusedPosition == Vector3.zero ? mapCenter + Constants.WORLD_OFFSET_VECTOR * (int)targetWorld : focusedPosition;

		transform.position = target + viewOffset;
		transform.rotation = Quaternion.LookRotation(target - transform.position);
	}

	/// <summary>
	/// Narrows the camera's viewport around the screen centre by MenuManager's ResolutionFactor,
	/// so a wider screen shows the same part of the map.
	/// </summary>
	public void UpdateDragCamera()
	{
		if (!baseCameraRectSet)
		{
			baseCameraRect = CachedCamera.rect;
			baseCameraRectSet = true;
		}

		float factor = Manager<MenuManager>.Instance.ResolutionFactor;
		CachedCamera.rect = new Rect(0.5f - (0.5f - baseCameraRect.x) / factor, baseCameraRect.y, baseCameraRect.width / factor, baseCameraRect.height);
	}

	#endregion
}
