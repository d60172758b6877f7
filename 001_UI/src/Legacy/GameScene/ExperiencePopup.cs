/*
 * Shows an experience popup whose ad buttons and title depend on two inputs: whether ads are
 * available right now and whether the popup was opened from the bar. Show stores that origin flag,
 * and the controller reads it back through FromBar when an ad reward is requested.
 */
using Core.Attributes;
using UnityEngine;
using UnityEngine.UI;

namespace Legacy.GameScene
{
    public class ExperiencePopup : Core.CoreBehaviour
    {
        [SerializeField] private Text _adsRewardStarsText;

        [SerializeField] private Button _adsButton;

        [SerializeField] private Button _noAdsButton;

        [SerializeField] private Text _titleBarText;


        [CoreInject] private Ads.AdsManager _adsManager;

        [CoreInject] private UI.GameTranslator _gameTranslator;

        public bool FromBar => _fromBar;

        private bool _fromBar;
        private void RefreshAdsButton()
        {
            // Exactly one of the two buttons is visible, and the choice is made again on every
            // Show.
            var areAdsActives = _adsManager.IsAvailable();
            _adsButton.gameObject.SetActive(areAdsActives);
            _noAdsButton.gameObject.SetActive(!areAdsActives);
        }

        public void Show(bool fromBar)
        {
            _fromBar = fromBar;
            RefreshAdsButton();
            var title = fromBar ? "ADDITIONAL_EXPERIENCE_TITLE" : "NO_EXPERIENCE_TITLE";
            _titleBarText.text = _gameTranslator.Translate(title);
        }
    }
}
