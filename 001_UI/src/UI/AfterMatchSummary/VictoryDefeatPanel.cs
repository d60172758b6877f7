/*
 * Drives the after-match victory or defeat panel and its ad bonus. Start treats three sets for the
 * down team as a player victory, shows the matching panel and displays the reward for both
 * outcomes by set length. It also grants the match reward once, guarded by a flag saved with the
 * match. The bonus button plays an ad; a finished ad saves the bonus as taken and grants the match
 * reward twice more, while no available ad disables the button and shows a popup. A looping tween
 * fades the bonus icon until the bonus is used or the object is disposed.
 */
using Ads;
using Core;
using Core.Attributes;
using Saveable;
using Sounds;
using UI.Experience;
using UI.Popups;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI.AfterMatchSummary
{
    public class VictoryDefeatPanel : CoreBehaviour
    {
        /// <summary>
        /// Blocks repeated bonus clicks; reset only when an ad ends without finishing.
        /// </summary>
        private bool _bonusClicked;

        [SerializeField]
        private Button _bonusButton;
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private Color _disableIconColor;
        [SerializeField]
        private Text DefeatExperienceValue;
        [SerializeField]
        private Text VictoryExperienceValue;
        [SerializeField]
        private GameObject DefeatPanel;
        [SerializeField]
        private GameObject VictoryPanel;

        [CoreInject]
        private GameSaveManager _gameSaveManager;
        [CoreInject]
        private VirtualStoreAssets _virtualStoreAssets;
        [CoreInject]
        private AdsManager _adsManager;
        private GoTweenFlow _animFlow;
        public GameSaveMatchData MatchData { get => _gameSaveManager.CurrentGame.Value; }

        /// <summary>
        /// The complete handler is cleared before destroying so the flow cannot restart itself, and
        /// icon alpha is reset to fully opaque.
        /// </summary>
        private void StopAnim()
        {
            if (_animFlow != null)
            {
                _animFlow.setOnCompleteHandler(null);
                _animFlow.pause();
                _animFlow.destroy();
                _animFlow = null;
                Color color = _icon.color;
                color.a = 1f;
                _icon.color = color;
            }
        }

        private void StartImageAnimation()
        {
            StopAnim();
            Color color = _icon.color;
            color.a = 1f;
            Color toColor = color;
            toColor.a = 0;
            // The flow fades the icon out over 0.4 s from time 0 and back in from 0.6 s to 1.0 s,
            // then restarts on completion: a one-second loop with 0.2 s fully transparent.
            GoTweenConfig config = new GoTweenConfig().setId(700).colorProp("color", toColor).setEaseType(GoEaseType.SineOut);
            GoTween tween1 = new GoTween(_icon, 0.4f, config);
            GoTweenConfig config2 = new GoTweenConfig().setId(800).colorProp("color", color).setEaseType(GoEaseType.SineIn);
            GoTween tween2 = new GoTween(_icon, 0.4f, config2);
            _animFlow = new GoTweenFlow();
            _animFlow.insert(0, tween1);
            _animFlow.insert(0.6f, tween2);
            _animFlow.setOnCompleteHandler(delegate (AbstractGoTween x)
            {
                _animFlow.restart();
            });
            _animFlow.play();
        }

        protected override void BeforeDispose()
        {
            base.BeforeDispose();
            StopAnim();
        }

        private void Start()
        {
            // When the bonus was already taken, the button starts disabled with the disabled icon
            // colour and no animation.
            if (MatchData.AfterMatchAdBonusGrabbed)
            {
                _bonusButton.interactable = false;
                _icon.color = _disableIconColor;
                _bonusClicked = true;
            }
            else
            {
                StartImageAnimation();
            }
            Publish(new RefreshExperienceViewEvent());
            _bonusButton.onClick.AddListener(OnBonusButtonClick);
            SetPlayerTeamIsVictory(GetIsPlayerVictory());
            AddPointsForVictoryOrDefeat();
        }

        private bool GetIsPlayerVictory()
        {
            // Victory is exactly three sets for the down team; any other count is treated as
            // defeat.
            return MatchData.RulesPoints.TeamDownSets == 3;
        }

        private void SetPlayerTeamIsVictory(bool victory)
        {
            DefeatPanel.SetActive(!victory);
            VictoryPanel.SetActive(victory);
            // The button's target graphic follows the visible panel so its pressed and disabled
            // tints show on that image.
            _bonusButton.targetGraphic = (victory ? VictoryPanel.GetComponent<Image>() : DefeatPanel.GetComponent<Image>());
        }

        private void AddPointsForVictoryOrDefeat()
        {
            string text = "currency_from_defeat_short"; 
            string text2 = "currency_from_victory_short";
            // Set lengths 12, 18 and 25 map to short, normal and long reward keys; any other value
            // keeps the short keys.
            switch (MatchData.RulesPoints.MaxPointsInSet)
            {
                case 12:
                    text = "currency_from_defeat_short";
                    text2 = "currency_from_victory_short";
                    break;
                case 18:
                    text = "currency_from_defeat_normal";
                    text2 = "currency_from_victory_normal";
                    break;
                case 25:
                    text = "currency_from_defeat_long";
                    text2 = "currency_from_victory_long";
                    break;
            }
            // Both amounts are displayed whatever the outcome; only one is granted below.
            int xp = VirtualStoreAssets.GetVirtualCurrencyAmountFromAction(text);
            DefeatExperienceValue.text = xp.ToString();
            xp = VirtualStoreAssets.GetVirtualCurrencyAmountFromAction(text2);
            VictoryExperienceValue.text = xp.ToString();
            // add points
            if (!MatchData.AddedPointsForMatchEnded)
            {
                // The saved flag keeps a reopened summary from granting the match reward again.
                _virtualStoreAssets.AddVirtualCurrency(GetIsPlayerVictory() ? text2 : text);
                MatchData.AddedPointsForMatchEnded = true;
                _gameSaveManager.CurrentGame.Save();
                Publish(new ExperienceGainedEvent());
            }
        }

        private void OnBonusButtonClick()
        {
            if (_bonusClicked)
            {
                return;
            }
            _bonusClicked = true;
            _bonusButton.interactable = false;
            // With an ad available the button stays disabled until OnAdFinished decides.
            if (_adsManager.IsAvailable())
            {
                _adsManager.ShowAd(OnAdFinished);
            }
            else
            {
                _bonusClicked = true;
                _bonusButton.interactable = false;

                StopAnim();
                _icon.color = _disableIconColor;

                ShowPopupEvent popupEvent = new ShowPopupEvent(PopupOptions.Positive, string.Empty, "NO_ADS_AFTER_MATCH_POPUP_KEY", OnNoAdsPopupClose, true, PopupSize.W800H600);
                Publish(popupEvent);
            }
        }

        private void OnAdFinished(ShowResult result)
        {
            if (result == ShowResult.Finished)
            {
                // Saving the flag makes Start disable the bonus the next time this summary is
                // shown.
                MatchData.AfterMatchAdBonusGrabbed = true;
                _gameSaveManager.CurrentGame.Save();
                StopAnim();
                _icon.color = _disableIconColor;
                AddBonusPoints();
                ShowPopupEvent popupEvent = new ShowPopupEvent(PopupOptions.Positive, string.Empty, "AFTER_MATCH_BONUS_POPUP_KEY", OnBonusPopupClose, true, PopupSize.W800H600);
                Publish(popupEvent);
            }
            else
            {
                // Any result other than Finished re-enables the button so the player can try
                // again.
                _bonusClicked = false;
                _bonusButton.interactable = true;
            }
        }

        public void OnBonusPopupClose(PopupResult result)
        {
            ButtonClickEvent buttonClickEvent = new ButtonClickEvent(true);
            Publish(buttonClickEvent);
            Publish(new ExperienceGainedEvent());
        }

        public void OnNoAdsPopupClose(PopupResult result)
        {
            ButtonClickEvent buttonClickEvent = new ButtonClickEvent(true);
            Publish(buttonClickEvent);
        }

        /// <summary>
        /// Grants the same outcome reward as the match end twice; for example a victory with
        /// 25-point sets adds currency_from_victory_long two times, then saves. The matching
        /// ExperienceGainedEvent is published when the bonus popup closes.
        /// </summary>
        private void AddBonusPoints()
        {
            string text = "currency_from_defeat_short";
            string text2 = "currency_from_victory_short";
            switch (MatchData.RulesPoints.MaxPointsInSet)
            {
                case 12:
                    text = "currency_from_defeat_short";
                    text2 = "currency_from_victory_short";
                    break;
                case 18:
                    text = "currency_from_defeat_normal";
                    text2 = "currency_from_victory_normal";
                    break;
                case 25:
                    text = "currency_from_defeat_long";
                    text2 = "currency_from_victory_long";
                    break;
                default:

                    break;
            }
            _virtualStoreAssets.AddVirtualCurrency(GetIsPlayerVictory() ? text2 : text);
            _virtualStoreAssets.AddVirtualCurrency(GetIsPlayerVictory() ? text2 : text);
            _gameSaveManager.CurrentGame.Save();
        }
    }
}
