/*
 * Static helpers that move between 2D vectors and the horizontal XZ plane of 3D space, and pick
 * random points inside a circle.
 */
using UnityEngine;

public class MathUtility
{
	public static Vector3 MapVec2ToVec3(Vector2 vector)
	{
		// The 2D y component becomes the 3D z, so (3,4) maps to (3,0,4).
		return new Vector3(vector.x, 0, vector.y);
	}

	public static Vector3 MapVec2ToVec3(Vector2 vector, float yValue)
	{
		return new Vector3(vector.x, yValue, vector.y);
	}

	public static Vector2 MapVec3ToVec2(Vector3 vector)
	{
		return new Vector2(vector.x, vector.z);
	}

	public static Vector3 MapVec3Y(Vector3 vector, float yValue)
	{
		return new Vector3(vector.x, yValue, vector.z);
	}

	public static Vector2 GetRandomPositionInCircle(float radius)
	{
		// The angle is drawn in degrees from 0 to 360 and then converted to radians.
		float angle = Random.Range(0f, 360f) * Mathf.Deg2Rad;
		// The square root spreads points evenly over the disk's area: a draw of 0.25 gives half
		// the radius, so a quarter of the points land inside half the radius.
		float distanceRatio = radius * Mathf.Sqrt(Random.Range(0f, 1f));
		
		return new Vector2(	distanceRatio * Mathf.Cos(angle), distanceRatio * Mathf.Sin(angle));
	}

	public static Vector2 GetRandomPositionInCircle(Vector2 position, float radius)
	{
		float angle = Random.Range(0f, 360f) * Mathf.Deg2Rad;
		float distanceRatio = radius * Mathf.Sqrt(Random.Range(0f, 1f));

		// Same sampling, shifted by the given center.
		return position + new Vector2(	distanceRatio * Mathf.Cos(angle), distanceRatio * Mathf.Sin(angle));
	}
}
