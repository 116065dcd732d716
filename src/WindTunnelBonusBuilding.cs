/*
 * A building whose level raises a bonus multiplier geometrically. Buy pays from RP or money
 * according to CostInRP, then raises the level, refreshes the parts UI and recomputes RP per
 * second.
 */
using System;
using GameAnalyticsSDK;

public class WindTunnelBonusBuilding : Building
{
	public float multiplier
	{
		get
		{
            // At level 2 this is BONUS_MULTIPLIER squared, and it is 1 at level 0.
            return (float)Math.Pow(Constants.BONUS_MULTIPLIER, Level);
		}
	}

	public override double CurrentCost
	{
		get
		{
            // Unlike the Sponsor cost, this price is not rounded.
            return BaseCost * Math.Pow(Constants.BONUS_COST_MULTIPLIER, _level);
		}
	}

    public float NextMultiplier
    {
        get
        {
            // The fractional gain that each level adds on top of the current multiplier.
            return Constants.BONUS_MULTIPLIER - 1f;
        }
    }

    public override void Buy()
    {
        if (CanBeBought)
        {
            double price = CurrentCost;
            float cost = price > float.MaxValue ? float.MaxValue : (float)price;
            PluginsController.Instance.RegisterCurrencyEvent(GAResourceFlowType.Sink, CostInRP ? "RP" : "Money",
                cost, "ingame", "windTunnel");

            if (CostInRP)
            {
                MoneyController.Instance.researchPoints -= CurrentCost;
            }
            else
            {
                MoneyController.Instance.money -= CurrentCost;
            }

            Level++;

            UIController.Instance.UpdateParts();

            MoneyController.Instance.RecalculateRPPS();
        }
    }
}
