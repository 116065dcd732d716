/*
 * Counts taps and scaled play time and adds offline earnings into the shared Stats object. Start
 * hooks OnTouch to TouchControl's release event, and Update adds each frame's time.
 * AddIncomeWhileGone wraps MoneyController's offline calculation in a function of a per-second
 * rate, and AddToTotals applies it to each part and sponsor. PartTotal and SponsorTotal give back
 * that item's Stats field by reference, so AddToTotals adds to it in place.
 */
using UnityEngine;
using System;

/// <summary>
/// Keeps the player's statistics: taps, play time and what each part and sponsor has earned, and
/// shows a statistics row only for the parts and sponsors the player can see.
/// </summary>
public class StatsController : MonoBehaviour
{
	private static StatsController _instance;
	/// <summary>
	/// Found by a scene search on first use. Unity's bool conversion treats a destroyed instance as
	/// missing, so the search runs again.
	/// </summary>
	public static StatsController Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType<StatsController>();
			}
			return _instance;
		}
	}

	public Stats Stats = new Stats();
	public GameObject carRight;
	// One row per part in AllCarParts order and one per sponsor in ID order.
	public GameObject[] partStatsRows;
	public GameObject[] sponsorStatsRows;

	void Start()
	{
		TouchControl.Instance.OnTouch += OnTouch;
	}

	void OnTouch(GameObject g, Vector2 coordinates)
	{
		Stats.taps++;
		if (g == carRight)
		{
			Stats.tapsOnCar++;
		}
	}

	void Update()
	{
		// Time.deltaTime is scaled, so play time stops while Time.timeScale is zero.
		Stats.timeSpentInGame += Time.deltaTime;
	}

	/// <summary>
	/// Credits each part and sponsor with the offline income MoneyController grants for the same
	/// time: capped at a day, at the Office bonus percent.
	/// </summary>
	public void AddIncomeWhileGone(DateTime lastTime)
	{
		float percent = StateController.Instance.Office.CurrentBonus;
		// The bonus is read once, so every part and sponsor is credited at the same percent.
		AddToTotals(perSecond => MoneyController.Instance.CalculateIncome(lastTime, perSecond, percent));
	}

	/// <summary>
	/// Adds to the totals rather than setting them, so crediting the same absence twice counts it
	/// twice.
	/// </summary>
	void AddToTotals(Func<double, double> earned)
	{
		foreach (Part p in StateController.Instance.AllCarParts)
		{
			PartTotal(p.Type) += earned(p.CurrentRPPS);
		}
		foreach (Sponsor s in StateController.Instance.AllSponsors)
		{
			SponsorTotal(s.ID) += earned(s.CurrentMPS);
		}
	}

	/// <summary>
	/// Any Parts value not listed, Turbo included, maps to TurboTotalRP.
	/// </summary>
	ref double PartTotal(Parts part)
	{
		switch (part)
		{
			case Parts.FrontTires: return ref Stats.FTiresTotalRP;
			case Parts.FrontSuspension: return ref Stats.FSuspensionTotalRPn;
			case Parts.Steering: return ref Stats.SteeringTotalRP;
			case Parts.Exhaust: return ref Stats.ExhaustTotalRP;
			case Parts.RearSuspension: return ref Stats.RSuspensionTotalRP;
			case Parts.Electronics: return ref Stats.ElectronicsTotalRP;
			case Parts.RearTires: return ref Stats.RTiresTotalRP;
			case Parts.Cooling: return ref Stats.CoolingTotalRP;
			case Parts.Chasis: return ref Stats.ChasisTotalRP;
			case Parts.FrontWing: return ref Stats.FWingTotalRP;
			case Parts.Fluids: return ref Stats.FluidsTotalRP;
			case Parts.Brakes: return ref Stats.BrakesTotalRP;
			case Parts.Gearbox: return ref Stats.GearboxTotalRP;
			case Parts.RearWing: return ref Stats.RWingTotalRP;
			case Parts.ERS: return ref Stats.ERSTotalRP;
			case Parts.Aerodynamics: return ref Stats.AerodynamicsTotalRP;
			case Parts.Engine: return ref Stats.EngineTotalRP;
			default: return ref Stats.TurboTotalRP;
		}
	}

	/// <summary>
	/// ID 0 maps to S1TotalMoney; ID 19, any higher ID and any negative ID all map to
	/// S20TotalMoney.
	/// </summary>
	ref double SponsorTotal(int id)
	{
		switch (id)
		{
			case 0: return ref Stats.S1TotalMoney;
			case 1: return ref Stats.S2TotalMoney;
			case 2: return ref Stats.S3TotalMoney;
			case 3: return ref Stats.S4TotalMoney;
			case 4: return ref Stats.S5TotalMoney;
			case 5: return ref Stats.S6TotalMoney;
			case 6: return ref Stats.S7TotalMoney;
			case 7: return ref Stats.S8TotalMoney;
			case 8: return ref Stats.S9TotalMoney;
			case 9: return ref Stats.S10TotalMoney;
			case 10: return ref Stats.S11TotalMoney;
			case 11: return ref Stats.S12TotalMoney;
			case 12: return ref Stats.S13TotalMoney;
			case 13: return ref Stats.S14TotalMoney;
			case 14: return ref Stats.S15TotalMoney;
			case 15: return ref Stats.S16TotalMoney;
			case 16: return ref Stats.S17TotalMoney;
			case 17: return ref Stats.S18TotalMoney;
			case 18: return ref Stats.S19TotalMoney;
			default: return ref Stats.S20TotalMoney;
		}
	}

	public void SetUIElementsActive()
	{
		for (int i = 0; i < StateController.Instance.AllCarParts.Length; i++)
		{
			// Rows are matched to parts by position, so partStatsRows needs at least as many
			// entries as AllCarParts.
			partStatsRows[i].SetActive(StateController.Instance.AllCarParts[i].IsVisible);
		}
	}

	public void SetSponsorUIActive()
	{
		foreach (Sponsor s in StateController.Instance.AllSponsors)
		{
			// Rows are indexed by sponsor ID, not by loop order, so the array must reach the
			// largest ID.
			sponsorStatsRows[s.ID].SetActive(s.IsVisible);
		}
	}
}
