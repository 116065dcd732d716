/*
 * Paint garage building whose level sets a compounding multiplier, 1.02 to the level.
 * GarageBuilding folds that multiplier into its tap earnings.
 */
using UnityEngine;
using System;
using GameAnalyticsSDK;

public class PaintGarageBonusBuilding : Building
{
	public PaintGarageBonusBuilding ()
	{

	}

	public float multiplier
	{
		get{
			return (float)Math.Pow (Constants.BONUS_MULTIPLIER, Level);
		}
	}


	public override double CurrentCost
	{
		get
		{
			// Same pricing as the dyno: 100 times base at level 0, then base times 1.2 to the
			// level.
			if (_level == 0)
				return BaseCost * 100;
			else
				return BaseCost * Math.Pow (Constants.BONUS_COST_MULTIPLIER, _level);
		}
	}

	public float NextMultiplier
	{
		get{ return Constants.BONUS_MULTIPLIER - 1f; }
	}

	public override void Buy()
	{
		if (CanBeBought)
		{
			var cost = CurrentCost;
			var c = cost > float.MaxValue ? float.MaxValue : (float)cost;
			PluginsController.Instance.RegisterCurrencyEvent(GAResourceFlowType.Sink, CostInRP ? "RP" : "Money", c, "ingame", "paintGarage");

			if (CostInRP)
				MoneyController.Instance.researchPoints -= CurrentCost;
			else
				MoneyController.Instance.money -= CurrentCost;
			Level++;

			// The garage stores its earnings in CurrentRPPT, so it is recalculated before the
			// total RPPT and the garage UI pick up the new multiplier.
			StateController.Instance.Garage.RecalculateCurrencyEarnings();
			MoneyController.Instance.RecalculateRPPT();

			UIController.Instance.OnBuildingLevelChanged (Buildings.Garage);
		}
	}

}
