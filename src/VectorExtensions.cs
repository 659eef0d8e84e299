/*
 * Vector extensions for a planar angle between points and ranges, distances and bounds checks.
 * They also cover component-wise multiplication and culture-independent comma-separated text.
 */
using UnityEngine;
using System.Globalization;

public static class VectorExtensions
{
	/// <returns>The angle.</returns>
	/// <param name="v1">V1.</param>
	/// <param name="v2">V2.</param>
	public static float Angle(this Vector3 v1, Vector3 v2)
	{
		float angleInDegrees = 0f;

		float dx = v2.x - v1.x;
		float dy = v2.z - v1.z;
		// Uses only the x and z differences. Atan2 takes the x difference first, then the z
		// difference.
		float inRadians = Mathf.Atan2(dx, dy);

		// The radian result is halved and shifted by pi when negative before converting to
		// degrees. From (0,0,0) to (1,0,0), atan2(1,0) is pi/2, halved to pi/4, giving 45.
		angleInDegrees = inRadians / 2;
		if (angleInDegrees < 0)
		{
			angleInDegrees += Mathf.PI;
		}

		return angleInDegrees * Mathf.Rad2Deg;
	}
	
	public static bool WithinSquareRange(this Vector3 origin, Vector3 target, float range)
	{
		// Height is ignored by copying the origin's y. The squared comparison is strict, so with
		// range 2 the target (1,5,1) gives 2 < 4 and is in range.
		target.y = origin.y;
		return (target - origin).sqrMagnitude < range * range;
	}

	public static string ToDataString(this Vector3 value)
	{
		string json = string.Empty;
		
		// Invariant culture keeps '.' as the decimal mark so the commas stay unambiguous:
		// (1.5,0,2) becomes "1.5,0,2".
		json += value.x.ToString(CultureInfo.InvariantCulture) + ",";
		json += value.y.ToString(CultureInfo.InvariantCulture) + ",";
		json += value.z.ToString(CultureInfo.InvariantCulture);
		
		return json;
	}
	
	public static string ToDataString(this Vector2 value)
	{
		string json = string.Empty;
		
		json += value.x.ToString(CultureInfo.InvariantCulture) + ",";
		json += value.y.ToString(CultureInfo.InvariantCulture);
		
		return json;
	}
	
	public static float SqrDist(this Vector3 origin, Vector3 target)
	{
		return (origin - target).sqrMagnitude;
	}
	
	public static float Dist(this Vector3 origin, Vector3 target)
	{
		return (origin - target).magnitude;
	}
	
	public static Vector3 Multiply(this Vector3 origin, Vector3 target)
	{
		return new Vector3(origin.x * target.x, origin.y * target.y, origin.z * target.z);
	}

	public static bool WithinBounds(this Vector3 origin, float minX, float maxX, float minY, float maxY)
	{
		// Only x and y are tested, both ends inclusive, and z is ignored.
		return origin.x >= minX
			&& origin.x <= maxX
			&& origin.y >= minY
			&& origin.y <= maxY;
	}
}
