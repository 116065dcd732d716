/*
 * Garage building with a compounding cost whose level sets the research points per tap.
 * CalculateCurrencyEarnings builds the value, and the Level setter stores it in CurrentRPPT. Buy
 * then asks MoneyController to recalculate the total.
 */
using UnityEngine;
using System;
using GameAnalyticsSDK;


public class GarageBuilding : Building
{
	public GarageBuilding ()
	{
	}

	public double BaseRPPT
	{
		get;
		set;
	}

	public double CurrentRPPT { get; set;}

	public float multiplier
	{
		get
		{
			return StateController.Instance.PaintGarage.multiplier * GameController.Instance.resetBonus * IAPController.Instance.EarningsBonus;
		}
	}

	public double SingleRPPT
	{
		// The extra earnings the next level would add, found as the difference of two full
		// recalculations.
		get{ return CalculateCurrencyEarnings(_level+1) - CalculateCurrencyEarnings(_level); }
	}

	public override double CurrentCost
	{
		get
		{
			return BaseCost * Math.Pow (Constants.COST_PER_TAP_MULTIPLIER, _level);
		}
	}


	public override void Buy()
	{
		if (CanBeBought)
		{
			var cost = CurrentCost;
			var c = cost > float.MaxValue ? float.MaxValue : (float)cost;
			PluginsController.Instance.RegisterCurrencyEvent(GAResourceFlowType.Sink, CostInRP ? "RP" : "Money", c, "ingame", "garage");

			if (CostInRP)
				MoneyController.Instance.researchPoints -= CurrentCost;
			else
				MoneyController.Instance.money -= CurrentCost;
			Level++;
			MoneyController.Instance.RecalculateRPPT();
		}
	}

	public override void RecalculateCurrencyEarnings()
	{
		CurrentRPPT = CalculateCurrencyEarnings (_level);
	}

	public double CalculateCurrencyEarnings(int lvl)
	{
		double rpptStep = BaseRPPT;

		// Each level adds the step times 0.12, rounded up, so small bases grow by at least 1 per
		// level: base 1 reaches 4 after three levels.
		for (int i = 0; i < lvl; i++)
		{
			double a = Math.Ceiling(rpptStep * (Constants.RPPT_MULTIPLIER - 1f));
			rpptStep += a;
		}

		rpptStep *= multiplier;

		// The milestone boosts stack, so from level 150 on the value is multiplied by 1.75 × 2 ×
		// 2.25 = 7.875.
		if (lvl >= 50)
			rpptStep *= 1.75f;
		if (lvl >= 100)
			rpptStep *= 2f;
		if (lvl >= 150)
			rpptStep *= 2.25f;

		return Math.Ceiling(rpptStep);
	}
}
