/*
 * A hireable person, bought once with money, who multiplies one part's earnings by BonusToGet.
 * Buying raises OnPersonBought with that part.
 */
using UnityEngine;
using System.Linq;
using System;
using GameAnalyticsSDK;

public class Person
{
	public bool bought = false;
	public int LvlThreshold;
	public int ID { get; set;}
	public Parts PartToUpgrade { get; set;}
	public float BonusToGet { get; set;}
	public double Cost{ get; set;}

	public delegate void OnPersonBoughtEvent(Parts part);
	public static event OnPersonBoughtEvent OnPersonBought;

	public float CurrentBonus
	{
		// Unbought people return 1, which leaves the product in Part.Multiplier unchanged.
		get{ return bought ? BonusToGet : 1f; }
	}

	public bool IsVisible
	{
		get
		{
			// Offered only after loading has finished, while still unbought, once the targeted
			// part's level reaches LvlThreshold.
			if (SaveController.Instance.loadedEverything && !bought)
			{
				var p = StateController.Instance.AllCarParts.Where (pa => pa.Type == PartToUpgrade).FirstOrDefault ();
				if (p.Level >= LvlThreshold)
					return true;
				else
					return false;
			}
			else
				return false;
		}
	}

	public bool CanBeBought
	{
		get { return Cost <= MoneyController.Instance.money;}
	}

	public void Buy()
	{
		if (CanBeBought)
		{
			var cost = Cost;
			var c = cost > float.MaxValue ? float.MaxValue : (float)cost;
			PluginsController.Instance.RegisterCurrencyEvent(GAResourceFlowType.Sink, "Money", c, "ingame", "Person"+ID.ToString());

			MoneyController.Instance.money -= Cost;
			// bought is set before the event is raised, so handlers already see the new bonus.
			bought = true;
			OnPersonBought.Invoke (PartToUpgrade);
		}
	}
}
