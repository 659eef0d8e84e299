using UnityEngine;

/// <summary>
/// Keeps its object turning around its own axes at a set speed in degrees per second. The tool
/// bar does not rotate items that carry it.
/// </summary>
public class RotateObject : MonoBehaviour
{
	[SerializeField]
	private Vector3 speed = new Vector3(0f, 90f, 0f);

	private void Update()
	{
		transform.Rotate(speed * Time.deltaTime, Space.Self);
	}
}
