/*
 * Displays one shop product and plays a star animation when that product is bought. Init must run
 * first. It resolves the injected managers, captures the stars text's base colour and font size
 * for the animation, fills the texts and image, and subscribes to purchase notifications. A click
 * publishes a button sound event and forwards the product to AcademySceneManager.
 */
using System;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using Development.Logging;
using Localization;
using Resources;
using Resources.ResourcesManagement;
using Sounds;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace UI.Academy
{
    public class ShopItem : MonoBehaviour
    {
        [SerializeField] private Text _productName = null;
        [SerializeField] private Text _productPrice = null;
        [SerializeField] private Text _productStars = null;
        [SerializeField] private Image _productImage = null;

        /// <summary>
        /// Captured once in Init, so the recover step returns to the original look even if a new
        /// animation starts mid-way.
        /// </summary>
        private Color _productStarsBaseColor;
        private int _productStarsBaseFontSize;

        private AcademySceneManager _academySceneManager;
        private ShopProduct _product;

        [CoreInject] private AssetBundleManager _assetBundleManager;
        [CoreInject] private GameTranslator _gameTranslator;
        [CoreInject] private InAppPurchaseManager _inAppPurchaseManager;

        /// <summary>
        /// Kept in a field so the holder stays reachable. Once it is collected, its finalizer
        /// unloads the sprite.
        /// </summary>
        private SmartAsset<Sprite> _productSpriteHolder;

        public void Init(ShopProduct product, AcademySceneManager manager)
        {
            this.ResolveMyDependencies();

            _academySceneManager = manager;
            _product = product;

            _productStarsBaseColor = _productStars.color;
            _productStarsBaseFontSize = _productStars.fontSize;

            SetData();
            _inAppPurchaseManager.OnProductPurchase += OnPurchaseCompleted;
        }

        private void OnPurchaseCompleted(Product purchaseProduct)
        {
            // Only a purchase whose definition id equals this product's id animates; other items
            // ignore the notification.
            if (purchaseProduct.definition.id.Equals(_product.Pr_Id))
            {
                AnimateStars();
            }
        }

        private void SetData()
        {
            // The id, trimmed on both sides, is the translation key; Pr_ProductName is not used.
            _productName.text = _gameTranslator.Translate(_product.Pr_Id.TrimEnd().TrimStart());
            _productPrice.text = _product.Pr_DisplayProductPrice;
            _productStars.text = "+" + _product.Pr_ProductStars;

            // The image name comes from the position. For example, position 3 loads
            // "product_item_3" from the "shop_products" bundle.
            var productName = $"product_item_{_product.Pr_Position}";
            LoadImage(productName);
        }

        private void LoadImage(string productName)
        {
            _productSpriteHolder = _assetBundleManager.GetAssetFromBundle<Sprite>("shop_products", productName);
            _productImage.sprite = _productSpriteHolder.Value;
        }

        /// <summary>
        /// The timeline runs in three steps. The font grows by 50 over 0 to 0.5 s, and alpha fades
        /// to 0.1 over 0.2 to 0.5 s. Both then return to their base values over 0.5 to 0.55 s, and
        /// the optional callback runs when the flow completes.
        /// </summary>
        public void AnimateStars(Action<AbstractGoTween> callback = null)
        {
            var color = _productStarsBaseColor;
            var fontSize = _productStarsBaseFontSize;
            color.a = 0.1f;

            //BLINK
            var colorTween = new GoTween(_productStars, 0.3f, new GoTweenConfig().colorProp("color", color).setEaseType(GoEaseType.ClampedElasticInOut));
            //RESIZE
            var fontTween = new GoTween(_productStars, 0.5f, new GoTweenConfig().intProp("fontSize", fontSize + 50).setEaseType(GoEaseType.ElasticIn));
            //RECOVER
            var recoverTween = new GoTween(_productStars, 0.05f, new GoTweenConfig().colorProp("color", _productStarsBaseColor).intProp("fontSize", fontSize).setEaseType(GoEaseType.CircInOut));

            var animationFlow = new GoTweenFlow();
            animationFlow.insert(0, fontTween).insert(0.2f, colorTween).insert(0.5f, recoverTween);

            if (callback != null)
            {
                animationFlow.setOnCompleteHandler(callback);
            }

            animationFlow.play();
        }

        public void OnButtonClick()
        {
            CoreGameEventsManager.Publish(this, new ButtonClickEvent(true));

            // The click event is published even when no scene manager was passed.
            if (_academySceneManager != null)
            {
                _academySceneManager.OnProductButtonClick(_product);
            }
        }
    }
}
