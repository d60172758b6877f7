/*
 * Controls the extra-challenge popup and the no-ads popup in the match scene, and refreshes the
 * experience view through published events. ChallengeScript drives it. It opens the
 * extra-challenge popup when a single-player team has no challenges left. It hides the popup after
 * a skip, a currency purchase or a failed ad. Opening the popup publishes a non-animated
 * experience refresh by default. The ad reward path instead publishes the animated refresh first
 * and then opens the popup without a second refresh. HidePopup also closes the no-ads popup, so
 * one call closes all three objects this class toggles.
 */
using Analytics;
using ClientNetworkLayer.Logic;
using Core;
using Core.Attributes;
using Sounds;
using UI.Experience;
using UI.Popups;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class ChallengeExperienceScript : CoreBehaviour
    {
        [SerializeField] private ExperienceReportPlace _experienceReportPlace;
        [SerializeField] private ChallengeScript _challengeScript;

        [SerializeField] private GameObject _extraChallengePopupObject;
        [SerializeField] private Canvas _challengePopupCanvas;
        [SerializeField] private GameObject _noAdsPopupObj;

        [CoreInject] private GameRulesChallenge _gameRulesChallenge = null!;
        [CoreInject] private Saveable.VirtualStoreAssets _virtualStoreAssets = null!;
        [CoreInject] private Saveable.StoreAssets _storeAssets = null!;
        [CoreInject] private Ads.AdsManager _adsManager = null!;
        [CoreInject] private UI.GameTranslator _gameTranslator = null!;

        /// <summary>
        /// Reopens the extra-challenge popup after the ad prompt is cancelled, with a plain,
        /// non-animated refresh of the experience view.
        /// </summary>
        public void OnCancelAdvertPopupClicked()
        {
            ShowExtraChallengePopup();
        }

        /// <summary>
        /// Passing false skips the refresh; the ad reward path does this because it has already
        /// published the animated refresh itself.
        /// </summary>
        public void ShowExtraChallengePopup(bool refreshTrainerExperienceValue = true)
        {
            if (refreshTrainerExperienceValue == true)
            {
                RefreshTrainerExperienceValue(false);
            }
            _challengePopupCanvas.gameObject.SetActive(true);
            _extraChallengePopupObject.SetActive(true);
        }

        public void HidePopup()
        {
            _extraChallengePopupObject.SetActive(false);
            _challengePopupCanvas.gameObject.SetActive(false);
            HideNoAdsPopup();
        }

        /// <summary>
        /// A cancel counts as declining the challenge; a negative result pays for it in currency
        /// if affordable, otherwise the experience popup opens and nothing is charged.
        /// </summary>
        private void OnPopupResult(PopupResult result)
        {
            if (result.ResultType == PopupResultType.Cancel)
            {
                _gameRulesChallenge.OnChallengeNotTaken();
            }

            // The price is checked and consumed with the same product key, so nothing is charged
            // unless the check passes.
            if (result.ResultType == PopupResultType.Negative)
            {
                if (_virtualStoreAssets.CheckIfPurchaseIsAllowed(
                        Saveable.VirtualStoreAssets.GetVirtualPriceOnProduct("challenge")) == false)
                {
                    ShowExperiencePopup(false);
                    return;
                }

                _storeAssets.ConsumeProduct(Saveable.VirtualStoreAssets.GetVirtualPriceOnProduct("challenge"));
                _challengeScript.OnChallengeTaken();
            }
        }

        public void ShowNoAdsPopup()
        {
            _noAdsPopupObj.SetActive(true);
        }

        public void HideNoAdsPopup()
        {
            _noAdsPopupObj.SetActive(false);
        }

        /// <summary>
        /// Opens the experience popup for the achievements place through the helper, passing on
        /// whether it was opened from the experience bar, then publishes a plain refresh.
        /// </summary>
        public void ShowExperiencePopup(bool ignore, bool fromBar = false)
        {
            ExperiencePopupHelper.ShowExperiencePopupEventForMatchScene(ExperienceReportPlace.Achievements, fromBar);
            RefreshTrainerExperienceValue(false);
        }

        /// <summary>
        /// Publishes ExperienceGainedEvent when animation is wanted and RefreshExperienceViewEvent
        /// otherwise; the animated default is used only by the ad reward path.
        /// </summary>
        public void RefreshTrainerExperienceValue(bool withAnim = true)
        {
            if (withAnim == true)
            {
                Publish(new ExperienceGainedEvent());
            }
            else
            {
                Publish(new RefreshExperienceViewEvent());
            }
        }
    }
}
