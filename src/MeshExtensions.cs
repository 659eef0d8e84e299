using UnityEngine;

public static class MeshExtensions
{
	/// <summary>
	/// Returns the angles to and from the endPoint if the star would travel to said point. The value[0] is the angle to the point, and the value[1] is the angle from the point.
	/// </summary>
	/// <returns>The angle from mesh.</returns>
	/// <param name="mesh">Mesh.</param>
	/// <param name="transformFromLocalToWorldSpace">Transform extended from a collider for matching the mesh to world space.</param>
	/// <param name="triangleIndex">Triangle index.</param>
	/// <param name="starPoint">Star point.</param>
	/// <param name="endPoint">End point.</param>
	/// <param name="debug">If set to <c>true</c> debug.</param>
	public static float[] GetAngleFromMesh(this Mesh mesh, Transform transformFromLocalToWorldSpace, int triangleIndex, Vector3 starPoint, Vector3 endPoint, bool debug = false)
	{
		// values[0] is the angle toward endPoint; values[1] is the angle of the triangle edge
		// nearest starPoint.
		float[] values = new float[2];
		
		// Each read of mesh.vertices or mesh.triangles builds a new array, so both are read once
		// here.
		Vector3[] meshVertices = mesh.vertices;
		int[] meshTriangles = mesh.triangles;
		
		Vector3[] polygon = new Vector3[3];
		for (int j = 0; j < 3; j++)
		{
			// Each triangle takes three consecutive indices, so triangleIndex must be below
			// triangles.Length / 3.
			polygon[j] = meshVertices[meshTriangles[(triangleIndex * 3) + j]];
		}
		
		// The object must carry a Collider, whose transform maps the vertices into world space.
		Transform transformFromMeshSpace = transformFromLocalToWorldSpace.GetComponent<Collider>().transform;
		for (int i = 0; i < polygon.Length; i++)
		{
			polygon[i] = transformFromMeshSpace.TransformPoint(polygon[i]);
		}
		
		if (debug)
		{
			Debug.DrawLine(polygon[0], polygon[1], Color.red);
			Debug.DrawLine(polygon[1], polygon[2], Color.red);
			Debug.DrawLine(polygon[2], polygon[0], Color.red);
		}
		
		Vector3[] midPoints = new Vector3[3];
		midPoints[0] = (polygon[0] + polygon[1]) / 2;
		midPoints[1] = (polygon[1] + polygon[2]) / 2;
		midPoints[2] = (polygon[2] + polygon[0]) / 2;
		
		int closestMidPointIndex = 0;
		// These are squared distances, so if every midpoint is more than 100 units away, index 0
		// is kept.
		float closestDistance = 10000;
		for (int i = 0; i < midPoints.Length; i++)
		{
			Vector3 point = midPoints[i];
			float dist = (point - starPoint).sqrMagnitude;

			if (dist < closestDistance)
			{
				closestDistance = dist;
				closestMidPointIndex = i;
			}
		}
		
		if (closestMidPointIndex == 0)
		{

			Vector3 v2_1 = new Vector3(polygon[0].x, polygon[0].z, 0);
			Vector3 v1_1 = new Vector3(polygon[1].x, polygon[1].z, 0);
			values[1] = v2_1.Angle(v1_1);
			
			v2_1 = midPoints[closestMidPointIndex];
			v1_1 = endPoint;
			values[0] = v1_1.Angle(v2_1);
		}
		else if (closestMidPointIndex == 1)
		{
			Vector3 v2_1 = new Vector3(polygon[1].x, polygon[1].z, 0);
			Vector3 v1_1 = new Vector3(polygon[2].x, polygon[2].z, 0);
			values[1] = v1_1.Angle(v2_1);
			
			v2_1 = midPoints[closestMidPointIndex];
			v1_1 = endPoint;
			values[0] = v2_1.Angle(v1_1);
		}
		else if (closestMidPointIndex == 2)
		{
			Vector3 v2_1 = new Vector3(polygon[2].x, polygon[2].z, 0);
			Vector3 v1_1 = new Vector3(polygon[0].x, polygon[0].z, 0);
			values[1] = v1_1.Angle(v2_1);
			
			v2_1 = midPoints[closestMidPointIndex];
			v1_1 = endPoint;
			values[0] = v2_1.Angle(v1_1);
		}
		else
		{
			// This branch is unreachable while there are three midpoints.
			Debug.LogError("Something went very wrong in GetAngleFromMesh...");
		}
		
		return values;
	}
}
