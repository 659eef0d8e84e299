using UnityEngine;

public static class TransformExtensions
{
	/// <summary>
	/// Null data resets the world transform unless keepPosition is set. With data, keepPosition
	/// adds data.Position as an offset, and rotation and scale are always replaced.
	/// </summary>
	public static void Set(this Transform transform, TransformData data, bool keepPosition)
	{
		if (data == null)
		{
			if (!keepPosition)
			{
				transform.Reset();
			}
			
			return;
		}
		
		transform.position = keepPosition ? transform.position + data.Position : data.Position;
		transform.eulerAngles = data.EulerAngles;
		transform.localScale = data.Scale;
	}
	
	public static void SetLocal(this Transform transform, TransformData data, bool keepPosition = false)
	{
		if (data == null)
		{
			if (!keepPosition)
			{
				transform.ResetLocal();
			}
			
			return;
		}
		
		transform.localPosition = keepPosition ? transform.localPosition + data.Position : data.Position;
		transform.localEulerAngles = data.EulerAngles;
		transform.localScale = data.Scale;
	}

	/// <summary>
	/// Resets the world position, rotation and scale.
	/// </summary>
	/// <param name="transform">Transform.</param>
	public static void Reset(this Transform transform)
	{
		transform.position = Vector3.zero;
		transform.eulerAngles = Vector3.zero;
		// World scale is read-only, so under a scaled parent the world scale does not end up as
		// one.
		transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Resets only the transforms local properties of position, rotation and scale
	/// </summary>
	/// <param name="transform">Transform.</param>
	public static void ResetLocal(this Transform transform)
	{
		transform.localPosition = Vector3.zero;
		transform.localEulerAngles = Vector3.zero;
		transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Gets the angle to the position and returns it in degrees.
	/// </summary>
	/// <returns>The angle to object.</returns>
	/// <param name="transform">Transform.</param>
	public static float GetAngleToPosition(this Transform transform, Vector3 position)
	{
		// The result runs from 0 to 180 degrees and does not say which side; a target at the
		// transform's own position gives 90.
		Vector3 targetDir = (position - transform.position).normalized;
		float theta = Vector3.Dot(transform.forward.normalized, targetDir); // Calculate the degree between char's forward direction and char to target unit vector.
		float angle = (Mathf.Acos(theta)) * Mathf.Rad2Deg;
		return angle;
	}
}
