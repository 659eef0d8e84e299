/*
 * Holds one camera setup that is serialized per mode and read-only to code;
 * CameraSettings.Initialize picks the entry whose Mode matches the player's chosen mode.
 */
using UnityEngine;
using System;

/// <summary>
/// One camera setup the player can choose in the options: field of view, distance, angles and
/// offset, for the island outside and for the building interiors.
/// </summary>
[Serializable]
public class CameraOption
{
	/// <summary>
	/// A mode without an entry falls back to the first option in the list.
	/// </summary>
	public enum Modes
	{
		Standard,
		Close,
		Far
	}

	#region Serialized Variables
	/// <summary>
	/// Entries left at this default share Standard, and List.Find returns the first of them.
	/// </summary>
	[SerializeField] private Modes mode = Modes.Standard;
	[SerializeField] private int fieldOfViewInside = 40;
	[SerializeField] private int fieldOfViewOutside = 35;
	[SerializeField] private float distanceInside = 12f;
	[SerializeField] private float distanceOutside = 18f;
	/// <summary>
	/// Inside looks down 5 degrees more steeply than outside (50 against 45), with the same 315
	/// degree heading.
	/// </summary>
	[SerializeField] private Vector3 eulerAnglesInside = new Vector3(50f, 315f, 0f);
	[SerializeField] private Vector3 eulerAnglesOutside = new Vector3(45f, 315f, 0f);
	[SerializeField] private Vector3 positionOffsetInside = Vector3.zero;
	[SerializeField] private Vector3 positionOffsetOutside = Vector3.zero;
	#endregion

	#region Properties
	public Modes Mode { get { return mode; } }
	public int FieldOfViewInside { get { return fieldOfViewInside; } }
	public int FieldOfViewOutside { get { return fieldOfViewOutside; } }
	public float DistanceInside { get { return distanceInside; } }
	public float DistanceOutside { get { return distanceOutside; } }
	public Vector3 EulerAnglesInside { get { return eulerAnglesInside; } }
	public Vector3 EulerAnglesOutside { get { return eulerAnglesOutside; } }
	public Vector3 PositionOffsetInside { get { return positionOffsetInside; } }
	public Vector3 PositionOffsetOutside { get { return positionOffsetOutside; } }
	#endregion
}
