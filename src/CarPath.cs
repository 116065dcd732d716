/*
 * Samples a chain of Bezier segments into waypoints spaced roughly evenly on the ground plane,
 * each carrying its cumulative distance. Callers then walk the list in one of two ways. By
 * distance, GetNextPointAtDistance advances a shared odometer and may count a lap. By index,
 * GetPoint moves an internal cursor.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class CarPath
{
	public List<Waypoint> waypoints;
	private BezierPoint[] _bezierPoints;
	private int _curvePointCount;
	private float _resolution;
	private Vector3 _previousPoint;
	private int _counter;
	public float currentDistance = 0;

	public CarPath(int curvePointCount, int resolution, BezierPoint[] bezierPoints)
	{
		_curvePointCount = curvePointCount;
		_bezierPoints = bezierPoints;
		// The int resolution is stored as a float so that (j + 1) / _resolution below gives a
		// fractional curve parameter.
		_resolution = resolution;

		CalculatePoints();
	}

	public bool PointsAvailable
	{
		get{ return _counter < waypoints.Count - 1; }
	}

	public void ResetDistance()
	{
		currentDistance = 0;
	}

	public Waypoint GetPointAtDistance(float dist)
	{
		// Takes the first waypoint whose cumulative distance reaches dist; past the end it falls
		// back to the first waypoint.
		Waypoint w = waypoints.Where (wp => wp.distance >= dist).FirstOrDefault ();
		if (w == null)
			w = waypoints [0];
		return w;
	}

	public Waypoint GetNextPointAtDistance(float speed, bool isClosed=false)
	{
		currentDistance += speed;

		Waypoint w = waypoints.Where (wp => wp.distance >= currentDistance).FirstOrDefault ();
		// Past the last waypoint the odometer restarts at 0; a closed path counts a lap and
		// returns the first point, while an open one returns null.
		if (w == null) {
			currentDistance = 0;
			if (isClosed) {
				CarMoveController.Instance.Lap++;
				w = waypoints [0];
			}
		}
		return w;
	}

	public Waypoint GetPoint(int position = -1)
	{
		if (position < 0)
		{
			Waypoint w = waypoints[_counter];
			// The cursor stops on the last waypoint, which every later call then returns.
			_counter += _counter < waypoints.Count - 1 ? 1 : 0;
			return w;
		}
		else
		{
			if (position < waypoints.Count)
				return waypoints[position];
			else
				return waypoints[waypoints.Count - 1]; 
		}
	}

	private void CalculatePoints()
	{
		float length = BezierCurve.ApproximateLength(_bezierPoints[0], _bezierPoints[1], 20);
		_previousPoint = BezierCurve.GetPoint(_bezierPoints[0], _bezierPoints[1], 0);

		waypoints = new List<Waypoint>();

		float total = 0;
		for (int i = 0; i < _bezierPoints.Length - 1; i++)
		{
			for (int j = 0; j < _resolution; j++)
			{
				Vector3 current = BezierCurve.GetPoint(_bezierPoints[i], _bezierPoints[i + 1], (j + 1) / _resolution);
				float distanceToNextPoint = CalculateLenght(_previousPoint, current);

				// The minimum spacing is the first segment's approximate length divided by
				// curvePointCount, e.g. 100 / 50 = 2. Samples nearer than that to the last kept
				// point are skipped, and the t = 0 start is never added.
				if (distanceToNextPoint >= length / _curvePointCount)
				{
					total += distanceToNextPoint;
					Waypoint waypoint = new Waypoint()
					{
						position = current,
						distance = total
					};
					waypoints.Add(waypoint);
					_previousPoint = current;
				}
			}
		}
	}

	private float CalculateLenght(Vector3 p0, Vector3 p1)
	{
		return Mathf.Sqrt(Mathf.Pow(p0.x - p1.x, 2) + Mathf.Pow(p0.z - p1.z, 2));
	}
}
