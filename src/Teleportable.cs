using UnityEngine;

/// <summary>
/// Lets doors move the object to another place (another world). After a teleport the object is
/// not ready again until it has left the arrival spot or a moment has passed, so the door it
/// arrives at does not send it straight back.
/// </summary>
public class Teleportable : MonoBehaviour
{
	private const float COOLDOWN = 1f;
	private const float LEAVE_DISTANCE = 1.5f;

	private float readyTime;
	private Vector3 arrivalPosition;
	private bool arrived;

	public bool Ready
	{
		get
		{
			if (arrived && (Time.time >= readyTime || (transform.position - arrivalPosition).sqrMagnitude > LEAVE_DISTANCE * LEAVE_DISTANCE))
			{
				arrived = false;
			}
			return !arrived;
		}
	}

	public void Teleport(Vector3 position, Vector3 eulerAngles)
	{
		transform.position = position;
		transform.eulerAngles = eulerAngles;

		arrivalPosition = position;
		readyTime = Time.time + COOLDOWN;
		arrived = true;
	}
}
