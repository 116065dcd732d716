// Stand-in for the Bezier curve asset: a BezierPoint component with its two handles (kept as
// offsets from the point, read and written in world space) and the curve maths between two points.
using UnityEngine;

public class BezierPoint : MonoBehaviour
{
	Vector3 _handle1;
	Vector3 _handle2;

	public Vector3 position
	{
		get { return transform.position; }
		set { transform.position = value; }
	}

	// In-handle: where the curve from the previous point arrives.
	public Vector3 handle1
	{
		get { return position + _handle1; }
		set { _handle1 = value - position; }
	}

	// Out-handle: where the curve to the next point leaves.
	public Vector3 handle2
	{
		get { return position + _handle2; }
		set { _handle2 = value - position; }
	}
}

public static class BezierCurve
{
	public static Vector3 GetPoint(BezierPoint p1, BezierPoint p2, float t)
	{
		float u = 1f - t;
		return p1.position * (u * u * u) + p1.handle2 * (3f * u * u * t) + p2.handle1 * (3f * u * t * t) + p2.position * (t * t * t);
	}

	public static float ApproximateLength(BezierPoint p1, BezierPoint p2, int resolution = 10)
	{
		float total = 0f;
		Vector3 last = GetPoint(p1, p2, 0f);
		for (int i = 1; i <= resolution; i++)
		{
			Vector3 current = GetPoint(p1, p2, i / (float)resolution);
			total += Vector3.Distance(last, current);
			last = current;
		}
		return total;
	}
}
