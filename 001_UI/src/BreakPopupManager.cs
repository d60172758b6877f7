/*
 * Runs the half-time break popups of a match: a break popup that offers a motivational talk or a
 * skip, priced in virtual currency, plus a talk popup for when the player lacks experience. It
 * also offers rewarded ads that grant currency. Start must run first, because it looks up
 * GameRules and creates the banner ad that ShowBreakPopup and HidePopup show and hide. Each button
 * handler either spends currency through VirtualStoreAssets/StoreAssets or plays an ad. It then
 * closes the popups and ends the break through StartMotivationalTalk or SkipMotivationalTalk,
 * which raise the team-motivation events. vrcTalkPopupShownFromBar records how the talk popup was
 * opened and picks the analytics label for the shop visit and for ad reports.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BreakPopupManager : EventsBase, I_BaseUI
{
    public GameObject BreakPopup;
    public GameObject BreakAdsPopup;
    public GameObject TalkPopup;
    public Canvas Canvas;
    /// <summary>
    /// Banner created in Start and destroyed in OnDestroy; ShowBreakPopup shows it and HidePopup
    /// hides it.
    /// </summary>
    private I_AdBanner vrcAdBanner;
    public GameObject PauseButton;
    public Text TalkPriceOldText;
    public Text ExperienceAdsRewardsStars;
    public Text TalkBarTitle;
    public Button ExperienceAdsBtn;
    public Button ExperienceNoAdsBtn;

    public GameObject NoAdsPopupObj;
    public Text NoAdsPopupText;
    public Text NoAdsPopupTitle;

    public Text BreakSkipPriceText;
    public Text BreakTalkAdsRewardsStars;
    public Text BreakTalkPriceNewText;
    public Button BreakAdsButton;
    public Button BreakNoAdsButton;

    public Text TrainerExperienceText;
    public ExperienceBarAnim ExperienceBarAnim;

    public ShopFromMatchHelper ShopHelper;
    private GameRules vrcGameRules;
    /// <summary>
    /// Set by ShowTalkPopup; true when the talk popup was opened from the experience bar, false
    /// when it was opened because a purchase could not be afforded.
    /// </summary>
    private bool vrcTalkPopupShownFromBar = false;

    /// <summary>
    /// While true, ShowBreakPopup opens BreakAdsPopup (the layout with new talk, paid skip and ads
    /// buttons) instead of BreakPopup.
    /// </summary>
    private bool BREAK_WITH_PAID_SKIP = true;

    private void InitText()
    {
        // Without scene parameters the currency amounts and ad buttons are left as they are.
        if (!SceneLoader.HasParams()) { return; }

        ExperienceAdsRewardsStars.text = VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_ads").ToString();
        BreakTalkAdsRewardsStars.text = VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_motivation_talk_ads").ToString();

        InitAdsBtn();
    }

    private void Update()
    {
        // Keeps the pause button hidden every frame while either break popup is open, so nothing
        // else can turn it back on during the break.
        if (BreakPopup.gameObject.activeInHierarchy)
        {
            PauseButton.SetActive(false);
        }

        if (BreakAdsPopup.gameObject.activeInHierarchy)
        {
            PauseButton.SetActive(false);
        }
    }

    private void UpdateVirtualCurrencyQuantity()
    {
        // Numbers
        TextManager vrcTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
        string vrlTalkPriceOldText = VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_talk").ToString();
        string vrlTalkPriceNewText = VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_new_talk_id").ToString();
        string vrlSkipPriceText = VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_new_skip_id").ToString();
        string vrlFreeSkipPriceText = VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_new_free_skip_id").ToString();

        BreakTalkPriceNewText.text = vrlTalkPriceNewText;
        TalkPriceOldText.text = vrlTalkPriceOldText;
        // The skip price shows the free-skip product price when IsFreeSkipAvailable(true) holds,
        // which requires no available ads and no internet.
        BreakSkipPriceText.text = !IsFreeSkipAvailable(true) ? vrlSkipPriceText : vrlFreeSkipPriceText;
    }

    private void InitAdsBtn()
    {
        if (!SceneLoader.HasParams()) return;

        // Ad and no-ad buttons are mutually exclusive. The no-ad variant opens NoAdsPopupObj, and
        // IsFreeSkipAvailable(false) reads BreakNoAdsButton's state.
        bool vrlHasAvailableAds = AdsManager.IsAvailable();
        ExperienceAdsBtn.gameObject.SetActive(vrlHasAvailableAds);
        ExperienceNoAdsBtn.gameObject.SetActive(!vrlHasAvailableAds);
        BreakAdsButton.gameObject.SetActive(vrlHasAvailableAds);
        BreakNoAdsButton.gameObject.SetActive(!vrlHasAvailableAds);
    }

    public void RefreshTrainerExperienceValue(bool vrpWithAnim = true)
    {
        // Called with false when a popup is being opened so the bar jumps to its value, and with
        // the default true after an ad reward so the gain is animated.
        if (vrpWithAnim)
        {
            ExperienceBarAnim.AnimateExperienceValue();
        }
        else
        {
            ExperienceBarAnim.RefreshExperienceValue();
        }
    }

    void Start()
    {
        InitText();

        vrcGameRules = FindObjectOfType<GameRules>();

        Canvas.ForceUpdateCanvases();

        vrcAdBanner = AdsManager.ShowAdBanner(0, 0);
        // Handlers are attached before Load so that events raised while the banner loads are
        // already reported.
        vrcAdBanner.Ev_OnAdOpening += ReportAdBanerClicker;
        vrcAdBanner.Ev_OnAdHidden += ReportAdBannerHidden;
        vrcAdBanner.Ev_OnAdShown += ReportAdBannerShown;
        vrcAdBanner.Load();
    }

    public void OnAdsCloseClicked()
    {
        if (TalkPopup.activeInHierarchy)
        {
            MenuSoundManager.PlayBtnClick(true);
            ShowBreakPopup();
        }
    }

    /// <summary>
    /// Returns true when the press is consumed. It does so outside MatchScene, while an ad is
    /// showing, or when a popup handled it. It returns false only when none of the popups is open.
    /// Popups are checked in a fixed priority: the no-ads message closes first, the talk popup goes
    /// back to the break popup, the plain break popup closes and skips the talk, and BreakAdsPopup
    /// takes the press without doing anything.
    /// </summary>
    public bool OnHardwareBackBtnPressed(bool vrpWithSound = false)
    {
        if (!SceneLoader.IsCurrentScene("MatchScene")) return true;
        if (AdsManager.IsShowing) return true;

        if (NoAdsPopupObj.activeInHierarchy)
        {
            if (vrpWithSound)
            {
                MenuSoundManager.PlayBtnClick(true);
            }
            NoAdsPopupObj.SetActive(false);
            return true;
        }
        else if (TalkPopup.activeInHierarchy)
        {
            if (vrpWithSound)
            {
                MenuSoundManager.PlayBtnClick(true);
            }
            ShowBreakPopup();
            return true;
        }
        else if (BreakPopup.activeInHierarchy)
        {
            if (vrpWithSound)
            {
                MenuSoundManager.PlayBtnClick(true);
            }
            HidePopup();
            SkipMotivationalTalk();
            return true;
        }
        else
        {
            if (BreakAdsPopup.activeInHierarchy)
            {
                return true;
            }
        }

        return false;
    }

    public void OnTalkBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        // The price is read from the product, checked for affordability and only then consumed. If
        // it cannot be paid, the talk popup replaces the break popup with the "no experience"
        // title instead.
        if (!VirtualStoreAssets.CheckIfPurhaseIsAllowed(VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_talk")))
        {
            RefreshAdsBtn();
            ShowTalkPopup(false);
        }
        else
        {
            StoreAssets.ConsumeProduct(VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_talk"));
            HidePopup();
            StartMotivationalTalk();
            ReportUnlockMotivationTalk();
        }
    }

    public void OnExperienceAdsBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        HidePopup();
        AdsManager.ShowAd(OnShowExperienceAdsResult);
    }

    public void OnShopBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        HidePopup();

        // The analytics source depends on how the talk popup was opened, for example a click on
        // the experience bar gives the bar label.
        string vrlSource = !vrcTalkPopupShownFromBar ? GAHelper.LabelSourceCashMotivationTalk : GAHelper.LabelSourceBarMotivationTalk;

        ShopHelper.LoadShopScene(vrlSource);
        // Subscribed after starting the shop load; OnSceneUnloaded removes itself on the first
        // unload of any scene.
        SceneManager.sceneUnloaded += OnSceneUnloaded;
    }

    public void OnSkipBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        HidePopup();
        PauseButton.SetActive(true);
        SkipMotivationalTalk();
    }

    public void OnNewTalkBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        if (!VirtualStoreAssets.CheckIfPurhaseIsAllowed(VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_new_talk_id")))
        {
            RefreshAdsBtn();
            ShowTalkPopup(false);
        }
        else
        {
            StoreAssets.ConsumeProduct(VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_new_talk_id"));
            HidePopup();
            StartMotivationalTalk();
            ReportUnlockMotivationTalk();
        }
    }
    public void OnNewSkipBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        // The free-skip decision reads the button state set when the popup was last shown, and
        // also needs no internet reachability.
        bool vrlIsFreeSkip = IsFreeSkipAvailable(false);
        if (!vrlIsFreeSkip)
        {
            if (!VirtualStoreAssets.CheckIfPurhaseIsAllowed(VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_new_skip_id")))
            {
                RefreshAdsBtn();
                ShowTalkPopup(false);
            }
            else
            {
                StoreAssets.ConsumeProduct(VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_new_skip_id"));
                HidePopup();
                PauseButton.SetActive(true);
                SkipMotivationalTalk();
            }
        }
        else
        {
            HidePopup();
            PauseButton.SetActive(true);
            // A free skip ends the break without charging anything.
            SkipMotivationalTalk();
        }
    }
    public void OnNewAdsBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        HidePopup();

        AdsManager.ShowAd(onShowBreakAdsResult);
    }

    public void OnTrainerExperienceBarBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        ShowTalkPopup(false, true);
    }

    public void OnNoAdsBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        NoAdsPopupObj.SetActive(true);
    }
    public void OnNoAdsConfirmBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        NoAdsPopupObj.SetActive(false);
    }

    /// <summary>
    /// A finished experience ad grants the "currency_from_ads" reward and returns to the break
    /// popup. A skipped or failed ad ends the break as a skip, since the popup was already hidden
    /// before the ad.
    /// </summary>
    private void OnShowExperienceAdsResult(ShowResult vrpResult)
    {
        switch (vrpResult)
        {
            case ShowResult.Finished:
                VirtualStoreAssets.AddVirtualCurrency("currency_from_ads");
                RefreshTrainerExperienceValue();
                ShowBreakPopup();
                ReportShowAds();
                break;
            case ShowResult.Skipped:
                SkipMotivationalTalk();
                break;
            case ShowResult.Failed:
                SkipMotivationalTalk();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Unlike the experience ad, every outcome of the break ad returns to the break popup; only a
    /// finished ad grants the reward.
    /// </summary>
    private void onShowBreakAdsResult(ShowResult vrpResult)
    {
        switch (vrpResult)
        {
            case ShowResult.Finished:
                VirtualStoreAssets.AddVirtualCurrency("currency_from_motivation_talk_ads");
                RefreshTrainerExperienceValue();
                ShowBreakPopup();
                ReportShowAds();
                break;
            case ShowResult.Skipped:
                ShowBreakPopup();
                break;
            case ShowResult.Failed:
                ShowBreakPopup();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Both this and SkipMotivationalTalk first notify the match's motivation-talk state, then
    /// raise a different event. Only the started talk counts towards achievements, keyed by
    /// competition type and match difficulty.
    /// </summary>
    private void StartMotivationalTalk()
    {
        vrcGameRules.Pr_MotivationTalk.OnBreakPopupActionMade();
        InvokeEvent(En_EventsNames.TeamMotivationTalkStarted);

        En_TeamCompetitionType vrlType = FindObjectOfType<GameSaveManager>().Pr_CurrentGame.Pr_Result.Pr_CompetitionType;
        AchievementInfo vrlInfo = AchievementInfo.CreateMotivationTalk(vrlType, vrcGameRules.Pr_RulesInfo.Pr_MatchDifficulty);
        AchievementsManager.AchievementEvent(vrlInfo);
    }

    private void SkipMotivationalTalk()
    {
        vrcGameRules.Pr_MotivationTalk.OnBreakPopupActionMade();
        InvokeEvent(En_EventsNames.TeamMotivationTalkFinished);
    }

    public void RefreshAdsBtn()
    {
        InitAdsBtn();
    }

    /// <summary>
    /// vrpIgnore keeps the current title, which is used when returning from the shop scene. The
    /// from-bar flag is recorded either way.
    /// </summary>
    public void ShowTalkPopup(bool vrpIgnore, bool vrpFromBar = false)
    {
        if (!vrpIgnore)
        {
            TextManager vrlTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
            string vrlTalkBarTitle = !vrpFromBar ? "NO_EXPERIENCE_TITLE" : "ADDITIONAL_EXPERIENCE_TITLE";
            TalkBarTitle.text = vrlTextManager.Get(vrlTalkBarTitle);
        }
        vrcTalkPopupShownFromBar = vrpFromBar;

        RefreshTrainerExperienceValue(false);
        Canvas.gameObject.SetActive(true);
        // Only one of the three popups is active at a time; the same canvas hosts them all.
        BreakPopup.gameObject.SetActive(false);
        BreakAdsPopup.gameObject.SetActive(false);
        TalkPopup.gameObject.SetActive(true);
    }

    public void ShowBreakPopup()
    {
        // Refreshes ad buttons before prices, because the free-skip price depends on ad
        // availability.
        vrcAdBanner.Show();
        RefreshAdsBtn();
        UpdateVirtualCurrencyQuantity();
        PauseButton.SetActive(false);

        RefreshTrainerExperienceValue(false);
        Canvas.gameObject.SetActive(true);
        BreakAdsPopup.gameObject.SetActive(BREAK_WITH_PAID_SKIP ? true : false);
        BreakPopup.gameObject.SetActive(BREAK_WITH_PAID_SKIP ? false : true);
        TalkPopup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes every popup and the shared canvas together, so IsVisible reports false afterwards.
    /// </summary>
    private void HidePopup()
    {
        vrcAdBanner.Hide();
        Canvas.gameObject.SetActive(false);
        BreakPopup.gameObject.SetActive(false);
        BreakAdsPopup.gameObject.SetActive(false);
        TalkPopup.gameObject.SetActive(false);
    }

    private void OnSceneUnloaded(Scene vrpScene)
    {
        // Only returning from AcademyScene reopens the talk popup; any other unloaded scene just
        // removes the handler.
        if (vrpScene.name.Equals("AcademyScene"))
        {
            ShowTalkPopup(true);
        }
        SceneManager.sceneUnloaded -= OnSceneUnloaded;
    }

    /// <summary>
    /// vrpCheckOnShown true asks the ad system directly; false relies on BreakNoAdsButton, which
    /// InitAdsBtn activates exactly when ads are unavailable. Both need the device to be offline.
    /// </summary>
    private bool IsFreeSkipAvailable(bool vrpCheckOnShown)
    {
        if (vrpCheckOnShown)
        {
            return !AdsManager.IsAvailable() && Application.internetReachability == NetworkReachability.NotReachable;
        }
        return BreakNoAdsButton.gameObject.activeInHierarchy && Application.internetReachability == NetworkReachability.NotReachable;
    }

    private void OnDestroy()
    {
        if (vrcAdBanner != null)
        {
            vrcAdBanner.Destroy();
            vrcAdBanner = null;
        }
    }

    private void ReportShowAds()
    {
        string vrlPopupType = !vrcTalkPopupShownFromBar ? GAHelper.LabelSourceCashMotivationTalk : GAHelper.LabelSourceBarMotivationTalk;
        GAHelper.ReportEvent(GAHelper.CategoryPayment, GAHelper.ActionShowAds, vrlPopupType);
    }

    private void ReportUnlockMotivationTalk()
    {
        En_TeamCompetitionType vrpType = FindObjectOfType<GameSaveManager>().Pr_CurrentGame.Pr_Result.Pr_CompetitionType;
        // Any competition type other than QuickMatch is reported with the tournament label.
        string vrlLabel = vrpType == En_TeamCompetitionType.QuickMatch ? GAHelper.LabelQuickMatch : GAHelper.LabelTournament;
        GAHelper.ReportEvent(GAHelper.CategoryPayment, GAHelper.ActionUnlockMotivationTalk, vrlLabel, VirtualStoreAssets.GetVirtualPriceOnProduct("motivation_talk"));
    }

    private void ReportAdBannerShown(object sender , EventArgs args)
    {
        GAHelper.ReportEvent(GAHelper.CategoryPayment, GAHelper.ActionShowAds, GAHelper.LabelSourceTechnicalBreak);
    }
    private void ReportAdBannerHidden(object sender, EventArgs args)
    {
        GAHelper.ReportEvent(GAHelper.CategoryPayment, GAHelper.ActionHideAds, GAHelper.LabelSourceTechnicalBreak);
    }
    private void ReportAdBanerClicker(object sender, EventArgs args)
    {
        GAHelper.ReportEvent(GAHelper.CategoryPayment, GAHelper.ActionAdsClick, GAHelper.LabelSourceTechnicalBreak);
    }

    public bool IsVisible()
    {
        // Visibility follows the shared canvas, which ShowTalkPopup and ShowBreakPopup enable and
        // HidePopup disables.
        return Canvas.gameObject.activeInHierarchy;
    }

    public void Show()
    {
    }

    public void Hide()
    {
    }
}
