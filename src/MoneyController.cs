/*
 * Holds the two currencies, research points and money, together with their per-second and per-tap
 * rates. Update adds rate × frame time each frame. The rates are recomputed from the car parts,
 * garage and sponsors at start and whenever a building's level changes. Each currency setter also
 * records lifetime earned, spent and peak totals in the stats, but only after saved data has
 * finished loading.
 */
using System;
using System.Linq;
using UnityEngine;

public class MoneyController : MonoBehaviour
{
	private static MoneyController _instance;
	public static MoneyController Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType<MoneyController>();
			}
			return _instance;
		}
	}

	public double _researchPoints;
	public double researchPoints
	{
		get
		{
			return _researchPoints;
		}
		// Before loadedEverything is set, values are stored without touching the stats, so
		// restoring a save is not counted as earning. After that, going from 100 to 150 adds 50 to
		// totalRPEarned.
		set
		{
			if (SaveController.Instance.loadedEverything)
			{
				if (_researchPoints < value)
				{
					StatsController.Instance.Stats.totalRPEarned += value - _researchPoints;
				}
				else if (_researchPoints > value)
				{
					StatsController.Instance.Stats.totalRPSpent += _researchPoints - value;
				}

				if (value > StatsController.Instance.Stats.maxRPs)
				{
					StatsController.Instance.Stats.maxRPs = value;
				}
			}

			_researchPoints = value;
		}
	}
	// Research points per second
	public double rpps;
	// Research points per tap
	public double rppt;

	public double _money;
	public double money
	{
		get
		{
			return _money;
		}
		set
		{
			if (SaveController.Instance.loadedEverything)
			{
				if (_money < value)
				{
					StatsController.Instance.Stats.totalMoneyEarned += value - _money;
				}
				else if (_money > value)
				{
					StatsController.Instance.Stats.totalMoneySpent += _money - value;
				}

				if (value > StatsController.Instance.Stats.maxMoney)
				{
					StatsController.Instance.Stats.maxMoney = value;
				}
			}

			_money = value;
		}
	}

	// Money per second
	public double mps;

	private void Start()
	{
		RecalculateRPPT();
		RecalculateRPPS();
		RecalculateMPS();

		if (GameController.Instance.showEveryDayReward)
		{
			GameController.Instance.SetEveryDayReward();
		}

		Building.OnBuildingLevelChanged += OnBuildingLevelChanged;
	}

	private void OnBuildingLevelChanged(Buildings building)
	{
		RecalculateRPPT();
		RecalculateRPPS();
		RecalculateMPS();
	}

	/// <summary>
	/// With rpps 2 and a 0.5 s frame, this adds 1 RP. Each add goes through the stat-tracking
	/// setter.
	/// </summary>
	private void Update()
	{
		researchPoints += rpps * Time.deltaTime;
		money += mps * Time.deltaTime;
	}

	/// <summary>
	/// An amount of -1 means "use the current per-tap rate", but only for research points. Money
	/// adds the amount as given.
	/// </summary>
	public void AddTapPoints(double ammount, bool rp)
	{
		if (rp)
		{
			researchPoints += ammount == -1 ? rppt : ammount;
		}
		else
		{
			money += ammount;
		}
	}

	public void RecalculateEverything()
	{
		RecalculateRPPS();
		RecalculateRPPT();
		RecalculateMPS();
	}

	public void RecalculateRPPS()
	{
		rpps = StateController.Instance.AllCarParts.Sum(c => c.CurrentRPPS);
	}

	public void RecalculateRPPT()
	{
		// The garage must refresh its earnings before CurrentRPPT is read, or the old value would
		// be used.
		StateController.Instance.Garage.RecalculateCurrencyEarnings();
		rppt = StateController.Instance.Garage.CurrentRPPT;
	}

	public void RecalculateMPS()
	{
		mps = StateController.Instance.AllSponsors.Sum(s => s.CurrentMPS);
	}

	/// <summary>
	/// The bonus percent is capped at 100 and the elapsed time at 24 hours. For example, 2 hours
	/// ago with ps 5 and percent 50 gives 7200 × 5 × 0.5 = 18000. 30 hours ago is treated as 86400
	/// seconds.
	/// </summary>
	public double CalculateIncome(DateTime old, double ps, float percent)
	{
		var percentFactor = percent > 100 ? 100f : percent;
		percentFactor /= 100f;

		double timeDiff = (DateTime.Now - old).TotalSeconds;
		// Max offline time is 24h
		const double MAX_OFFLINE_TIME = 86400;
		if (timeDiff > MAX_OFFLINE_TIME)
		{
			timeDiff = MAX_OFFLINE_TIME;
		}
		double income = timeDiff * ps * percentFactor;

		return income;
	}

	/// <summary>
	/// Writes the backing fields directly, so the reset is not recorded as money or RP spent.
	/// </summary>
	public void Reset()
	{
		_researchPoints = 0;
		_money = 0;
		RecalculateEverything();
	}
}
