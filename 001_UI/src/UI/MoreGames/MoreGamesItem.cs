/*
 * Implements one entry in a more-games list that opens a store page when tapped. The entry hides
 * itself during Awake unless its Android flag is set. On Start it wires the button and swaps in
 * the English artwork when needed. A click publishes a click-sound event, reports the chosen game
 * to analytics, then opens the address GetUrlForGame picks for the serialized _moreGames value.
 */
using Analytics;
using Core;
using Localization;
using Sounds;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MoreGames
{
    public class MoreGamesItem : CoreBehaviour
    {
        private const string DEFENSE_39_GP_URL = "https://play.google.com/store/apps/details?id=com.example.defense39&referrer=utm_source%3Dlevp2017%26utm_medium%3Dmoregames";
        private const string DEFENSE_39_APP_STORE_URL = "https://itunes.apple.com/app/idAPP_STORE_ID?pt=PROVIDER_TOKEN&ct=levp2017moregames&mt=8";
        private const string DEFENSE_39_WIN_STORE_URL = "http://www.windowsphone.com/s?appid=WINDOWS_STORE_APP_ID";

        private const string TAPPING_DOTS_GP_URL = "https://play.google.com/store/apps/details?id=com.example.fftd&referrer=utm_source%3Dlevp2017%26utm_medium%3Dmoregames";
        private const string TAPPING_DOTS_APP_STORE_URL = "https://itunes.apple.com/app/idAPP_STORE_ID?pt=PROVIDER_TOKEN&ct=levp2017moregames&mt=8";

        private const string BOMBER_GP_URL = "https://play.google.com/store/apps/details?id=com.example.bomber&referrer=utm_source%3Dlevp2017%26utm_medium%3Dmoregames";
        private const string BOMBER_APP_STORE_URL = "https://itunes.apple.com/us/app/idAPP_STORE_ID?pt=PROVIDER_TOKEN&ct=levp2017moregames&mt=8";
        private const string BOMBER_WIN_STORE_URL = "http://www.windowsphone.com/s?appid=WINDOWS_STORE_APP_ID";

        private const string AD_GP_URL = "https://play.google.com/store/apps/details?id=com.example.anotherdream&referrer=utm_source%3Dlevp2017%26utm_medium%3Dmoregames";
        private const string AD_APP_STORE_URL =
            "https://itunes.apple.com/app/idAPP_STORE_ID?pt=PROVIDER_TOKEN&ct=levp2017moregames&mt=8";

        private const string DOCUMENT_SCANNER_GP_URL = "https://play.google.com/store/apps/details?id=com.example.scandocuments&referrer=utm_source%3Dlevp2017%26utm_medium%3Dmoregames";

        [SerializeField] private Button _gameButton;
        [SerializeField] private Image _image;
        [SerializeField] private Sprite _spriteEng;
        [SerializeField] private bool _onAndroid;
        [SerializeField] private bool _onIOS;

        /// <summary>
        /// Selects both the store address and the value sent to analytics.
        /// </summary>
        [SerializeField] private MoreGames _moreGames;

        protected override void OnAwake()
        {
            base.OnAwake();
            // The entry is turned off at Awake when _onAndroid is false, so its Start never runs
            // and the button is never wired.
            if (!_onAndroid)
                gameObject.SetActive(false);
        }

        void Start()
        {
            _gameButton.onClick.AddListener(OnButtonClick);

            // The English sprite is used only when the language is English and a sprite is
            // assigned. Otherwise the image keeps the sprite set in the scene.
            if (LanguagesManager.CurrentLanguage == GameLanguage.ENG && _spriteEng != null)
            {
                _image.sprite = _spriteEng;
            }
        }

        public void OnButtonClick()
        {
            // The sound event and analytics report are sent even when no address exists for the
            // game.
            this.Publish(new ButtonClickEvent(true));
            ReportHelper.ReportMoreGamesButtonClick(_moreGames);

            var url = GetUrlForGame();
            if (!string.IsNullOrEmpty(url))
                Application.OpenURL(url);
        }

        /// <summary>
        /// Maps each known game to its Google Play address. Any other enum value returns an empty
        /// string, which OnButtonClick treats as having nothing to open.
        /// </summary>
        string GetUrlForGame()
        {
            switch (_moreGames)
            {
                case MoreGames.Defense39:
                    return DEFENSE_39_GP_URL;
                case MoreGames.AnotherDream:
                    return AD_GP_URL;
                case MoreGames.DocumentScanner:
                    return DOCUMENT_SCANNER_GP_URL;
                case MoreGames.TappingDots:
                    return TAPPING_DOTS_GP_URL;
                case MoreGames.Bomber:
                    return BOMBER_GP_URL;
                default:
                    return string.Empty;
            }
        }
    }
}
