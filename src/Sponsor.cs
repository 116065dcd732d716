/*
 * A sponsor bought with RP. Each level adds income that grows geometrically, and each purchase
 * costs geometrically more. Buy pays the current cost and raises Level, which fires the static
 * OnSponsorBought event, and then asks MoneyController to recompute income. A sponsor becomes
 * visible only once every sponsor with a lower ID has been bought at least once.
 */
using GameAnalyticsSDK;
using System;
using System.Linq;

public class Sponsor
{
    public int ID
    {
        get;
        set;
    }

    public double BaseCost
    {
        get;
        set;
    }

    public double BaseMPS
    {
        get;
        set;
    }

    int _level = 0;

    public string Name
    {
        get;
        set;
    }

    /// <summary>
    /// Sums one rounded term per owned level. At level 2 this is round(BaseMPS * Multiplier) +
    /// round(BaseMPS * MPS_MULTIPLIER * Multiplier), and it is 0 at level 0.
    /// </summary>
    public double CurrentMPS
    {
        get
        {
            double total = 0.0;

            for (int i = 0; i < _level; i++)
            {
                // MPS_MULTIPLIER is a float, so the growth factor carries float rounding;
                // SingleMPS uses the same form so both stay consistent.
                total += Math.Round(BaseMPS * Math.Pow(Constants.MPS_MULTIPLIER, i) * Multiplier);
            }

            return total;
        }
    }

    /// <summary>
    /// Read live on every access, so a change to the reset bonus, Dyno or earnings bonus changes
    /// every income value at once.
    /// </summary>
    public float Multiplier
    {
        get
        {
            return GameController.Instance.resetBonus * StateController.Instance.Dyno.Multiplier * IAPController.Instance.EarningsBonus;
        }
    }

    /// <summary>
    /// At level 0 this is round(BaseCost); each level multiplies the unrounded cost by
    /// RP_COST_MULTIPLIER.
    /// </summary>
    public double CurrentCost
    {
        get
        {
            return Math.Round(BaseCost * Math.Pow(Constants.RP_COST_MULTIPLIER, _level));
        }
    }

    /// <summary>
    /// The income the next level would add, which is the term CurrentMPS gains after one more
    /// purchase.
    /// </summary>
    public double SingleMPS
    {
        get
        {
            return Math.Round(BaseMPS * Math.Pow(Constants.MPS_MULTIPLIER, _level) * Multiplier);
        }
    }

    public int Level
    {
        get
        {
            return _level;
        }
        // Every assignment fires OnSponsorBought, even to the same value; Reset writes _level
        // directly and fires nothing.
        set
        {
            _level = value;

            if (OnSponsorBought != null)
            {
                OnSponsorBought(ID);
            }
        }
    }

    public bool CanBeBought
    {
        get
        {
            return MoneyController.Instance.researchPoints >= CurrentCost;
        }
    }

    public bool IsVisible
    {
        get
        {
            // The sponsor with the lowest ID has no lower sponsors, so 0 equals 0 and it is always
            // visible.
            var lowerSponsors = StateController.Instance.AllSponsors.Where(s => s.ID < ID);
            var sponsorsBought = lowerSponsors.Where(s => s.Level > 0);

            return lowerSponsors.Count() == sponsorsBought.Count();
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
            double cost = CurrentCost;
            // Costs above float.MaxValue are capped for the float analytics call.
            float analyticsCost = cost > float.MaxValue ? float.MaxValue : (float)cost;
            PluginsController.Instance.RegisterCurrencyEvent(GAResourceFlowType.Sink, "RP",
                analyticsCost, "ingame", "Sponsor " + Name);

            // The level has not changed yet, so CurrentCost here equals the cost that was logged.
            MoneyController.Instance.researchPoints -= CurrentCost;

            Level++;

            MoneyController.Instance.RecalculateMPS();
        }
    }

    public static event OnSponsorBoughtEvent OnSponsorBought;
    public delegate void OnSponsorBoughtEvent(int id);
}
