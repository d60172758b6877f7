/*
 * Runs the redeem-bonus-key screen: it sets up the top bar, shows a how-to text, enables
 * submitting only when the key has the expected length, and asks the provider how many stars the
 * key is worth. A non-zero result opens the confirmation popup, whose button publishes an
 * experience event and fades into the Academy scene; zero opens the failure popup. While a request
 * is pending the back button does nothing.
 */
using System.Collections;
using System.Threading.Tasks;
using Core;
using Core.Attributes;
using Localization;
using Saveable;
using Sounds;
using UI.Controls;
using UI.Experience;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VolleyballFirebaseDBProvider;

namespace UI.Bonuses {
    public class RedeemBonusKeySceneManager : CoreBehaviour {
        private const string DEFAULT_CONTENT = "-";
        private const string LAST_HOW_TO_TEXT_KEY = "howToGetRedeem";
        
        [SerializeField]
        private int _validKeyLength = 10;
        [SerializeField]
        private InputField _bonusKeyInputField;
        [SerializeField]
        private Button _submitButton;
        [SerializeField]
        private Text _howToText;
        [SerializeField]
        private GameObject _submitFailedPopup;
        [SerializeField]
        private RedeemBonusKeyConfirmedPopup _confirmedPopup;
        [SerializeField]
        private ChangeSceneDelayedPanel _changeSceneDelayedPanel;
        [SerializeField]
        private Image _codePanel;
        [SerializeField]
        private Sprite _enableCodeImage;
        [SerializeField]
        private Sprite _disableCodeImage;

        /// <summary>
        /// One provider instance serves every submit made on this screen.
        /// </summary>
        private readonly FirebaseProvider _provider = new FirebaseProvider(8000);

        [CoreInject]
        private VirtualStoreAssets _virtualStoreAssets;
        [CoreInject]
        private GameTranslator _gameTranslator;

        /// <summary>
        /// True only between a submit and its result; the back handler reads it so the screen stays
        /// open meanwhile.
        /// </summary>
        private bool _waitingForRedeemResult;
        
        protected override void OnAwake() {
            base.OnAwake();
            Publish(new TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate("REDEEM_BONUS_KEY"), false, false, null, OnBackButtonClick));

            // The button starts disabled; only the input handler turns it on once the key length
            // matches.
            _submitButton.interactable = false;
            _submitButton.onClick.AddListener(OnSubmitButtonClick);
            _bonusKeyInputField.onValueChanged.AddListener(OnInputFieldContentChanged);

            StartCoroutine(GetHowToText());
        }

        private IEnumerator GetHowToText() {
            // The last stored text, or "-", is shown at once while the cached or fetched text is
            // pending.
            _howToText.text = PlayerPrefs.GetString(LAST_HOW_TO_TEXT_KEY, DEFAULT_CONTENT);

            yield return null;
            if (!string.IsNullOrEmpty(HowToTextHolder.HowToText)) {
                _howToText.text = HowToTextHolder.HowToText;
                yield return null;
            } else {
                // English gets the English key; every other language falls back to the German one.
                HowToKey key = LanguagesManager.CurrentLanguage == GameLanguage.ENG
                    ? HowToKey.RedeemEnglish
                    : HowToKey.RedeemGerman;
                // The coroutine waits for the fetch and sets the text on the main thread.
                var task = HowToTextHolder.Retrieve(key);
                yield return new WaitUntil(() => task.IsCompleted);
                // A failed or cancelled fetch leaves the earlier text in place.
                if (!task.IsFaulted && !task.IsCanceled) {
                    _howToText.text = task.Result;
                }
                yield return null;
            }
        }

        private void OnInputFieldContentChanged(string content) {
            // With the default length of 10, a 9- or 11-character key keeps the button hidden, and
            // a 10-character one shows it along with the enabled code image.
            bool enableButton = content.Length == _validKeyLength;
            _codePanel.sprite = enableButton ? _enableCodeImage : _disableCodeImage;

            _submitButton.gameObject.SetActive(enableButton);
            _submitButton.interactable = enableButton;
        }

        private async void OnSubmitButtonClick() {
            _submitButton.interactable = false;
            _waitingForRedeemResult = true;

            // ConfigureAwait(true) resumes on the captured context, so the popups and flags below
            // are touched on the main thread.
            int stars = await _provider.GetStarsEncryptedKey(_bonusKeyInputField.text).ConfigureAwait(true);
            _virtualStoreAssets.AddVirtualCurrencyFromBonusCode(stars);

            _waitingForRedeemResult = false;
            // Zero stars is treated as a rejected key.
            if (stars == 0) {
                _submitFailedPopup.gameObject.SetActive(true);
            } else {
                _confirmedPopup.gameObject.SetActive(true);
                _confirmedPopup.SetAmountOfStars(stars);
            }
        }

        public void OnFailedPopupButtonClick() {
            _submitFailedPopup.gameObject.SetActive(false);
        }

        public void OnConfirmedPopupButtonClick() {
            _confirmedPopup.gameObject.SetActive(false);
            Publish(new ExperienceGainedEvent());
            _changeSceneDelayedPanel.gameObject.SetActive(true);
            _changeSceneDelayedPanel.ChangeScene(SceneName.Academy);
        }

        public void OnBackButtonClick() {
            if (_waitingForRedeemResult) {
                return;
            }

            Publish(new ButtonClickEvent(true));
            Publish(new SceneChangeEvent(SceneName.Back));
        }
    }
}
