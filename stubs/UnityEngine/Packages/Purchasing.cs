// Stands in for Unity IAP (package com.unity.purchasing, UnityEngine.Purchasing). The store knows the products the
// game configures, with the prices its console holds (EngineHost.StorePrices, set by the start), and takes no money:
// every purchase is answered as failed, and a restore finds nothing. Only a test's own call to
// EngineHost.CompletePurchaseForTest makes a product paid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable = 0,
		NonConsumable = 1,
		Subscription = 2,
	}

	public enum PurchaseProcessingResult
	{
		Complete = 0,
		Pending = 1,
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable = 0,
		NoProductsAvailable = 1,
		AppNotKnown = 2,
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable = 0,
		ExistingPurchasePending = 1,
		ProductUnavailable = 2,
		SignatureInvalid = 3,
		UserCancelled = 4,
		PaymentDeclined = 5,
		DuplicateTransaction = 6,
		Unknown = 7,
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			storeSpecificId = id;
			this.type = type;
		}

		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; } = "";
		/// <summary>
		/// Never filled here, even for products that have a price; Unity IAP takes the title from
		/// the store.
		/// </summary>
		public string localizedTitle { get; internal set; } = "";
		public string isoCurrencyCode { get; internal set; } = "";
		public decimal localizedPrice { get; internal set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			metadata = new ProductMetadata();
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		/// <summary>
		/// Always true here; in Unity IAP it depends on whether the store returned the product.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
		public bool hasReceipt { get; internal set; }
	}

	public class ProductCollection
	{
		readonly List<Product> m_Products;

		internal ProductCollection(List<Product> products) { m_Products = products; }

		public Product[] all { get { return m_Products.ToArray(); } }

		public Product WithID(string id) { return m_Products.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

		public Product purchasedProduct { get; private set; }
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void InitiatePurchase(string productId);
	}

	public interface IStoreExtension
	{
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance() { return s_Instance; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

		ConfigurationBuilder() { }

		/// <summary>
		/// The modules are ignored here and a fresh builder is returned; in Unity IAP the module
		/// picks the store implementation that serves the purchases.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			m_Products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		internal static Store s_Store;

		// The store answers on the next frame, as a real store answers later.
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store l_store = new Store(listener, builder.m_Products);
			s_Store = l_store;
			Engine.s_FrameStartActions.Add(() => listener.OnInitialized(l_store, l_store));
		}
	}

	internal sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
	{
		readonly IStoreListener m_Listener;
		readonly ProductCollection m_Products;

		internal Store(IStoreListener listener, List<ProductDefinition> definitions)
		{
			m_Listener = listener;
			m_Products = new ProductCollection(definitions.ConvertAll(d => new Product(d)));
			foreach (Product l_product in m_Products.all)
			{
				if (EngineHost.StorePrices.TryGetValue(l_product.definition.id, out var l_price))
				{
					l_product.metadata.localizedPrice = l_price.Price;
					l_product.metadata.isoCurrencyCode = l_price.Currency;
					l_product.metadata.localizedPriceString = l_price.PriceString;
				}
			}
		}

		public ProductCollection products { get { return m_Products; } }

		public void InitiatePurchase(Product product)
		{
			// Every product fails with PaymentDeclined, at the start of a later frame; the real
			// store shows the platform's payment flow.
			Engine.s_FrameStartActions.Add(() => m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
		}

		public void InitiatePurchase(string productId) { InitiatePurchase(m_Products.WithID(productId)); }

		public T GetExtension<T>() where T : IStoreExtension { return this is T l_ext ? l_ext : default(T); }

		public void RestoreTransactions(Action<bool> callback) { Engine.s_FrameStartActions.Add(() => callback(true)); }

		// Only for tests: the product counts as paid and the listener processes the purchase.
		internal bool CompletePurchase(string productId)
		{
			Product l_product = m_Products.WithID(productId);
			if (l_product == null)
				return false;
			l_product.hasReceipt = true;
			m_Listener.ProcessPurchase(new PurchaseEventArgs(l_product));
			return true;
		}
	}
}
