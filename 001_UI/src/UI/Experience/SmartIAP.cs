using System;
using System.Collections.Generic;
using Development.Logging;
using UnityEngine.Purchasing;

namespace UI.Experience
{
	/// <summary>
	/// The game's one access to the in-app store for product information (titles, prices, currency). Initialize registers
	/// the consumable and non-consumable product ids with the store (Unity IAP); once the store has answered, GetItemInfo
	/// and GetItemPrice give what it told about each product. Until then, or for an unknown id, there is no item (null)
	/// and the price is 0. Buying goes through the store itself (UI.Academy.InAppPurchaseManager).
	/// </summary>
	public class SmartIAP : IStoreListener
	{
		private static SmartIAP _instance;

		private readonly Dictionary<string, SmartIAPItem> _items = new Dictionary<string, SmartIAPItem>();
		private bool _initializing;
		private Action _onInitialized;
		private Action<string> _onInitializeFailed;

		public static SmartIAP Instance()
		{
			return _instance ?? (_instance = new SmartIAP());
		}

		/// <summary>
		/// Asks the store (Unity IAP, which picks the platform's store itself) for the given products; subscriptionItems
		/// are registered as subscriptions. The store selection, key and flags are the caller's store options and change
		/// nothing in what is asked for.
		/// </summary>
		public void Initialize(SmartIAPStoreSelection storeSelection, string storePublicKey, string[] subscriptionItems,
			bool testMode, bool restorePurchases, string[] consumableItems, string[] nonConsumableItems,
			Action onInitialized, Action<string> onInitializeFailed, bool logPurchases, bool validateReceipts)
		{
			if (_initializing)
			{
				return;
			}

			_initializing = true;
			_onInitialized = onInitialized;
			_onInitializeFailed = onInitializeFailed;

			var l_builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			AddProducts(l_builder, consumableItems, ProductType.Consumable);
			AddProducts(l_builder, nonConsumableItems, ProductType.NonConsumable);
			AddProducts(l_builder, subscriptionItems, ProductType.Subscription);
			UnityPurchasing.Initialize(this, l_builder);
		}

		public SmartIAPItem GetItemInfo(string itemId)
		{
			SmartIAPItem l_item;
			return itemId != null && _items.TryGetValue(itemId, out l_item) ? l_item : null;
		}

		public decimal GetItemPrice(string itemId)
		{
			SmartIAPItem l_item = GetItemInfo(itemId);
			return l_item == null ? 0m : l_item.price;
		}

		private static void AddProducts(ConfigurationBuilder builder, string[] items, ProductType type)
		{
			if (items == null)
			{
				return;
			}

			foreach (string l_item in items)
			{
				builder.AddProduct(l_item, type);
			}
		}

		void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			_initializing = false;
			foreach (Product l_product in controller.products.all)
			{
				_items[l_product.definition.id] = new SmartIAPItem
				{
					title = l_product.metadata.localizedTitle,
					currency = l_product.metadata.isoCurrencyCode,
					price = l_product.metadata.localizedPrice
				};
			}
			_onInitialized?.Invoke();
		}

		void IStoreListener.OnInitializeFailed(InitializationFailureReason error)
		{
			_initializing = false;
			CoreLogger.Log(this, "Store initialization failed: " + error, LogLevel.Warning);
			_onInitializeFailed?.Invoke(error.ToString());
		}

		PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs args)
		{
			return PurchaseProcessingResult.Complete;
		}

		void IStoreListener.OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
		}
	}
}
