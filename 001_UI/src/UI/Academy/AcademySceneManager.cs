/*
 * Builds the in-app purchase shop screen. On start it sets the top bar, subscribes to the purchase
 * manager's initialization and purchase events, and starts store initialization. When product data
 * is loaded it fills a scroll view with one item view per shop product, and adds a redeem-code
 * button first when the game scene is not current. When data is not loaded it hides the shop
 * content and shows an error text. Product and restore buttons forward to the purchase manager, a
 * completed purchase raises an achievement event and refreshes the experience view, and
 * BeforeDispose removes the event handlers.
 */
using System;
using System.Collections.Generic;
using Achievements;
using Core;
using Core.Attributes;
using Saveable;
using Sounds;
using UI.Controls;
using UI.Experience;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UI.Academy
{
    public class AcademySceneManager : CoreBehaviour
    {
        const string GP_API_KEY = "GOOGLE_PLAY_PUBLIC_KEY_PLACEHOLDER";

        //objects that must be hidden when error found
        [SerializeField]
        private GameObject[] _objectsToHideWhenError;
        [SerializeField]
        private GameObject _scrollViewObject;
        [SerializeField]
        private Text _shopErrorText;
        [SerializeField]
        private GameObject _scrollViewContentObject;
        [SerializeField]
        private GameObject _shopItemPrefab;
        [SerializeField]
        private GameObject _redeemBonusCodePrefab;

        /// <summary>
        /// Rebuilt by InitProductList in the order of StoreAssets.AllShopItems; each entry's
        /// Pr_Position is its index in that array.
        /// </summary>
        private List<ShopProduct> _productList;

        [CoreInject]
        private GameTranslator _gameTranslator;
        [CoreInject]
        private AchievementsManager _achievementsManager;
        [CoreInject]
        private StoreAssets _storeAssets;
        [CoreInject]
        private InAppPurchaseManager _inAppPurchaseManager;

        private void Start()
        {
            // Opened from the game scene, the top bar gets OnBackButton as its back callback so
            // the shop can unload itself; otherwise a null callback is passed.
            if (CoreSceneManager.LastSceneName == SceneName.Game)
            {
                Publish(new UI.Controls.TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate("SHOP_SCENE_NAME"), true, false, null, OnBackButton));
            }
            else
            {
                Publish(new UI.Controls.TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate("SHOP_SCENE_NAME"), true, true, null, null));
            }
            
            // Subscribing before InitShop lets events raised while InitializePurchasing runs reach
            // this screen.
            _inAppPurchaseManager.OnProductsInitialized += OnItemDataReady;
            _inAppPurchaseManager.OnProductsInitializationFailed += OnItemDataFailed;
            _inAppPurchaseManager.OnProductPurchase += OnPurchaseCompleted;


            InitShop();
        }

        /// <summary>
        /// Removes the same three handlers added in Start, so the purchase manager stops calling
        /// into this object after disposal.
        /// </summary>
        protected override void BeforeDispose()
        {
            base.BeforeDispose();
            _inAppPurchaseManager.OnProductsInitialized -= OnItemDataReady;
            _inAppPurchaseManager.OnProductsInitializationFailed -= OnItemDataFailed;
            _inAppPurchaseManager.OnProductPurchase -= OnPurchaseCompleted;
        }

        #region Events
        /// <summary>
        /// The error string is ignored; every initialization failure leads to the same error state.
        /// </summary>
        private void OnItemDataFailed(string error)
        {
            SetErrorVisible(true);
        }
        private void OnItemDataReady()
        {
            OnProductsReceived();
        }
        private void OnPurchaseCompleted(Product receipt)
        {
            _achievementsManager.OnAchievementEvent(AchievementInfo.CreateBoughtInApp());
            Publish(new RefreshExperienceViewEvent());
        }
        #endregion

        /// <summary>
        /// Decides by _storeAssets.ItemsLoaded, not by who called it, so it serves both the direct
        /// call at the end of InitShop and the initialized event. Each call on the loaded path
        /// instantiates a new set of views under the content object without removing earlier ones.
        /// </summary>
        private void OnProductsReceived()
        {
            if (!_storeAssets.ItemsLoaded)
            {
                SetErrorVisible(true);
            }
            else
            {
                InitProductList();
                // Passing false only hides the error text; objects deactivated by an earlier error
                // call are not re-enabled here, and only the scroll view is switched back on
                // explicitly.
                SetErrorVisible(false);
                _scrollViewObject.SetActive(true);
                // Checks the current scene, while Start and OnBackButton check LastSceneName. The
                // button is created before the product loop, so it is placed ahead of the products
                // in the content.
                if (!CoreSceneManager.IsCurrentScene(SceneName.Game.ToString()))
                {
                    InitializeRedeemBonusStarsButton();
                }
                foreach (var product in _productList)
                {
                    GameObject itemWindow = Instantiate(_shopItemPrefab);
                    // worldPositionStays false keeps the prefab's local layout values, letting the
                    // content layout position the item.
                    itemWindow.transform.SetParent(_scrollViewContentObject.transform, false);
                    // Passing this lets the item call back into OnProductButtonClick.
                    itemWindow.GetComponent<ShopItem>().Init(product, this);
                }
            }
        }

        private void InitializeRedeemBonusStarsButton()
        {
            GameObject button = Instantiate(_redeemBonusCodePrefab);
            button.transform.SetParent(_scrollViewContentObject.transform, false);
            button.GetComponent<Button>().onClick.AddListener(() =>
            {
                var sceneChangeEvent = new SceneChangeEvent(SceneName.RedeemBonusKey);
                Publish(sceneChangeEvent);
            });
        }

        /// <summary>
        /// For each id it asks the purchase manager for the product and copies its localized price
        /// and title; the star count comes from StoreAssets. An empty id array gives an empty list.
        /// </summary>
        private void InitProductList()
        {
            string[] products = StoreAssets.AllShopItems;
            _productList = new List<ShopProduct>(products.Length);
            for (int i = 0; i < products.Length; i++)
            {
                var product = _inAppPurchaseManager.GetProduct(products[i]);
                _productList.Add(new ShopProduct()
                {
                    Pr_DisplayProductPrice = product.metadata.localizedPriceString,
                    Pr_Id = products[i],
                    Pr_ProductStars = StoreAssets.GetQuantityOnConsumableProductForSinglePurchase(products[i]),
                    Pr_Position = i,
                    Pr_ProductName = _inAppPurchaseManager.GetProduct(products[i]).metadata.localizedTitle
                });
            }
        }

        private void InitShop()
        {
            SmartIAPStoreSelection storeState = SmartIAPStoreSelection.GooglePlayStore;

            try
            {
                // If items are already loaded no initialization runs and the call below builds the
                // shop at once.
                if (!_storeAssets.ItemsLoaded)
                {
                    SmartIAP.Instance().Initialize(storeState,
                        GP_API_KEY,
                        null,
                        false,
                        true,
                        StoreAssets.ConsumableItems,
                        StoreAssets.GetNonConsumableItems,
                        null,
                        null,false,false);
                    _inAppPurchaseManager.InitializePurchasing();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Exception occur during initializing shop: " + e);
            }
            OnProductsReceived();
        }
        
        public void OnProductButtonClick(ShopProduct product)
        {
            // The result comes back through OnProductPurchase, handled in OnPurchaseCompleted.
            _inAppPurchaseManager.PurchaseProduct(product.Pr_Id);
        }

        public void OnRestoreButtonClick()
        {
            ButtonClickEvent buttonClickEvent = new ButtonClickEvent(true);
            Publish(buttonClickEvent);

            _inAppPurchaseManager.RestorePurchases();
        }


        private void OnBackButton()
        {
            ButtonClickEvent buttonClickEvent = new ButtonClickEvent(true);
            Publish(buttonClickEvent);

            // Opened over the game, only the Academy scene is unloaded so the game stays loaded;
            // otherwise navigation goes back a scene.
            if (CoreSceneManager.LastSceneName == SceneName.Game)
            {
                Publish(new SceneUnloadEvent(SceneName.Academy));
            }
            else
            {
                var sceneChangeEvent = new SceneChangeEvent(SceneName.Back);
            
                Publish(sceneChangeEvent);
            }
        }
        
        /// <summary>
        /// Only true deactivates the listed objects; false leaves them as they are.
        /// </summary>
        private void SetErrorVisible(bool visible)
        {
            if (visible)
            {
                foreach (GameObject obj in _objectsToHideWhenError)
                {
                    obj.SetActive(false);
                }
            }
            _shopErrorText.gameObject.SetActive(visible);
        }
    }
}
