/*
 * Shows a timed challenge prompt for one team and turns the player's answer into calls on
 * GameRulesChallenge. ShowChallenge stores the team and its remaining count, starts the countdown
 * bar and shows the canvas. When the countdown lerp reports a stop, the prompt hides and the
 * challenge counts as not taken. In single-player, a click with no challenges left opens the
 * extra-challenge popup, whose buttons pay with currency, watch an ad, open the academy shop or
 * skip. Otherwise the challenge is taken at once. In multiplayer a click is also queued as a TCP
 * request, while TakeChallengeRequestEvent runs the same local path without queuing anything.
 */
using Analytics;
using ClientNetworkLayer.Logic;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Match;
using Match.InGameEvents;
using Sounds;
using UI;
using UI.Popups;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Scene = UnityEngine.SceneManagement.Scene;

namespace Legacy.TeamsAndContenders
{
    public class TakeChallengeRequestEvent : CoreGameEvent  {}

    public class ChallengeScript : CoreBehaviour
    {
        [SerializeField] private Button _challengeButton;
        [SerializeField] private Text _challengeInfoCount;
        [SerializeField] private Canvas _challengeCanvas;
        [SerializeField] public ChallengeTeamTakenInfo TeamTakeInfo;
        [SerializeField] private ChallengeExperienceScript _challengeExperience;
        [SerializeField] private ShopFromMatchHelper _shopHelper;
        [SerializeField] private ChallengeProgressAnimator _progressAnimator;

        [CoreInject] private GameRulesChallenge _challengeRules = null!;
        [CoreInject] private Saveable.GameSaveManager _gameSaveManager = null!;
        [CoreInject] private Saveable.VirtualStoreAssets _virtualStoreAssets = null!;
        [CoreInject] private Saveable.StoreAssets _storeAssets = null!;
        [CoreInject] private Ads.AdsManager _adsManager = null!;
        [CoreInject] private Rules.GameRules _gameRules = null!;
        [CoreInject] private OutgoingClientRequestsQueue _outgoingClientRequestsQueue = null!;
        
        /// <summary>
        /// Team and remaining count from the latest ShowChallenge; both are read when the challenge
        /// is taken.
        /// </summary>
        private int _challengeForTeamId;
        private int _leftChallengesForTeam;

        protected override void OnAwake()
        {
            base.OnAwake();

            _challengeButton.onClick.AddListener(OnChallengeClicked);
        }

        [CoreRegisterEventHandler(typeof(GamePausedEvent))]
        private void OnGamePausedEvent(object sender, System.EventArgs arg)
        {
            // Pausing, or showing a tutorial, only hides the canvas while a countdown runs; the
            // countdown itself is not stopped here.
            if (_progressAnimator.Lerp.Lerping)
            {
                SetChallengeVisible(false);
            }
        }

        [CoreRegisterEventHandler(typeof(GameTutorialShownEvent))]
        private void OnGameTutorialShownEvent(object sender, System.EventArgs arg)
        {
            OnGamePausedEvent(sender, arg);
        }

        [CoreRegisterEventHandler(typeof(GameResumedEvent))]
        private void OnGameResumedEvent(object sender, System.EventArgs arg)
        {
            if (_progressAnimator.Lerp.Lerping)
            {
                SetChallengeVisible(true);
            }
        }

        [CoreRegisterEventHandler(typeof(GameTutorialClosedEvent))]
        private void OnGameTutorialClosedEvent(object sender, System.EventArgs arg)
        {
            OnGameResumedEvent(sender, arg);
        }

        private void Start()
        {
            _progressAnimator.Lerp.StateChanged += OnLerpStateChanged;
            // Starts hidden; ShowChallenge makes it visible.
            SetChallengeVisible(false);
            _challengeRules.Challenge = this;
        }

        private void OnLerpStateChanged(LerpUtils.LerpScript lerp, bool forward, bool started)
        {
            // Start notifications are ignored; on a stop the prompt hides and the challenge is
            // reported as not taken.
            if (started == false)
            {
                SetChallengeVisible(false);
                _challengeRules.OnChallengeNotTaken();
            }
        }

        private void OnChallengeClicked()
        {
            Publish(new ButtonClickEvent());

            OnChallengeClickedInternal();

            // The request is queued after the local handling, and its body is a default
            // TakeChallengeRequest value.
            if (_gameRules.IsMultiplayer == true)
            {
                _outgoingClientRequestsQueue.EnqueueTcp(new VolleyballChampionshipsMultiCommonTypes.NetworkRequest(
                    (byte)VolleyballChampionshipsMultiCommonTypes.NetworkRequestId.TakeChallenge,
                    VolleyballChampionshipsMultiCommonTypes.ZeroFormatterSerializer.Serialize(default(VolleyballChampionshipsMultiCommonTypes.TakeChallengeRequest)))); 
            }
        }

        private void OnChallengeClickedInternal()
        {
            _progressAnimator.StopProgress();
            SetChallengeVisible(false);

            // Multiplayer never opens the paid popup here. In single-player a count of zero, which
            // ShowChallenge also stores for any negative input, routes to the extra-challenge
            // popup instead of taking the challenge.
            if (_gameRules.IsMultiplayer == false && _leftChallengesForTeam == 0)
            {
                _challengeExperience.ShowExtraChallengePopup();
                return;
            }

            _challengeRules.OnChallengeTaken(_challengeForTeamId);
        }

        [CoreRegisterEventHandler(typeof(TakeChallengeRequestEvent))]
        private void OnTakeChallengeRequestEvent(object sender, System.EventArgs arg)
        {
            // Shares the local path with a click but queues no network request.
            OnChallengeClickedInternal();
        }

        public void OnChallangeFromStarsBtnClick()
        {
            Publish(new ButtonClickEvent());

            // If the player cannot afford it, this shows the experience popup and charges nothing.
            if (_virtualStoreAssets.CheckIfPurchaseIsAllowed(
                    Saveable.VirtualStoreAssets.GetVirtualPriceOnProduct("challenge")) == false)
            {
                _challengeExperience.ShowExperiencePopup(false);
                return;
            }

            _storeAssets.ConsumeProduct(Saveable.VirtualStoreAssets.GetVirtualPriceOnProduct("challenge"));
            
            ReportHelper.ReportUnlockChallenge(_gameSaveManager);
            _challengeExperience.HidePopup();
            _challengeRules.OnChallengeTaken(_challengeForTeamId);
        }

        public void OnSkipBtnClick()
        {
            Publish(new ButtonClickEvent());
            _challengeExperience.HidePopup();
            _challengeRules.OnChallengeNotTaken();
        }

        public void OnAdsBtnClick()
        {
            Publish(new ButtonClickEvent());
            _adsManager.ShowAd(OnShowAdsResult);
        }

        public void OnAcademyBtnClick()
        {
            Publish(new ButtonClickEvent());

            // Subscribed before the shop loads, so the experience popup can come back once the
            // academy scene unloads.
            SceneManager.sceneUnloaded += OnSceneUnloaded;
            // The label depends on whether the experience popup was opened from the bar.
            string calledFrom = ExperiencePopupHelper.ExperiencePopupCalledFromBar == true ? "Banner: Challenge" : "Brak środków: Challenge";
            Publish(new ShopFromMatchHelper.LoadShopScene(calledFrom));
        }

        public void OnTrainerExperienceBarBtnClick()
        {
            Publish(new ButtonClickEvent());
            _challengeExperience.ShowExperiencePopup(false, true);
        }

        public void OnNoAdsBtnClick()
        {
            Publish(new ButtonClickEvent());
            _challengeExperience.ShowNoAdsPopup();
        }

        public void OnNoAdsConfirmBtnClick()
        {
            Publish(new ButtonClickEvent());
            _challengeExperience.HideNoAdsPopup();
        }

        private void OnSceneUnloaded(Scene scene)
        {
            // Only the academy scene reopens the popup, but the handler removes itself on the
            // first unload of any scene.
            if (scene.name.Equals(SceneName.Academy.ToString()))
            {
                _challengeExperience.ShowExperiencePopup(true);
            }

            SceneManager.sceneUnloaded -= OnSceneUnloaded;
        }

        /// <summary>
        /// Called from the popup result path after the price has been consumed; it reports the
        /// unlock, then takes the challenge for the stored team.
        /// </summary>
        public void OnChallengeTaken()
        {
            ReportHelper.ReportUnlockChallenge(_gameSaveManager);
            _challengeRules.OnChallengeTaken(_challengeForTeamId);
        }

        public void ShowChallenge(int leftChallenges, int challengesCount, int teamId)
        {
            // Negative counts clamp to 0; for example, ShowChallenge(-2, 3, 7) shows "0/3" and
            // stores 0 for team 7.
            leftChallenges = Mathf.Max(0, leftChallenges);
            _leftChallengesForTeam = leftChallenges;
            _challengeForTeamId = teamId;

            var leftText = leftChallenges.ToString();
            _challengeInfoCount.text = leftText + "/" + challengesCount.ToString();

            _progressAnimator.StartProgress();
            SetChallengeVisible(true);
        }

        private void SetChallengeVisible(bool visible)
        {
            _challengeCanvas.gameObject.SetActive(visible);
        }

        private void OnShowAdsResult(ShowResult result)
        {
            // A finished ad grants currency, publishes the animated refresh and reopens the popup
            // with false, so no plain refresh follows. Any other result hides the popup and
            // declines the challenge.
            if (result == ShowResult.Finished)
            {
                _virtualStoreAssets.AddVirtualCurrency("currency_from_ads");
                _challengeExperience.RefreshTrainerExperienceValue();
                _challengeExperience.ShowExtraChallengePopup(false);
                ReportHelper.ReportShowAds(ExperiencePopupHelper.ExperiencePopupCalledFromBar);
            }
            else
            {
                _challengeExperience.HidePopup();
                _challengeRules.OnChallengeNotTaken();
            }
        }
    }
}
