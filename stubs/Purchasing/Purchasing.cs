// Stand-in for UnityEngine.Purchasing (Unity IAP, the billing service): the store knows the
// products it was configured with and answers every purchase unpaid (PaymentDeclined). Only a test
// that sets StandardPurchasingModule.approvePurchases makes purchases go through.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }

	public enum PurchaseProcessingResult { Complete, Pending }

	public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

	public enum InitializationFailureReason { NoProductsAvailable }

	public interface IExtensionProvider { }

	public interface IStoreController
	{
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public ProductType type { get; private set; }

		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public string receipt { get; internal set; }

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}
	}

	public class StandardPurchasingModule
	{
		// Off: every purchase is declined. Only tests switch it on.
		public static bool approvePurchases = false;

		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>
		/// Unity IAP finishes initialising later, after contacting the store; here the listener is
		/// called before Initialize returns.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			var store = new StoreController(listener, builder.products);
			listener.OnInitialized(store, store);
		}
	}

	class StoreController : IStoreController, IExtensionProvider
	{
		readonly IStoreListener listener;
		readonly List<ProductDefinition> products;

		public StoreController(IStoreListener listener, List<ProductDefinition> products)
		{
			this.listener = listener;
			this.products = products;
		}

		public void InitiatePurchase(string productId)
		{
			ProductDefinition definition = products.Find(p => p.id == productId);
			if (definition == null)
			{
				listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable)), PurchaseFailureReason.ProductUnavailable);
				return;
			}
			var product = new Product(definition);
			if (!StandardPurchasingModule.approvePurchases)
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N") + "\",\"Payload\":\"\"}";
			// The result ProcessPurchase returns is ignored. Unity IAP would keep a Pending
			// purchase open and deliver it again until it is confirmed.
			listener.ProcessPurchase(new PurchaseEventArgs(product));
		}
	}
}
