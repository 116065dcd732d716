using UnityEngine;

/// <summary>
/// A trigger on a car path: the car entering it speeds up or slows down by accelerationMultiplier.
/// </summary>
public class AccelerationZone : MonoBehaviour {

	public AccelerationState accelerationState = AccelerationState.Accelerate;
	public float accelerationMultiplier = 1f;
}
