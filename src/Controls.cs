using UnityEngine;

/// <summary>
/// Base of the player's controls: turns the frame's input into the player's movement and taps on
/// the world tiles. Player calls HandleScrolling, then HandleOtherInput (keys, controller) and,
/// when that handled nothing, HandleInput (touch and mouse).
/// </summary>
public abstract class Controls
{
	#region Variables
	protected Player player;

	/// <summary>
	/// The world point the input aims at, the direction to it from the player and its angle.
	/// </summary>
	protected Vector3 targetPoint;
	protected Vector3 targetDirection;
	protected float targetAngle;

	private float distanceFromPlayer;
	private float distanceFromCamera;
	private Vector3 lastClickedTile = Vector3.zero;
	private bool draggingFloater;
	private Item movingTarget;
	#endregion

	#region Properties
	/// <summary>
	/// Squared distance from the player's centre to the target point.
	/// </summary>
	public float DistanceFromPlayer
	{
		get { return distanceFromPlayer; }
		set { distanceFromPlayer = value; }
	}

	/// <summary>
	/// Squared distance from the game camera to the target point.
	/// </summary>
	public float DistanceFromCamera
	{
		get { return distanceFromCamera; }
		set { distanceFromCamera = value; }
	}

	/// <summary>
	/// The target's distance from the player as the screen shows it: the camera distance over the
	/// player distance (both squared), so perspective does not change the result. It grows as the
	/// target nears the player; a target on the player counts as infinitely close.
	/// </summary>
	public float AspectCorrectDistance
	{
		get { return distanceFromPlayer > 0f ? distanceFromCamera / distanceFromPlayer : float.MaxValue; }
	}

	/// <summary>
	/// The world point of the tile last tapped or aimed at; zero for none.
	/// </summary>
	public Vector3 LastClickedTile
	{
		get { return lastClickedTile; }
		set { lastClickedTile = value; }
	}

	/// <summary>
	/// A movable floater is being dragged, so touches move the floater and not the player.
	/// </summary>
	public bool DraggingFloater
	{
		get { return draggingFloater; }
		set { draggingFloater = value; }
	}

	/// <summary>
	/// The item the tool bar has picked for moving in tool mode; null for none.
	/// </summary>
	public Item MovingTarget
	{
		get { return movingTarget; }
		set { movingTarget = value; }
	}
	#endregion

	protected void Init(Player _player)
	{
		player = _player;
	}

	public void ResetClickedTile()
	{
		lastClickedTile = Vector3.zero;
	}

	#region Input
	/// <summary>
	/// Zooming the camera; these controls do not zoom.
	/// </summary>
	public virtual void HandleScrolling()
	{
	}

	/// <summary>
	/// Keyboard and controller input; true when it moved the player this frame, so the touch
	/// input is skipped. These controls take none.
	/// </summary>
	public virtual bool HandleOtherInput()
	{
		return false;
	}

	/// <summary>
	/// Touch and mouse input.
	/// </summary>
	public abstract void HandleInput();
	#endregion
}
