/*
 * Fills one cell of the stadium selection grid from a StadiumProduct. It sets the name, colours
 * and lock, price and preview badges, and loads a small image asynchronously from the "stadiums"
 * bundle. A product with price zero becomes a coming-soon cell: its ScrollButton is disabled and
 * it shows the "soon" image. Other cells keep the scene manager and their position, so a click
 * reports that position back. The loaded sprite holder is kept in a field marked for disposal.
 */
using Core;
using Core.Attributes;
using Core.Reflection;
using Resources;
using Resources.ResourcesManagement;
using System.Collections;
using System.Collections.Generic;
using UI.Controls;
using UnityEngine;
using UnityEngine.UI;

namespace UI.SelectStadium
{
    public class StadiumGridItem : CoreBehaviour
    {
        [SerializeField] private Text _stadiumName;

        [SerializeField] private Image _stadiumImage;

        [SerializeField] private Color _unlockColorText;

        [SerializeField] private Color _lockColorText;

        [SerializeField] private Text _priceText;

        [SerializeField] private Text _unlockText;

        [SerializeField] private Text _previewText;

        [SerializeField] private GameObject _priceObject;

        [SerializeField] private GameObject _unlockObject;

        [SerializeField] private GameObject _previewObject;

        [SerializeField] private Image _stadiumBarImage;

        [SerializeField] private Image _stadiumBackagroundImage;

        [SerializeField] private Sprite _currentStadiumBarSprite;

        [SerializeField] private Sprite _defaultStadiumBarSprite;

        [SerializeField] private Color _stadiumCurrentColorBackground;

        [SerializeField] private Color _stadiumDefaultFirstColorBackground;

        [SerializeField] private Color _stadiumDefaultSecondColorBackground;

        private bool _comingSoon;
        private int _position;
        private SelectStadiumSceneManager _selectStadiumSceneManager;

        [Dispose]
        private SmartAsset<Sprite> _spriteHolder;

        /// <summary>
        /// Called once per cell; the position passed here is what OnStadiumButtonClick later
        /// reports.
        /// </summary>
        public void SetData(SelectStadiumSceneManager selectStadiumSceneManager, int position, StadiumProduct stadium,
            bool isCurrent, GameTranslator translator, AssetBundleManager assetBundleManager)
        {
            _stadiumName.text = translator.Translate(stadium.Pr_NameTag);

            if (stadium.Pr_Price == 0) //if is "coming soon" item
            {
                // This branch stores neither the manager nor the position; SetComingSoon disables
                // the button instead.
                SetComingSoon(assetBundleManager, translator, stadium);
            }
            else
            {
                _selectStadiumSceneManager = selectStadiumSceneManager;
                _position = position;

                // Locked stadiums get the lock text colour and unlocked ones the unlock colour.
                _stadiumName.color = stadium.Pr_IsLock ? _lockColorText : _unlockColorText;

                StartCoroutine(LoadImage(assetBundleManager, stadium.Pr_Id.ToString()));

                // The preview and price badges are shown only for locked stadiums.
                _previewObject.SetActive(stadium.Pr_IsLock);
                _priceObject.SetActive(stadium.Pr_IsLock);

                _stadiumBarImage.sprite = isCurrent ? _currentStadiumBarSprite : _defaultStadiumBarSprite;

                if (isCurrent)
                {
                    _stadiumBackagroundImage.color = _stadiumCurrentColorBackground;
                }
                else
                {
                    // Non-current cells alternate by id parity: even ids get the second colour and
                    // odd ids the first, so id 4 gets the second colour.
                    _stadiumBackagroundImage.color = stadium.Pr_Id % 2 == 0 ? _stadiumDefaultSecondColorBackground : _stadiumDefaultFirstColorBackground;
                }

                if (stadium.Pr_IsLock)
                {
                    _priceText.text = stadium.Pr_Price.ToString();
                }
            }
        }

        private void SetComingSoon(AssetBundleManager assetBundleManager, GameTranslator translator, StadiumProduct stadium)
        {
            // Expects a ScrollButton on the same GameObject.
            GetComponent<ScrollButton>().interactable = false;
            _unlockText.text = translator.Translate("COMING_SOON");
            _stadiumName.color = _lockColorText;
            StartCoroutine(LoadImage(assetBundleManager, "soon"));
            _priceObject.SetActive(false);
            _stadiumBarImage.sprite = _defaultStadiumBarSprite;
            _stadiumBackagroundImage.color = stadium.Pr_Id % 2 == 0 ? _stadiumDefaultSecondColorBackground : _stadiumDefaultFirstColorBackground;

            // This branch runs only with price 0, so a locked coming-soon cell shows "0".
            if (stadium.Pr_IsLock)
            {
                _priceText.text = stadium.Pr_Price.ToString();
            }

            // The COMING_SOON label is shown only when the product is locked.
            _unlockObject.SetActive(stadium.Pr_IsLock);
            _previewObject.SetActive(false);
        }

        public void OnStadiumButtonClick()
        {
            if (_comingSoon)
            {
                return;
            }

            this.Publish(new Sounds.ButtonClickEvent());
            _selectStadiumSceneManager.OnStadiumButtonClick(_position);
        }

        private IEnumerator LoadImage(AssetBundleManager assetBundleManager, string stadiumId)
        {
            // The asset name is "stadium_small_" plus the id, so id 3 loads "stadium_small_3" and
            // the coming-soon cell loads "stadium_small_soon".
            yield return assetBundleManager
                .GetAssetFromBundleAsync("stadiums", "stadium_small_" + stadiumId,
                    (SmartAsset<Sprite> spriteHolder) =>
                    {
                        // The holder is kept in the field marked for disposal, so the sprite lives
                        // as long as this item.
                        _spriteHolder = spriteHolder;
                        _stadiumImage.sprite = _spriteHolder.Value;
                    });
        }
    }
}
