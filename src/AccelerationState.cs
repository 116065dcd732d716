/// <summary>
/// Whether an AccelerationZone speeds the entering car up or slows it down.
/// </summary>
public enum AccelerationState
{
	Accelerate,
	Decelerate
}
