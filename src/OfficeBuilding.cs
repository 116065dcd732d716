/*
 * Office building whose price triples each level and whose CurrentBonus is its level plus five.
 * Buying it only charges the price and raises the level.
 */
using UnityEngine;
using System;
using GameAnalyticsSDK;

public class OfficeBuilding : Building
{
	public OfficeBuilding ()
	{
	}

	public override double CurrentCost
	{
		get
		{
			return BaseCost * Math.Pow (Constants.COST_OFFICE_MULTIPLIER, _level);
		}
	}

	/// <summary>
	/// Level 0 gives 5, and level 3 gives 8.
	/// </summary>
	public int CurrentBonus { get { return _level + 5; } }

	public override void Buy()
	{
		if (CanBeBought)
		{
			var cost = CurrentCost;
			var c = cost > float.MaxValue ? float.MaxValue : (float)cost;
			PluginsController.Instance.RegisterCurrencyEvent(GAResourceFlowType.Sink, CostInRP ? "RP" : "Money", c, "ingame", "office");

			if (CostInRP)
				MoneyController.Instance.researchPoints -= CurrentCost;
			else
				MoneyController.Instance.money -= CurrentCost;

			Level++;
		}
	}
}
