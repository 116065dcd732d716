/*
 * Path sample: world position and cumulative ground-plane distance from the path start.
 */
using UnityEngine;

public class Waypoint
{
	public Vector3 position;
	public float distance;
}
