/// <summary>
/// No path, or the race, or a drive to or from racetrack, paint or dyno.
/// </summary>
public enum ActivePath
{
	None,
	DriveToRacetrackPath,
	RacePath,
	DriveFromRacePath,
	DriveToPaintPath,
	DriveFromPaintPath,
	DriveToDynoPath,
	DriveFromDynoPath
}
