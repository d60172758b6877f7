/*
 * Previews the stadium whose id the save manager holds as PreviewStadiumId. On awake it shows the
 * price, publishes the top bar with the translated name and a back handler, and loads the large
 * image "hala" plus id from the "textures_stadium" bundle. SetLayout scales and shifts the image
 * container so that the stadium region of the image spans the parent width, then picks one of two
 * masks by whether that region fits vertically. Buying checks eligibility first and otherwise
 * shows the experience popup. A purchase locks input, buys offline, updates experience and
 * achievements, and sets and saves the current game's stadium. It then goes back after 1.5
 * seconds.
 */
using Achievements;
using Ads;
using Analytics;
using Core;
using Core.Attributes;
using Core.Reflection;
using Resources;
using Resources.ResourcesManagement;
using Saveable;
using Sounds;
using System.Collections;
using UI.Controls;
using UI.Experience;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UI.SelectStadium
{
    public class StadiumPreviewSceneManager : CoreBehaviour
    {
        /// <summary>
        /// Image width in pixels before scaling; SetLayout replaces it with the scaled width.
        /// </summary>
        private float _imageWidth = 1558;
        /// <summary>
        /// Stadium region in image pixels as left, top, right and bottom, giving a width of 1317 -
        /// 180 = 1137 and a height of 1557 - 12 = 1545.
        /// </summary>
        private Vector4 _baseStadiumCoords = new Vector4(180, 12, 1317, 1557);

        [SerializeField] private CanvasScaler _canvasScaler;

        [SerializeField] private Image _stadiumImage;

        [SerializeField] private RectTransform _imageContainerParent;

        [SerializeField] private GameObject _imageContainer;

        [SerializeField] private GameObject _globalLock;

        [SerializeField] private GameObject _maskScene;

        [SerializeField] private GameObject _maskStadium;

        [SerializeField] private RectTransform _experienceBar;

        [SerializeField] private Text _stadiumPriceLabel;

        [CoreInject] private AchievementsManager _achievementsManager;

        [CoreInject] private AssetBundleManager _assetBundleManager;

        [CoreInject] private GameSaveManager _gameSaveManager;

        [CoreInject] private VirtualStoreAssets _virtualStoreAssets;

        [CoreInject] private GameTranslator _gameTranslator;

        [CoreInject] private AdsManager _adsManager;

        private StadiumProduct _stadiumProduct;
        /// <summary>
        /// SetLayout sets this equal to the new width, treating the image as square.
        /// </summary>
        private float _imageHeight;

        [Dispose]
        private SmartAsset<Sprite> _spriteHolder;

        protected override void OnAwake()
        {
            base.OnAwake();

            ReloadStadium();
        }

        private void ReloadStadium()
        {
            _stadiumProduct = _virtualStoreAssets.GetStadium(_gameSaveManager.PreviewStadiumId);

            _stadiumPriceLabel.text = _stadiumProduct.Pr_Price.ToString();

            this.Publish(new TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate(_stadiumProduct.Pr_NameTag), false, false, null, OnBackButtonClick));
            StartCoroutine(LoadImage(_stadiumProduct.Pr_Id.ToString()));
        }

        private void SetLayout()
        {
            var imageParentWidth = _imageContainerParent.rect.width;
            var imageParentHeight = _imageContainerParent.rect.height;
            // Space taken by the experience bar is not available to the image.
            imageParentHeight -= _experienceBar.rect.height;


            // With no vertical room left, the layout is left unchanged.
            if (imageParentHeight <= 0)
            {
                return;
            }

            float stadiumCurrentSceneWidth = _baseStadiumCoords.z - _baseStadiumCoords.x;
            float stadiumCurrentSceneHeight = _baseStadiumCoords.w - _baseStadiumCoords.y;

            // if current stadium width is less than view width then don't resize
            if (imageParentWidth > stadiumCurrentSceneWidth)
            {
                return;
            }

            // Expresses the stadium region as fractions of the current image size, so the
            // fractions still hold after resizing.
            float propoX = _baseStadiumCoords.x / _imageWidth;
            float propoY = _baseStadiumCoords.y / _imageHeight;
            float propoW = stadiumCurrentSceneWidth / _imageWidth;
            float propoH = stadiumCurrentSceneHeight / _imageHeight;

            var differencePropo = 1.0f - propoW;
            // Widens the image so the region fills the parent: with parent 1000 and propoW about
            // 0.7298, the extra width is about 370, so the image becomes 1370 and the region about
            // 1000.
            var differenceInPixelWidth = imageParentWidth * differencePropo / propoW;
            var imageWidthOld = _imageWidth;
            var imageHeightOld = _imageHeight;
            _imageWidth = Mathf.FloorToInt(imageParentWidth + differenceInPixelWidth);
            _imageHeight = _imageWidth;

            _imageContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(_imageWidth, _imageHeight);
            // Shifts left by the scaled left margin plus half the size change, rounded up; with
            // the numbers above, that is about 158 + 94 = 252.
            float differenceX = (_imageWidth * propoX) + Mathf.Ceil((imageWidthOld - _imageWidth) / 2.0f);
            float differenceY = (_imageHeight * propoY) + Mathf.Ceil((imageHeightOld - _imageHeight) / 2.0f);

            _imageContainer.transform.localPosition = new Vector3(
                _imageContainer.transform.localPosition.x - differenceX,
                _imageContainer.transform.localPosition.y - differenceY,
                _imageContainer.transform.localPosition.z);

            // Height of the stadium region after scaling, compared with the free parent height to
            // pick a mask.
            stadiumCurrentSceneHeight = _imageHeight * propoH;

            // If the region fits vertically, only the stadium mask is shown; otherwise only the
            // scene mask is shown.
            if (stadiumCurrentSceneHeight <= imageParentHeight)
            {
                _maskStadium.SetActive(true);
                _maskScene.SetActive(false);
                return;
            }

            _maskStadium.SetActive(false);
            _maskScene.SetActive(true);
        }

        private IEnumerator LoadImage(string stadiumId)
        {
            yield return _assetBundleManager
                .GetAssetFromBundleAsync("textures_stadium", $"hala{stadiumId}", (SmartAsset<Sprite> spriteHolder) =>
                    {
                        _spriteHolder = spriteHolder;
                        _stadiumImage.sprite = _spriteHolder.Value;
                    });
        }

        private void OnBackButtonClick()
        {
            // Back is ignored while an ad is showing, and this also applies to the delayed call
            // after a purchase.
            if (_adsManager.IsShowing)
            {
                return;
            }

            this.Publish(new ButtonClickEvent());
            this.Publish(new SceneChangeEvent(SceneName.Back));
        }

        public void OnStadiumButtonClick()
        {
            // When the purchase is not allowed, the experience popup is shown and nothing is
            // bought or saved.
            if (!_virtualStoreAssets.CheckIfPurchaseIsAllowed(_stadiumProduct))
            {
                ExperiencePopupHelper.ShowExperiencePopupEvent(ExperienceReportPlace.Stadium);
                return;
            }

            // Blocks input, including a second purchase, during the delay before leaving.
            _globalLock.gameObject.SetActive(true);

            _virtualStoreAssets.BuyVirtualProductOffline(_stadiumProduct);
            this.Publish(new RefreshExperienceViewEvent());
            _achievementsManager.OnAchievementEvent(AchievementInfo.CreateNewStadium(_gameSaveManager.CurrentGameSaveInfo.CompetitionType));
            // Sets the new stadium on the current game, then persists it with Save.
            _gameSaveManager.CurrentGame.Value.StadiumId = _stadiumProduct.Pr_Id;
            _gameSaveManager.CurrentGame.Save();

            // Leaves through the same back handler, so if an ad is showing after 1.5 seconds, no
            // scene change happens.
            InvokeWithDelay(OnBackButtonClick, 1.5f);
        }
    }
}
