/*
 * Connects Unity IAP to IAPController. Start registers each ProductID under its enum name, and the
 * store then answers through the IStoreListener callbacks. storeController stays null until
 * OnInitialized, so a Buy before then only logs and clears IAPController.buying. ProcessPurchase
 * turns the product ID string back into a ProductID, grants the reward, looks up its price,
 * reports it and completes the purchase.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;

/// <summary>
/// Talks to the store: registers every ProductID by its name, starts purchases, hands a paid
/// product to IAPController and reports it to analytics. A failed purchase only clears
/// IAPController.buying.
/// </summary>
public class PurchaserController : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Set only by OnInitialized; null means the store is not ready yet or failed to start.
	/// </summary>
	private IStoreController storeController;

	private static PurchaserController _instance;
	public static PurchaserController Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType<PurchaserController>();
			}
			return _instance;
		}
	}

	void Start()
	{
		// Registers products only while no store controller is held.
		if (storeController == null)
		{
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			foreach (ProductID id in Enum.GetValues(typeof(ProductID)))
			{
				// Money packs can be bought again and again; everything else is bought once.
				builder.AddProduct(id.ToString(), id <= ProductID.extremeMoney ? ProductType.Consumable : ProductType.NonConsumable);
			}
			UnityPurchasing.Initialize(this, builder);
		}
	}

	public void Buy(ProductID product)
	{
		if (storeController != null)
		{
			// The outcome arrives later through ProcessPurchase or OnPurchaseFailed.
			storeController.InitiatePurchase(product.ToString());
		}
		else
		{
			Debug.Log("Purchasing not initialized, cannot buy " + product.ToString());
			IAPController.Instance.buying = false;
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		storeController = controller;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// A failed initialization leaves storeController null, so every later Buy takes the
		// logging branch.
		Debug.Log("Purchasing initialization failed: " + error.ToString());
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		// Enum.Parse throws on an ID that names no ProductID; the IDs come from the names added in
		// Start.
		ProductID product = (ProductID)Enum.Parse(typeof(ProductID), e.purchasedProduct.definition.id);
		// Stays 0 if no case matches, which reports a zero price.
		float cost = 0;

		switch (product)
		{
			case ProductID.smallMoney:
			case ProductID.mediumMoney:
			case ProductID.bigMoney:
			case ProductID.veryBigMoney:
			case ProductID.extremeMoney:
				// Money packs share their order with the Money sizes.
				IAPController.Instance.GiveMoney((Money)(int)product);
				// The price array uses the same index, so bigMoney (2) picks
				// BigMoneyToBuyOfferCost.
				cost = new float[] { IAPController.Instance.SmallMoneyToBuyOfferCost, IAPController.Instance.MediumMoneyToBuyOfferCost,
					IAPController.Instance.BigMoneyToBuyOfferCost, IAPController.Instance.VeryBigMoneyToBuyOfferCost,
					IAPController.Instance.ExtremeMoneyToBuyOfferCost }[(int)product];
				break;
			case ProductID.paint:
				IAPController.Instance.GivePaintGarage();
				cost = IAPController.Instance.PaintCost;
				break;
			case ProductID.dyno:
				IAPController.Instance.GiveDynoGarage();
				cost = IAPController.Instance.DynoCost;
				break;
			case ProductID.paintAndDyno:
				IAPController.Instance.GivePaintAndDynoGarage();
				cost = IAPController.Instance.DynoAndPaintCost;
				break;
			case ProductID.drive:
				IAPController.Instance.GiveDrive();
				cost = IAPController.Instance.DriveForFreeCost;
				break;
			case ProductID.bonus:
				IAPController.Instance.GiveBonus();
				cost = IAPController.Instance.EarningsBonusOfferCost;
				break;
			case ProductID.moneyAndBonus:
				IAPController.Instance.GiveMoneyAndBonus();
				cost = IAPController.Instance.MoneyAndBonusOfferCost;
				break;
			case ProductID.ultimate:
				IAPController.Instance.GiveEverything();
				cost = IAPController.Instance.UltimateBundleOfferCost;
				break;
		}

		// Analytics takes the price in cents.
		PluginsController.Instance.RegisterBuy("USD", Mathf.RoundToInt(cost * 100), e.purchasedProduct.definition.type.ToString(), product.ToString(), e.purchasedProduct.receipt);
		// Complete tells the store that the reward was granted, so the purchase is not kept
		// pending.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		Debug.Log("Purchase of " + product.definition.id + " failed: " + reason.ToString());
		IAPController.Instance.buying = false;
	}
}
