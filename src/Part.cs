/*
 * Models a car part upgraded with research points. Its level sets the part's research points per
 * second, its price, its share of the car's speed bonus and which model stage is shown. The static
 * fields hold totals shared by all parts, refreshed by RecalculateTotalSpeedBonus. Buy charges RP
 * and raises Level, which fires OnPartLevelChanged and swaps the model, then asks MoneyController
 * to recalculate RPPS.
 */
using UnityEngine;
using System.Linq;
using System;
using GameAnalyticsSDK;

public class Part
{
	/// <summary>
	/// Shared by every part; SpeedBonus reads onePartMultiplier, so its value depends on
	/// RecalculateTotalSpeedBonus having run.
	/// </summary>
	public static float totalWeight, onePartMultiplier, totalSpeedBonus;

	private int _threshold2 = -1, _threshold3 = -1, _threshold4 = -1, _threshold5 = -1, _threshold6 = -1;
	private int _level;

	public delegate void OnPartLevelChangedEvent(Parts part);
	public static event OnPartLevelChangedEvent OnPartLevelChanged;

	public static void RecalculateTotalSpeedBonus()
	{
		float speedBonusTotal = 1f;
		// Averages the first and last parts' weights and multiplies by the part count. Because
		// Weight is linear in Type, this equals the sum of all weights when parts are ordered by
		// consecutive Type.
		totalWeight = (StateController.Instance.AllCarParts [0].Weight + StateController.Instance.AllCarParts [StateController.Instance.AllCarParts.Length - 1].Weight) / 2 * StateController.Instance.AllCarParts.Length;
		// Spreads the 0.8 above 1 over that total weight, so in that case the total approaches 1.8
		// as every part's level grows.
		onePartMultiplier = (Constants.MAX_PARTS_MULTIPLIER - 1f) / totalWeight;

		foreach (Part p in StateController.Instance.AllCarParts) {
			speedBonusTotal += p.SpeedBonus;
		}
		totalSpeedBonus = speedBonusTotal;
	}

	public Parts Type
	{
		get;
		set;
	}

	public double BaseCost
	{
		get;
		set;
	}

	public double BaseRPPS {
		get;
		set;
	}

	public String ResourcesName
	{
		get;
		set;
	}

	public double CurrentRPPS
	{
		get
		{
			double result = 0;
			// Sums the rounded earnings of each past level using the current Multiplier;
			// SingleRPPS equals the next term of this sum.
			for (int i = 0; i < _level; i++)
				result += Math.Round (BaseRPPS * Math.Pow (Constants.RPPS_MULTIPLIER, i) * Multiplier);
			return result;
		}
	}

	public double CurrentCost
	{
		get
		{
			return Math.Round(BaseCost * Math.Pow (Constants.RP_COST_MULTIPLIER, _level));
		}
	}

	public double SingleRPPS
	{
		get{ return Math.Round(BaseRPPS * Math.Pow (Constants.RPPS_MULTIPLIER, _level) * Multiplier); }
	}

	public float Multiplier
	{
		get
		{
			var people = StateController.Instance.AllPeople.Where(p=>p.PartToUpgrade == Type);
			float result = 1;
			foreach (Person p in people)
				result *= p.CurrentBonus;
			// The bonuses of bought people assigned to this part multiply in, while unbought
			// people contribute 1.
			result *= GameController.Instance.resetBonus * StateController.Instance.WindTunnel.multiplier * IAPController.Instance.EarningsBonus;
			return result;
		}
	}

	public float Weight
	{
		// Type 0 weighs 0.5, and each later type weighs 0.1 more.
		get{ return (1 + (int)Type * 0.2f) / 2; }
	}

	public float SpeedBonus
	{
		// Level 1 contributes nothing, and level 4 contributes three quarters of the full share,
		// onePartMultiplier × Weight.
		get{ return Level == 0 ? 0 : ((1f - 1f / Level) * onePartMultiplier * Weight); }
	}

	public int MaxThreshold
	{
		get{ return Math.Max (_threshold2, Math.Max (_threshold3, Math.Max (_threshold4, Math.Max (_threshold5, _threshold6)))); }
	}

	public void SetThresholds(params int[] t)
	{
		_threshold2 = t [0];
		if (t.Length > 1)
			_threshold3 = t [1];
		if (t.Length > 2)
			_threshold4 = t [2];
		if (t.Length > 3)
			_threshold5 = t [3];
		if (t.Length > 4)
			_threshold6 = t [4];
	}

	public int GetModelNumber(int lvl = -1)
	{
		int l = Level;

		if (lvl > 0)
			l = lvl;

		if (l >= _threshold6 && _threshold6 > 0)
			return 6;
		if (l >= _threshold5 && _threshold5 > 0)
			return 5;
		if (l >= _threshold4 && _threshold4 > 0)
			return 4;
		if (l >= _threshold3 && _threshold3 > 0)
			return 3;
		if (l >= _threshold2 && _threshold2 > 0)
			return 2;

		return 1;
	}

	public bool IsThreshold(int lvl = -1)
	{
		int l = Level;

		if (lvl > 0)
			l = lvl;

		if (l == 0 || l == _threshold2 || l == _threshold3 || l == _threshold4 || l == _threshold5 || l == _threshold6)
			return true;
		else
			return false;
	}


	public int Level
	{
		get
		{
			return _level;
		}
		set
		{
			_level = value;

			if (OnPartLevelChanged != null)
			{
				OnPartLevelChanged.Invoke(Type);
			}

			CarModelController.Instance.ChangeModel(this, !SaveController.Instance.loadedEverything);
		}
	}

	public bool CanBeBought
	{
		get
		{
			return (MoneyController.Instance.researchPoints >= CurrentCost);
		}
	}

	public bool IsVisible
	{
		get
		{
			// A part is visible only once every part with a lower Type has at least one level, so
			// the lowest part is always visible.
			var lowerParts = StateController.Instance.AllCarParts.Where (cp => cp.Type < Type);
			var partsBought = lowerParts.Where (cp => cp.Level>0);
			return lowerParts.Count () == partsBought.Count ();
		}
	}

	public void Reset()
	{
		_level = 0;
	}

	public void Buy()
	{
		if (CanBeBought)
		{
			var cost = CurrentCost;
			var c = cost > float.MaxValue ? float.MaxValue : (float)cost;
			PluginsController.Instance.RegisterCurrencyEvent(GAResourceFlowType.Sink, "RP", c, "ingame", Type.ToString());
			
			MoneyController.Instance.researchPoints -= CurrentCost;
			Level++;
			MoneyController.Instance.RecalculateRPPS();
		}
	}
}
