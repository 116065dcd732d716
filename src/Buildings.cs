/// <summary>
/// Building kinds; Teams maps to no panel animators, so hiding it does nothing.
/// </summary>
public enum Buildings
{
	Garage,
	Paint,
	Dyno,
	Aero,
	Office,
	Shop,
	Teams
}
