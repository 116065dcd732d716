/*
 * Upgradable building whose level sets a compounding bonus multiplier. Buying it charges the
 * current price, raises the level and refreshes sponsors and money per second.
 */
using UnityEngine;
using System;
using GameAnalyticsSDK;

public class DynoBuilding : Building
{
	public DynoBuilding ()
	{
	}

	public float Multiplier
	{
		get{
			return (float)Math.Pow (Constants.BONUS_MULTIPLIER, Level);
		}
	}
		

	public override double CurrentCost
	{
		get
		{
			// Level 0 costs 100 times base, and later levels cost base times 1.2 to the level: a
			// base of 10 gives 1000, then 12, then 14.4.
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
			// The cost is clamped to float.MaxValue before the narrowing cast for the analytics
			// event.
			var c = cost > float.MaxValue ? float.MaxValue : (float)cost;
			PluginsController.Instance.RegisterCurrencyEvent(GAResourceFlowType.Sink, CostInRP ? "RP" : "Money", c, "ingame", "dyno");

			if (CostInRP)
				MoneyController.Instance.researchPoints -= CurrentCost;
			else
				MoneyController.Instance.money -= CurrentCost;
			Level++;
			foreach(Sponsor s in StateController.Instance.AllSponsors)
				UIController.Instance.OnSponsorBought (s.ID);
			
			MoneyController.Instance.RecalculateMPS();
		}
	}

}
