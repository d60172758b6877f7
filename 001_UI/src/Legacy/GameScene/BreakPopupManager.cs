/*
 * Runs the break screen shown during a match: a canvas holding a break panel and a talk panel,
 * plus an ad banner. A ShowBreakPopupEvent opens the break panel, or in multiplayer skips straight
 * past it. Its buttons either spend virtual currency through the store objects, play a rewarded
 * ad, or open the shop. The spending paths end in HidePopup followed by StartMotivationalTalk or
 * SkipMotivationalTalk, and both of those tell MotivationTalk an action was made and publish a
 * started or finished event. The banner is created in Start, must exist before ShowBreakPopup or
 * HidePopup run, and is destroyed in BeforeDispose.
 */
using System;
using Core;
using Core.Attributes;
using Core.Collections;
using Development.Logging;
using Core.InternalCommunication;
using Match;
using Match.InGameEvents;
using Rules;
using Saveable;
using Sounds;
using UI;
using UI.Experience;
using UI.Popups;
using Ads;
using Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Achievements;
using UnityEngine.Advertisements;

namespace Legacy.GameScene
{
    /// <summary>
    /// Empty event; its handler here opens the break panel through ShowBreakPopup.
    /// </summary>
    public class ShowBreakPopupEvent: CoreGameEvent
    {}

    public class BreakPopupManager : CoreBehaviour
    {
        /// <summary>
        /// When true, ShowBreakPopup never shows anything and skips the talk at once.
        /// </summary>
        [SerializeField] private bool _isMultiplayer;
        public GameObject BreakAdsPopup;
        public Canvas Canvas;
        public GameObject ExperiencePopup;
        /// <summary>
        /// Created in Start; ShowBreakPopup shows it and HidePopup hides it, so both depend on
        /// Start having run first.
        /// </summary>
        private IAdBanner _addBanner;
        public GameObject PauseButton;
        
        public Text BreakSkipPriceText;
        public Text BreakTalkAdsRewardsStars;
        public Text BreakTalkPriceNewText;
        public Button BreakAdsButton;
        public Button BreakNoAdsButton;
        public Text TrainerExperienceText;
        
        [SerializeField] private ShopFromMatchHelper _shopHelper;

        [CoreInject] private GameRules _gameRules;
        [CoreInject] private GameTranslator _gameTranslator;
        [CoreInject] private AdsManager _adsManager;
        [CoreInject] private VirtualStoreAssets _virtualStoreAssets;
        [CoreInject] private StoreAssets _storeAssets;
        [CoreInject] private GameSaveManager _gameSaveManager;
        [CoreInject] private AchievementsManager _achievementsManager;
        /// <summary>
        /// Records whether the talk panel was last opened from the experience bar; it picks the
        /// shop origin label and is passed to the ad report.
        /// </summary>
        private bool _talkPopupShownFromBar = false;
        
        /// <summary>
        /// Fills the reward label with the currency an ad-watched talk would grant, then sets the
        /// ad/no-ad button pair.
        /// </summary>
        private void InitText()
        {
            BreakTalkAdsRewardsStars.text = VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_motivation_talk_ads").ToString();
            InitAdsBtn();
        }

        private void Update()
        {
            // Re-hides the pause button every frame while the break panel is up, so nothing else
            // can turn it back on mid-break.
            if(this.BreakAdsPopup.gameObject.activeInHierarchy)
                this.PauseButton.SetActive(false);   
        }

        /// <summary>
        /// Writes current prices into the talk and skip labels; the skip label shows the free-skip
        /// price only when IsFreeSkipAvailable(true) holds (no ad and offline) and the skip product
        /// can't be bought.
        /// </summary>
        private void UpdateVirtualCurrencyQuantity()
        {
            var talkPrice = VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_new_talk_id").ToString();
            var skipPrice = VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_new_skip_id").ToString();
            var skipFreePrice = VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_new_free_skip_id").ToString();
            
            BreakTalkPriceNewText.text = talkPrice;
            if (IsFreeSkipAvailable(true) && !_virtualStoreAssets.CheckIfPurchaseIsAllowed("motivation_new_skip_id"))
            {
                BreakSkipPriceText.text = skipFreePrice;
            }
            else
            {
                BreakSkipPriceText.text = skipPrice;
            }
        }

        private void InitAdsBtn()
        {
            // Exactly one of the two buttons is visible: the ad button when an ad can be shown,
            // otherwise the no-ad button, whose visibility IsFreeSkipAvailable(false) later reads.
            var isAdsAvailable = _adsManager.IsAvailable();
            BreakAdsButton.gameObject.SetActive(isAdsAvailable);
            BreakNoAdsButton.gameObject.SetActive(!isAdsAvailable);
        }

        /// <summary>
        /// Texts and buttons are set before the banner exists; the three banner handlers only send
        /// analytics events.
        /// </summary>
        private void Start()
        {
            InitText();
            Canvas.ForceUpdateCanvases();
            _addBanner = _adsManager.ShowAdBanner();
            _addBanner.OnAdOpeningEvent += ReportAdBannerClicker;
            _addBanner.OnAdHideEvent += ReportAdBannerHidden;
            _addBanner.OnAdShownEvent += ReportAdBannerShown;
            CoreLogger.Log(this, "ADD BANNER DOESN'T WORK", LogLevel.ToDo);
        }

        /// <summary>
        /// Acts only while the talk panel is showing, and then returns to the break panel rather
        /// than closing the screen.
        /// </summary>
        public void OnAdsCloseClicked()
        {
            if (ExperiencePopup.activeInHierarchy)
            {
                Publish(new ButtonClickEvent(true));
                ShowBreakPopup();
            }
        }

        [CoreRegisterEventHandler(typeof(ShowBreakPopupEvent), false)]
        private void OnShowBreakPopupEvent(object sender, EventArgs arg)
        {
            ShowBreakPopup();
        }
        

        #region Buttons Handlers

        /// <summary>
        /// If the talk price can't be paid, reopens the talk panel with refreshed ad buttons
        /// instead of charging; otherwise consumes the price, hides the screen, starts the talk and
        /// reports the unlock.
        /// </summary>
        public void OnTalkBtnClick()
        {
            Publish(new ButtonClickEvent(true));
            if (!_virtualStoreAssets.CheckIfPurchaseIsAllowed(VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_new_talk_id")))
            {
                RefreshAdsBtn();
                ShowTalkPopup(false, false);
                return;
            }
            
            _storeAssets.ConsumeProduct(VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_new_talk_id"));

            HidePopup();
            StartMotivationalTalk();
            ReportHelper.ReportUnlockMotivationTalk(_gameSaveManager);
        }

        /// <summary>
        /// The screen is hidden before the ad plays; OnShowExperienceAdsResult decides what
        /// follows.
        /// </summary>
        public void OnExperienceAdsBtnClick()
        {
            Publish(new ButtonClickEvent(true));
            HidePopup();
            _adsManager.ShowAd(OnShowExperienceAdsResult);
        }

        /// <summary>
        /// The sceneUnloaded subscription lets the talk panel reappear if the Academy scene is the
        /// next one unloaded; OnSceneUnloaded removes it again.
        /// </summary>
        public void OnShopBtnClick()
        {
            Publish(new ButtonClickEvent(true));
            HidePopup();
            var origin = this._talkPopupShownFromBar ? "Banner: Rozmowa motywacyjna" : "Brak środków: Rozmowa motywacyjna";
            this.Publish(new ShopFromMatchHelper.LoadShopScene(origin));
            SceneManager.sceneUnloaded += OnSceneUnloaded;

        }

        /// <summary>
        /// Free path (no-ads button shown and offline) skips without charging; otherwise the
        /// free-skip product's price is charged if allowed, else the talk panel opens instead.
        /// </summary>
        public void OnSkipBtnClick()
        {
            Publish(new ButtonClickEvent(true));
            
            if (IsFreeSkipAvailable(false))
            {
                HidePopup();
                PauseButton.SetActive(true);
                SkipMotivationalTalk();
                return;
            }
            if (!_virtualStoreAssets.CheckIfPurchaseIsAllowed(VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_new_free_skip_id")))
            {
                RefreshAdsBtn();
                ShowTalkPopup(false, false);
                return;
            }
            
            _storeAssets.ConsumeProduct(VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_new_free_skip_id"));
            HidePopup();
            PauseButton.SetActive(true);
            SkipMotivationalTalk();
        }

        /// <summary>
        /// Same flow as OnTalkBtnClick: affordability check, charge, hide, start the talk, report.
        /// </summary>
        public void OnNewTalkBtnClick()
        {
            Publish(new ButtonClickEvent(true));
            if (!_virtualStoreAssets.CheckIfPurchaseIsAllowed(VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_new_talk_id")))
            {
                RefreshAdsBtn();
                ShowTalkPopup(false, false);
                return;
            }
            
            _storeAssets.ConsumeProduct(VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_new_talk_id"));
            
            HidePopup();
            StartMotivationalTalk();
            ReportHelper.ReportUnlockMotivationTalk(_gameSaveManager);
        }
        public void OnNoAdsButtonClick()
        {
            Publish(new ButtonClickEvent(true));
            Publish(new ShowPopupEvent(PopupOptions.Positive, "NO_ADS_POPUP_TITLE", "NO_ADS_POPUP_TEXT", null, true, PopupSize.W800H600));
        }

        /// <summary>
        /// Unlike OnSkipBtnClick, the free path still charges the skip price when it can be paid
        /// and only skips at no cost when it can't; the paid path opens the talk panel when the
        /// price isn't allowed.
        /// </summary>
        public void OnNewSkipBtnClick()
        {
            Publish(new ButtonClickEvent(true));
            if (IsFreeSkipAvailable(false))
            {
                if (_virtualStoreAssets.CheckIfPurchaseIsAllowed(VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_new_skip_id")))
                    _storeAssets.ConsumeProduct(VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_new_skip_id"));
                HidePopup();
                PauseButton.SetActive(true);
                SkipMotivationalTalk();
                return;
            }
            if (!_virtualStoreAssets.CheckIfPurchaseIsAllowed(VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_new_skip_id")))
            {
                RefreshAdsBtn();
                ShowTalkPopup(false, false);
                return;
            }
            
            _storeAssets.ConsumeProduct(VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_new_skip_id"));

            HidePopup();
            PauseButton.SetActive(true);
            SkipMotivationalTalk();
        }

        /// <summary>
        /// Whatever the ad result, onShowBreakAdsResult reopens the break panel; a finished ad also
        /// grants currency.
        /// </summary>
        public void OnNewAdsBtnClick()
        {
            Publish(new ButtonClickEvent(true));
            HidePopup();
            _adsManager.ShowAd(onShowBreakAdsResult);
        }

        /// <summary>
        /// Marks the talk panel as opened from the bar, which changes the shop origin label and the
        /// ad report flag.
        /// </summary>
        public void OnTrainerExperienceBarBtnClick()
        {
            Publish(new ButtonClickEvent(true));
            ShowTalkPopup(false, true);
        }

        #endregion

        #region Ads result handlers

        /// <summary>
        /// A finished ad grants the ads currency, refreshes the experience view and returns to the
        /// break panel; any other result skips the talk, so play continues without one.
        /// </summary>
        private void OnShowExperienceAdsResult(ShowResult result)
        {
            if (result == ShowResult.Finished)
            {
                _virtualStoreAssets.AddVirtualCurrency("currency_from_ads");
                Publish(new RefreshExperienceViewEvent());
                ShowBreakPopup();
                ReportHelper.ReportShowAds(_talkPopupShownFromBar);
            }
            else
                SkipMotivationalTalk();
        }

        /// <summary>
        /// Unlike the experience ad, a result other than Finished still reopens the break panel so
        /// the player can choose again.
        /// </summary>
        private void onShowBreakAdsResult(ShowResult result)
        {
            if (result == ShowResult.Finished)
            {
                _virtualStoreAssets.AddVirtualCurrency("currency_from_motivation_talk_ads");
                Publish(new RefreshExperienceViewEvent());
                ShowBreakPopup();
                ReportHelper.ReportShowAds(_talkPopupShownFromBar);
            }
            else
                ShowBreakPopup();
        }

        #endregion

        #region Button Logics

        /// <summary>
        /// Notifies the rules first, then publishes the start event and records a motivation-talk
        /// achievement built from the current competition type, difficulty and the TeamDown team's
        /// gender type.
        /// </summary>
        private void StartMotivationalTalk()
        {
            _gameRules.MotivationTalk.OnBreakPopupActionMade();
            Publish(new TeamMotivationTalkStartedEvent());

            var achievementInfo = AchievementInfo.CreateMotivationTalk(_gameSaveManager.CurrentGame.Value.CompetitionType, _gameRules.RulesInfo.DifficultyLevel, _gameRules.TeamDown.TeamInfo.Team.GenderType);
            _achievementsManager.OnAchievementEvent(achievementInfo);
        }

        /// <summary>
        /// Same rules notification as StartMotivationalTalk, but publishes the finished event
        /// instead of the started one.
        /// </summary>
        private void SkipMotivationalTalk()
        {
            _gameRules.MotivationTalk.OnBreakPopupActionMade();
            Publish(new TeamMotivationTalkFinishedEvent());
        }

        public void RefreshAdsBtn()
        {
            InitAdsBtn();
        }

        /// <summary>
        /// Shows the talk panel and hides the break panel; fromBar is stored for later shop origin
        /// and ad reporting.
        /// </summary>
        public void ShowTalkPopup(bool ignore, bool fromBar = false)
        {
            Canvas.gameObject.SetActive(true);
            BreakAdsPopup.gameObject.SetActive(false);
            ExperiencePopup.SetActive(true);
            this._talkPopupShownFromBar = fromBar;
        }

        public void ShowBreakPopup()
        {
            // Multiplayer never shows the panel: it closes everything, restores the pause button
            // and skips the talk.
            if (this._isMultiplayer)
            {
                this.HidePopup();
                this.PauseButton.SetActive(true);
                this.SkipMotivationalTalk();
            }
            else
            {
                // Ad buttons and prices are refreshed on every opening, so availability and prices
                // are current each time the panel appears.
                this._addBanner.Show();
                RefreshAdsBtn();
                UpdateVirtualCurrencyQuantity();
                PauseButton.SetActive(false);
                Canvas.gameObject.SetActive(true);
                BreakAdsPopup.gameObject.SetActive(true);
                ExperiencePopup.SetActive(false);
            }
        }

        /// <summary>
        /// Closing always publishes GameResumedEvent, which listeners such as
        /// CoachTimeIndicatorManager use to restore their indicators.
        /// </summary>
        private void HidePopup()
        {
            _addBanner.Hide();
            Canvas.gameObject.SetActive(false);
            BreakAdsPopup.gameObject.SetActive(false);
            ExperiencePopup.SetActive(false);
            Publish(new GameResumedEvent());
        }
        
        /// <summary>
        /// Unsubscribes after the first unload of any scene, so the talk panel is reopened at most
        /// once and only if that scene was the Academy.
        /// </summary>
        private void OnSceneUnloaded(Scene scene)
        { 
            if(scene.name == SceneName.Academy.ToString())
                ShowTalkPopup(true);
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
        }
        
        /// <summary>
        /// With checkOnShown true, free skip means no ad is available and the device is offline;
        /// with false it reads whether the no-ads button is currently shown instead of asking the
        /// ads manager, still requiring no connection.
        /// </summary>
        private bool IsFreeSkipAvailable(bool checkOnShown)
        {
            return checkOnShown
                    ? (!_adsManager.IsAvailable() && Application.internetReachability == NetworkReachability.NotReachable)
                    : this.BreakNoAdsButton.gameObject.activeInHierarchy && Application.internetReachability == NetworkReachability.NotReachable;
        }

        #endregion
        

        /// <summary>
        /// Destroys and clears the banner; the null-conditional covers disposal before Start
        /// created it.
        /// </summary>
        protected override void BeforeDispose()
        {
            base.BeforeDispose();
            this._addBanner?.Destroy();
            this._addBanner = null;
        }

        /// <summary>
        /// Each banner event sends one analytics event with the same category and label and a value
        /// of 0.
        /// </summary>
        private void ReportAdBannerShown(object sender, EventArgs args) => GAHelper.ReportEvent("Płatności", "Wyświetlenie reklamy", "Banner: Przerwa techniczna", 0);
        private void ReportAdBannerHidden(object sender, EventArgs args) => GAHelper.ReportEvent("Płatności", "Schowanie reklamy", "Banner: Przerwa techniczna", 0);
        private void ReportAdBannerClicker(object sender, EventArgs args) => GAHelper.ReportEvent("Płatności", "Kliknięcie reklamy", "Banner: Przerwa techniczna", 0);
    }
}
