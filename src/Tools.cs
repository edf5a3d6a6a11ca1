/*
 * Tests whether a point lies inside a triangle by checking that it is on the inner side of each of
 * the three edges, measured against the triangle's normal.
 */
using UnityEngine;

public static class Tools
{
	public static bool IsPointInsideTriangle(ref Vector3 point, ref Vector3 triangle0, ref Vector3 triangle1, ref Vector3 triangle2)
	{
		// The normal comes from the vertex order, so this overload always matches the winding the
		// three-edge test expects.
		Vector3 triangleNormal = Vector3.Cross(triangle1 - triangle0, triangle2 - triangle0);
		return IsPointInsideTriangle(ref point, ref triangle0, ref triangle1, ref triangle2, ref triangleNormal);
	}

	public static bool IsPointInsideTriangle(ref Vector3 point, ref Vector3 triangle0, ref Vector3 triangle1, ref Vector3 triangle2, ref Vector3 triangleNormal)
	{
		// Collinear or repeated vertices give a zero cross product, and such triangles are treated
		// as containing nothing.
		if (Vector3.Cross(triangle1 - triangle0, triangle2 - triangle0) == Vector3.zero)
		{
			return false;
		}

		Vector3	a = triangle0 - point;
		Vector3	b = triangle1 - point;
		Vector3	c = triangle2 - point;
		// A negative dot for any edge means the point is outside that edge; zero counts as inside.
		// A supplied normal pointing against the winding makes interior points fail.
		if (Vector3.Dot(Vector3.Cross(a, b), triangleNormal) < 0 || Vector3.Dot(Vector3.Cross(b, c), triangleNormal) < 0 || Vector3.Dot(Vector3.Cross(c, a), triangleNormal) < 0)
		{
			return false;
		}

		return true;
	}
}
