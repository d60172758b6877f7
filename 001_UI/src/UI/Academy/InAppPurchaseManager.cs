/*
 * Registers the static consumable product ids with Unity IAP, keeps the store controller once
 * initialization succeeds, and routes purchase results to StoreAssets and listeners.
 * InitializePurchasing does nothing once a controller and extension provider are stored, and
 * buying or restoring refuses to act until then. Each purchase is reported to StoreAssets first,
 * then to OnProductPurchase, and is acknowledged as Complete.
 */
using Core.Attributes;
using Core.Collections;
using Development.Logging;
using UnityEngine;
using UnityEngine.Purchasing;
using Debug = UnityEngine.Debug;

namespace UI.Academy
{
    [CoreRegister]
    public class InAppPurchaseManager : IStoreListener
    {
        private IStoreController _storeController;
        private IExtensionProvider _storeExtensionProvider;

        private readonly Saveable.StoreAssets _storeAssets;

        public System.Action OnProductsInitialized;
        public System.Action<string> OnProductsInitializationFailed;
        public System.Action<Product> OnProductPurchase;

        /// <summary>
        /// Both references arrive together in the initialization callback, so if either is null,
        /// initialization has not succeeded yet.
        /// </summary>
        private bool IsInitialized()
        {
            return _storeController != null && _storeExtensionProvider != null;
        }

        public InAppPurchaseManager(Saveable.StoreAssets storeAssets)
        {
            _storeAssets = storeAssets;
        }

        public void InitializePurchasing()
        {
            if (IsInitialized())
            {
                return;
            }

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Products come from the static ConsumableItems list rather than the injected
            // instance, and every id is registered as Consumable.
            Saveable.StoreAssets.ConsumableItems.Each(e => { builder.AddProduct(e, ProductType.Consumable); });

            // Initialization completes asynchronously through OnInitialized or OnInitializeFailed
            // on this listener.
            UnityPurchasing.Initialize(this, builder);
        }
//--- STORE CALLBACKS ---------------------------------------------

        //inherited
        void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            //UPDATE STATE
            _storeController = controller;
            _storeExtensionProvider = extensions;
            // The items are marked loaded only after the controller is stored, so
            // OnProductsInitialized listeners can buy immediately.
            _storeAssets.ItemsLoaded = true;
            OnProductsInitialized?.Invoke();
        }

        public void PurchaseProduct(string productId)
        {
            BuyProductID(productId);
        }

        /// <summary>
        /// Requires a successful initialization; no check is made here.
        /// </summary>
        public Product GetProduct(string productId)
        {
            return _storeController.products.WithID(productId);
        }

        private void BuyProductID(string productId)
        {
            if (!IsInitialized())
            {
                CoreLogger.Log(this, "BuyProductID FAIL. Not initialized.", LogLevel.Error);
                return;
            }

            var product = GetProduct(productId);

            // A product that is missing from the catalog or not available to purchase is only
            // logged.
            if (product != null && product.availableToPurchase)
            {
                CoreLogger.Log(this, string.Format("Purchasing product asychronously: '{0}'", product.definition.id), LogLevel.Info);
                _storeController.InitiatePurchase(product);
            }
            else
            {
                CoreLogger.Log(this, "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase", LogLevel.Warning);
            }
        }

        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // Restores only on the iPhone and macOS players, through the Apple extension; every
            // other platform logs an error.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                CoreLogger.Log(this, "RestorePurchases started ...", LogLevel.Info);

                var apple = _storeExtensionProvider.GetExtension<IAppleExtensions>();

                apple.RestoreTransactions(result =>
                {
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                CoreLogger.Log(this, "RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform, LogLevel.Error);
            }
        }

        //inherited
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
            OnProductsInitializationFailed?.Invoke(error.ToString());
        }

        //inherited
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // StoreAssets is updated before listeners such as ShopItem react.
            _storeAssets.OnPurchaseCompleted(args.purchasedProduct.definition.id);
            OnProductPurchase?.Invoke(args.purchasedProduct);

            // Complete tells Unity IAP the transaction is finished, so the store does not resend
            // it to ProcessPurchase.
            return PurchaseProcessingResult.Complete;
        }

        //inherited
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // The log shows the store-specific id, not the definition id.
            CoreLogger.Log(this, string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason),
                LogLevel.Error);
        }
    }
}
