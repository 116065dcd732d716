/// <summary>
/// Game phases around driving and racing; Menu is an alias equal to None.
/// </summary>
public enum GameState
{
	None,
	DriveToRace,
	CountdownToRace,
	Race,
	DriveFromRace,
	DriveToPaint,
	DriveFromPaint,
	DriveToDyno,
	DriveFromDyno,
	Menu = None
}
