/// <summary>
/// Thirteen help topics, RP through Aerodynamics, with values 0 to 12.
/// </summary>
public enum HelpUIs
{
	RP,
	Money,
	Garage,
	WindTunnel,
	Office,
	Drive,
	FTires,
	FSus,
	RSus,
	RTies,
	FWing,
	RWing,
	Aerodynamics
}
