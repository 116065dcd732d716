using UnityEngine;
using System.Collections;
using GameAnalyticsSDK;

/// <summary>
/// Holds every part, person, sponsor and building of the current game, plus the car's paint job.
/// SaveController fills the fields; the All* arrays are built from them afterwards.
/// </summary>
public class StateController : MonoBehaviour
{
	private static StateController _instance;
	public static StateController Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType<StateController>();
			}
			return _instance;
		}
	}

	public Part FTires, FSuspension, Steering, Exhaust, RSuspension, Electronics, RTires, Cooling, Chasis,
				FWing, Fluids, Brakes, Gearbox, RWing, ERS, Aerodynamics, Engine, Turbo;

	// Blank until SaveController fills them, so the UI can draw before the save is loaded.
	public Person FTires1Guy = new Person(), FSuspension1Guy = new Person(), Steering1Guy = new Person(),
				Exhaust1Guy = new Person(), RSuspension1Guy = new Person(), Electronics1Guy = new Person(),
				RTires1Guy = new Person(), Cooling1Guy = new Person(), Chasis1Guy = new Person(),
				FWing1Guy = new Person(), Fluids1Guy = new Person(), Brakes1Guy = new Person(),
				Gearbox1Guy = new Person(), RWing1Guy = new Person(), ERS1Guy = new Person(),
				Aerodynamics1Guy = new Person(), Engine1Guy = new Person(), Turbo1Guy = new Person();

	public Person FTires2Guy = new Person(), FSuspension2Guy = new Person(), Steering2Guy = new Person(),
				Exhaust2Guy = new Person(), RSuspension2Guy = new Person(), Electronics2Guy = new Person(),
				RTires2Guy = new Person(), Cooling2Guy = new Person(), Chasis2Guy = new Person(),
				FWing2Guy = new Person(), Fluids2Guy = new Person(), Brakes2Guy = new Person(),
				Gearbox2Guy = new Person(), RWing2Guy = new Person(), ERS2Guy = new Person(),
				Aerodynamics2Guy = new Person(), Engine2Guy = new Person(), Turbo2Guy = new Person();

	public Sponsor S1, S2, S3, S4, S5, S6, S7, S8, S9, S10, S11, S12, S13, S14, S15, S16, S17, S18, S19, S20;

	public GarageBuilding Garage;
	public PaintGarageBonusBuilding PaintGarage;
	public DynoBuilding Dyno;
	public WindTunnelBonusBuilding WindTunnel;
	public OfficeBuilding Office;

	// Indexed by (int)Parts, by person ID and by sponsor ID respectively; empty until the save is
	// loaded, as LanguageController redraws the UI from its Awake.
	public Part[] AllCarParts = new Part[0];
	public Person[] AllPeople = new Person[0];
	public Sponsor[] AllSponsors = new Sponsor[0];
	public Building[] AllBuildings = new Building[0];

	public int paintJobNumber;
	// While set, the car is drawn with tempPaintJobNumber: a preview that is not yet paid for.
	public bool tempPaintJob;
	public int tempPaintJobNumber;
	public bool paintingCar;

	/// <summary>
	/// The garage's second model (level 50) brings the second car, which can drive to the other
	/// buildings and race. False while the garage does not exist yet during loading.
	/// </summary>
	public bool HaveTwoCars
	{
		get{ return Garage != null && Garage.GetModelNumber() >= 2; }
	}

	public bool CanDriveToPaint
	{
		get{ return HaveTwoCars && PaintGarage.Level > 0; }
	}

	public bool CanDriveToDyno
	{
		get{ return HaveTwoCars && Dyno.Level > 0; }
	}

	public void CreateAllCarParts()
	{
		AllCarParts = new Part[] { FTires, FSuspension, Steering, Exhaust, RSuspension, Electronics, RTires, Cooling, Chasis,
									FWing, Fluids, Brakes, Gearbox, RWing, ERS, Aerodynamics, Engine, Turbo };
	}

	public void CreateAllPeople()
	{
		AllPeople = new Person[] { FTires1Guy, FSuspension1Guy, Steering1Guy, Exhaust1Guy, RSuspension1Guy, Electronics1Guy,
									RTires1Guy, Cooling1Guy, Chasis1Guy, FWing1Guy, Fluids1Guy, Brakes1Guy, Gearbox1Guy, RWing1Guy,
									ERS1Guy, Aerodynamics1Guy, Engine1Guy, Turbo1Guy,
									FTires2Guy, FSuspension2Guy, Steering2Guy, Exhaust2Guy, RSuspension2Guy, Electronics2Guy,
									RTires2Guy, Cooling2Guy, Chasis2Guy, FWing2Guy, Fluids2Guy, Brakes2Guy, Gearbox2Guy, RWing2Guy,
									ERS2Guy, Aerodynamics2Guy, Engine2Guy, Turbo2Guy };
	}

	public void CreateAllSponsors()
	{
		AllSponsors = new Sponsor[] { S1, S2, S3, S4, S5, S6, S7, S8, S9, S10, S11, S12, S13, S14, S15, S16, S17, S18, S19, S20 };
		// The UI indexes its sponsor arrays by ID, so S1 to S20 get IDs 0 to 19.
		for (int i = 0; i < AllSponsors.Length; i++)
		{
			AllSponsors[i].ID = i;
		}
	}

	public void CreateAllBuildigns()
	{
		AllBuildings = new Building[] { Garage, PaintGarage, Dyno, WindTunnel, Office };
	}

	public void AddPartLevel(Parts part)
	{
		AllCarParts[(int)part].Buy();
	}

	public void AddBuildingLevel(Buildings building)
	{
		foreach (Building b in AllBuildings)
		{
			if (b.Type == building)
			{
				b.Buy();
			}
		}
	}

	//Button functions-------------

	public void BuyPerson(int id)
	{
		AllPeople[id].Buy();
	}

	public void BuySponsor(int id)
	{
		AllSponsors[id].Buy();
	}

	public double GetPaintCost(int paintNumber)
	{
		return Constants.PAINT_CAR_PRICES[paintNumber];
	}

	/// <summary>
	/// The car can be painted when a different paint is previewed, it is paid for and no painting
	/// is running.
	/// </summary>
	public bool CheckIfPaintAvaliable()
	{
		return tempPaintJob && !paintingCar && tempPaintJobNumber != paintJobNumber &&
			MoneyController.Instance.money >= GetPaintCost(tempPaintJobNumber);
	}

	public void PreviewPaint(int paintNumber)
	{
		if (paintingCar)
			return;

		tempPaintJob = true;
		tempPaintJobNumber = paintNumber;
		CarModelController.Instance.SetPaintJob(true);
	}

	/// <summary>
	/// Drops a preview and draws the car in its paid paint again.
	/// </summary>
	public void CancelPaint()
	{
		if (tempPaintJob && !paintingCar)
		{
			tempPaintJob = false;
			CarModelController.Instance.SetPaintJob(true);
		}
	}

	public void PaintCar()
	{
		if (CheckIfPaintAvaliable())
		{
			var cost = GetPaintCost(tempPaintJobNumber);
			var c = cost > float.MaxValue ? float.MaxValue : (float)cost;
			PluginsController.Instance.RegisterCurrencyEvent(GAResourceFlowType.Sink, "Money", c, "ingame", "paint" + tempPaintJobNumber.ToString());

			MoneyController.Instance.money -= cost;
			StartCoroutine(Paint(tempPaintJobNumber));
		}
	}

	IEnumerator Paint(int paintNumber)
	{
		paintingCar = true;
		float duration = ParticlesController.Instance.PlayParticlesForCarPaint(paintNumber);
		// The new paint appears while the spray hides the car.
		yield return new WaitForSeconds(duration / 2);

		paintJobNumber = paintNumber;
		tempPaintJob = false;
		CarModelController.Instance.SetPaintJob(true);
		UIController.Instance.UpdateParts();
		// UpdateParts refreshes one part per frame, and the part images reload only while
		// paintingCar is set.
		for (int i = 0; i <= AllCarParts.Length; i++)
		{
			yield return null;
		}
		paintingCar = false;
	}

	/// <summary>
	/// Puts every part, building, person and sponsor back to level 0 or not bought without raising
	/// their events, then redraws the models and the UI once. The paint job is kept.
	/// </summary>
	public void Reset()
	{
		StopAllCoroutines();
		paintingCar = false;
		tempPaintJob = false;

		foreach (Part p in AllCarParts)
		{
			p.Reset();
		}
		foreach (Person p in AllPeople)
		{
			p.bought = false;
		}
		foreach (Sponsor s in AllSponsors)
		{
			s.Reset();
		}
		foreach (Building b in AllBuildings)
		{
			b.Reset();
			b.RecalculateCurrencyEarnings();
			BuildingModelController.Instance.ChangeModel(b, true);
		}

		Part.RecalculateTotalSpeedBonus();
		foreach (Part p in AllCarParts)
		{
			CarModelController.Instance.ChangeModel(p, true);
		}
		UIController.Instance.UpdateEverything();
	}
}
