/*
 * Fills one cell of an effects grid from an EffectProduct and forwards its clicks to a
 * ChangeEffectSceneManager. SetData picks one of three layouts from the price: -1 goes to
 * SetNoEffect, 0 goes to SetComingSoon, and any other value gets the regular locked or unlocked
 * layout. Every layout loads a small sprite from the "effects" asset bundle through
 * LoadEffectSprite, which keeps only the latest asset holder. The manager and position stored by
 * SetData or SetNoEffect are what OnEffectBtnClick later passes back, so one of those must run
 * before a click.
 */
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Core.Reflection;
using Resources;
using Resources.ResourcesManagement;
using Sounds;
using System.Collections;
using UI.Effects;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace UI.Controls
{
	public class EffectGridItem : CoreBehaviour
	{
		[SerializeField]
		private Text _effectName;
		[SerializeField]
		private Image _effectNameImage;

        [SerializeField]
        private Color _unlockColorText;
        [SerializeField]
        private Color _lockColorText;

        [SerializeField]
        private Text _priceText;
        [SerializeField]
        private Text _unlockText;
        [SerializeField]
        private Text _previewText;

        [SerializeField]
        private GameObject _priceObject;
        [SerializeField]
        private GameObject _unlockObject;
        [SerializeField]
        private GameObject _previewObject;

        [SerializeField]
        private Image _effectNameBarSprite;
        [SerializeField]
        private Image _effectNameBackground;
        [SerializeField]
        private Sprite _currentEffectNameBarSprite;
        [SerializeField]
        private Sprite _defaultEffectNameBarSprite;
        [SerializeField]
        private Color _effectCurrentColorBackground;
        [SerializeField]
        private Color _effectDefaultFirstColorBackground;
        [SerializeField]
        private Color _effectDefaultSecondColorBackground;


        [SerializeField]
		private ScrollButton _scrollButton;

		/// <summary>
		/// Checked by OnEffectBtnClick; when true, the click is ignored before anything is
		/// published.
		/// </summary>
		private bool _comingSoon;
		/// <summary>
		/// Index passed back to the manager on click; only SetData and SetNoEffect set it.
		/// </summary>
		private int _position;
		private ChangeEffectSceneManager _changeEffectSceneManager;

        /// <summary>
        /// Holder of the sprite asset currently shown; LoadEffectSprite disposes the previous one
        /// before replacing it.
        /// </summary>
        [Dispose]
        private SmartAsset<Sprite> _spriteHolder;

        [CoreInject]
        private GameTranslator _gameTranslator;
        [CoreInject]
        private AssetBundleManager _assetBundleManager;

        public void SetData(ChangeEffectSceneManager manager, int position, EffectProduct effect, bool isCurrent)
		{
            // Price doubles as a mode flag: -1 marks a no-effect entry and 0 marks an entry that
            // is not yet available.
            if (effect.Pr_Price == -1)
            {
                SetNoEffect(manager, position, effect, isCurrent);
                return;
            }
            if (effect.Pr_Price == 0)
            {
                SetComingSoon(effect);
                return;
            }
            
            _changeEffectSceneManager = manager;
			_position = position;

            _previewText.text = _gameTranslator.Translate("PREVIEW");
            _effectName.text = _gameTranslator.Translate(effect.Pr_NameTag);
            _effectName.color = effect.Pr_IsLock ? _lockColorText : _unlockColorText;
            StartCoroutine(LoadEffectSprite(effect.Pr_Id));

            // Locked effects show both preview and price, and unlocked ones hide both.
            _previewObject.SetActive(effect.Pr_IsLock);
            _priceObject.SetActive(effect.Pr_IsLock);
            _effectNameBarSprite.sprite = isCurrent ? _currentEffectNameBarSprite : _defaultEffectNameBarSprite;

            if (isCurrent)
            {
                _effectNameBackground.color = _effectCurrentColorBackground;
            }
            else
            {
                // Non-current rows alternate their background colour by id: Pr_Id 3 gives (3+1)%2
                // = 0 and the second colour, while Pr_Id 2 gives 1 and the first colour.
                _effectNameBackground.color = ((effect.Pr_Id + 1) % 2) == 0 ? _effectDefaultSecondColorBackground : _effectDefaultFirstColorBackground;
            }

            if (effect.Pr_IsLock)
            {
                _priceText.text = effect.Pr_Price.ToString();
            }
        }

        /// <summary>
        /// Lays out an entry with no price: the price, preview and unlock parts are all hidden,
        /// while the name, sprite, bar and background follow the same rules as SetData.
        /// </summary>
        private void SetNoEffect(ChangeEffectSceneManager manager, int position, EffectProduct effect, bool isCurrent)
        {
            _changeEffectSceneManager = manager;
            _position = position;
            
            _effectName.text = _gameTranslator.Translate(effect.Pr_NameTag);
            _effectName.color = effect.Pr_IsLock ? _lockColorText : _unlockColorText;

            StartCoroutine(LoadEffectSprite(effect.Pr_Id));

            _priceObject.SetActive(false);
            _previewObject.SetActive(false);
            _unlockObject.SetActive(false);

            _effectNameBarSprite.sprite = isCurrent ? _currentEffectNameBarSprite : _defaultEffectNameBarSprite;

            if (isCurrent)
            {
                _effectNameBackground.color = _effectCurrentColorBackground;
            }
            else
            {
                _effectNameBackground.color = _effectNameBackground.color = ((effect.Pr_Id + 1) % 2) == 0 ? _effectDefaultSecondColorBackground : _effectDefaultFirstColorBackground;
            }
        }

        /// <summary>
        /// Layout for an entry that is not yet available: the scroll button is made
        /// non-interactable, the name always uses the lock colour, the sprite is the shared "soon"
        /// image and the bar never shows as current. Manager and position are not stored here.
        /// </summary>
        private void SetComingSoon(EffectProduct effect)
        {
            _scrollButton.interactable = false;
            _unlockText.text = _gameTranslator.Translate("COMING_SOON");
            _effectName.text = _gameTranslator.Translate(effect.Pr_NameTag);
            _effectName.color = _lockColorText;
            // Uses the string overload, so the asset name becomes effect_small_soon.
            StartCoroutine(LoadEffectSprite("soon"));
            _priceObject.SetActive(false);
            
            _effectNameBarSprite.sprite = _defaultEffectNameBarSprite;
            _effectNameBackground.color = ((effect.Pr_Id + 1) % 2) == 0 ? _effectDefaultSecondColorBackground : _effectDefaultFirstColorBackground;

            if (effect.Pr_IsLock)
            {
                _priceText.text = effect.Pr_Price.ToString();
            }
            // The unlock object holds the coming-soon text and is shown only for locked entries.
            _unlockObject.SetActive(effect.Pr_IsLock);
            _previewObject.SetActive(false);
        }

        /// <summary>
        /// Publishes a button click event first, then tells the manager which position was chosen;
        /// this relies on the manager that SetData or SetNoEffect stored.
        /// </summary>
        public void OnEffectBtnClick() //called in editor
		{
			if(_comingSoon)
			{
				return;
			}
            CoreGameEventsManager.Publish(this, new ButtonClickEvent(true));
            _changeEffectSceneManager.OnEffectButtonClick(_position);
        }

        /// <summary>
        /// Integer ids map to asset names such as effect_small_7 through the string overload.
        /// </summary>
        private IEnumerator LoadEffectSprite(int id)
        {
            yield return LoadEffectSprite(id.ToString());
        }

        /// <summary>
        /// The bundle lookup is a direct call, so the sprite is assigned in the coroutine's first
        /// step; the trailing yield only ends it on the next frame.
        /// </summary>
        private IEnumerator LoadEffectSprite(string id)
        {
            var loadedBundleHolder = _assetBundleManager.GetAssetFromBundle<Sprite>("effects", "effect_small_" + id);
            // Disposing the old holder before storing the new one releases the previous sprite
            // when the item is filled again.
            _spriteHolder?.Dispose();
            _spriteHolder = loadedBundleHolder;
            _effectNameImage.sprite = loadedBundleHolder.Value;
            yield return null;
        }
    }
}
