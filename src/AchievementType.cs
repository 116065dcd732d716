/// <summary>
/// Two achievement kinds, Click and Score, with values 0 and 1.
/// </summary>
public enum AchievementType
{
	Click,
	Score
}
