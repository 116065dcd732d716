public enum Parts
{
	FrontTires,
	FrontSuspension,
	Steering,
	Exhaust,
	RearSuspension,
	Electronics,
	RearTires,
	Cooling,
	Chasis,
	FrontWing,
	Fluids,
	Brakes,
	Gearbox,
	RearWing,
	ERS,
	Aerodynamics,
	Engine,
	Turbo,
	Horn = FrontTires
}
