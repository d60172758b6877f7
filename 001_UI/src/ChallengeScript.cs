/*
 * Shows the challenge button during a match with a count of challenges left and a draining
 * countdown bar. Every outcome is routed to GameRulesChallenge as either OnChallengeTaken with the
 * team id or OnChallengeNotTaken. When the countdown ends untouched, the offer is withdrawn; when
 * the team has none left and scene parameters exist, a click opens the purchase popup of
 * ChallengeExperienceScript instead. From there the player can pay with virtual currency, watch an
 * ad to earn currency, open the shop scene, or skip, and each path ends in one of the two rule
 * calls or returns to a popup. Pause and tutorial events hide the button only while the countdown
 * runs, and the hardware back handler closes popups in a fixed order.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;


[RequireComponent(typeof(ChallengeProgressAnimator))]
[RequireComponent(typeof(ChallengeTeamTakenInfo))]
public class ChallengeScript : EventsBase, I_BaseUI {

    // ********************* Public & Editor Variables *********************
    public Button ChallengeButton;
    public Text ChallengeInfoCount;
    public Canvas ChallengeCanvas;
    public ShopFromMatchHelper ShopHelper;
    // ********************* Public & Editor Variables *********************


    // ********************* Private Variables *********************
    private ChallengeProgressAnimator vrcProgressAnimator;

    /// <summary>
    /// The team id and the remaining count are captured by ShowChallenge and used when the player
    /// responds.
    /// </summary>
    private long vrcChallengeForTeamId;
    private int vrcLeftChallangesForTeam;
    // ********************* Private Variables *********************

    #region Refs
    public ChallengeTeamTakenInfo Pr_TeamTakenInfo { get; internal set; }
    public GameRulesChallenge Pr_ChallengeRulese { get; internal set; }
    public ChallengeExperienceScript Pr_ChallengeExperience { get; internal set; }
    #endregion


    #region Unity Methods
    private void Awake()
    {
        vrcProgressAnimator = GetComponent<ChallengeProgressAnimator>();
        ChallengeButton.onClick.AddListener(OnChallengeClicked);

        Pr_TeamTakenInfo = GetComponent<ChallengeTeamTakenInfo>();
        Pr_ChallengeExperience = GetComponent<ChallengeExperienceScript>();

        // Pausing and showing the tutorial share one handler, as do resuming and closing the
        // tutorial.
        Pr_EventsManager.Ev_GameWasPaused   += OnGameWasPaused;
        Pr_EventsManager.Ev_GameTutorialShown += OnGameWasPaused;
        Pr_EventsManager.Ev_GameIsResumed   += OnGameIsResumed;
        Pr_EventsManager.Ev_GameTutorialClose += OnGameIsResumed;
    }

    private void OnGameIsResumed()
    {
        // Only a running countdown is hidden and restored, so a pause never brings up a button
        // that was not on screen.
        if (vrcProgressAnimator.Pr_LerpScript.Pr_Lerping)
        {
            SetChallengeVisible(true);
        }
    }

    private void OnGameWasPaused()
    {
        if (vrcProgressAnimator.Pr_LerpScript.Pr_Lerping)
        {
            SetChallengeVisible(false);
        }
    }

    private void Start()
    {
        vrcProgressAnimator.Pr_LerpScript.Ev_StateChanged += OnLerpStateChanged;
        SetChallengeVisible(false);

        Pr_ChallengeRulese = FindObjectOfType<GameRulesChallenge>();
        // Gives the rules object a reference back to this component.
        Pr_ChallengeRulese.Pr_ChallengeScript = this;
    }
    #endregion

    #region Callbacks
    private void OnLerpStateChanged(LerpScript vrpScript, bool vrpForward, bool vrpStarted)
    {
        // When the countdown lerp reports it is no longer running, the offer lapses: the button
        // hides and the rules are told the challenge was not taken.
        if (!vrpStarted)
        {
            SetChallengeVisible(false);
            Pr_ChallengeRulese.OnChallengeNotTaken();
        }
    }

    private void OnChallengeClicked()
    {
        if (SceneLoader.HasParams())
        {
            MenuSoundManager.PlayBtnClick(true);
        }

        vrcProgressAnimator.StopProgress();
        SetChallengeVisible(false);

        // Example: with 0 left and scene parameters, the purchase popup opens; without scene
        // parameters, the challenge is taken even at 0.
        if (vrcLeftChallangesForTeam == 0 && SceneLoader.HasParams())
        {
            Pr_ChallengeExperience.ShowExtraChallengePopup();
        }
        else
        {
            Pr_ChallengeRulese.OnChallengeTaken(vrcChallengeForTeamId);
        }
    }

    /// <summary>
    /// Func, called from Button object event.
    /// </summary>
    public void OnChallangeFromStarsBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true); 

        // The price is looked up by product key; if the purchase is not allowed, the experience
        // popup offers ads or the shop instead.
        if (!VirtualStoreAssets.CheckIfPurhaseIsAllowed(VirtualStoreAssets.GetVirtualPriceOnProduct("challenge")))
        {
            Pr_ChallengeExperience.ShowExperiencePopup(false);
        }
        else
        {
            // Currency is consumed before the challenge is taken, and the analytics report reads
            // the same price.
            StoreAssets.ConsumeProduct(VirtualStoreAssets.GetVirtualPriceOnProduct("challenge"));
            ReportUnlockChallange();
            Pr_ChallengeExperience.HidePopup();
            Pr_ChallengeRulese.OnChallengeTaken(vrcChallengeForTeamId);
        }
    }

    /// <summary>
    /// Func, called from Button object event.
    /// </summary>
    public void OnSkipBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);

        Pr_ChallengeExperience.HidePopup();
        Pr_ChallengeRulese.OnChallengeNotTaken();
    }

    /// <summary>
    /// Func, called from Button object event.
    /// </summary>
    public void OnAdsBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);

        Pr_ChallengeExperience.HidePopup();
        AdsManager.ShowAd(OnShowAdsResult);
    }

    /// <summary>
    /// Func, called from Button object event.
    /// </summary>
    public void OnAcademyBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);

        Pr_ChallengeExperience.HidePopup();
        // Subscribed here so the experience popup can be reopened when a scene unloads; the
        // handler removes itself.
        SceneManager.sceneUnloaded += OnSceneUnloaded;

        // The analytics label depends on whether the experience popup was opened from the trainer
        // bar.
        string source = !Pr_ChallengeExperience.IsExperiencePopupShownFromBar() 
            ? GAHelper.LabelSourceCashChallange 
            : GAHelper.LabelSourceBarChallenge;
        ShopHelper.LoadShopScene(source);
    }

    /// <summary>
    /// Func, called from Button object event.
    /// </summary>
    public void OnTrainerExperienceBarBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        Pr_ChallengeExperience.ShowExperiencePopup(false, true);
    }

    /// <summary>
    /// Func, called from Button object event.
    /// </summary>
    public void OnNoAdsBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        Pr_ChallengeExperience.ShowNoAdsPopup();
    }

    /// <summary>
    /// Func, called from Button object event.
    /// </summary>
    public void OnNoAdsConfirmBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        Pr_ChallengeExperience.HideNoAdsPopup();
    }
    #endregion

    #region Main Logic
    public void ShowChallenge(int vrpLeftChallenges, int vrpChallengesCount, long vrpTeamId)
    {
        // Negative counts are clamped to 0 before display and before the zero check in
        // OnChallengeClicked.
        vrpLeftChallenges = Mathf.Max(0, vrpLeftChallenges);
        vrcLeftChallangesForTeam = vrpLeftChallenges;
        vrcChallengeForTeamId = vrpTeamId;

        string nowLeftCount = string.Empty;
        if (SceneLoader.HasParams())
        {
            // Example: 0 left of 3 shows "!/3" with scene parameters and "0/3" without; 2 left of
            // 3 shows "2/3" either way.
            nowLeftCount = vrpLeftChallenges != 0 ? vrpLeftChallenges.ToString() : "!";
        }
        else
        {
            nowLeftCount = vrpLeftChallenges.ToString();
        }

        ChallengeInfoCount.text = nowLeftCount + "/" + vrpChallengesCount.ToString();

        // StartProgress resets the bar before starting, so repeated calls restart the countdown.
        vrcProgressAnimator.StartProgress();
        SetChallengeVisible(true);
    }

    private void SetChallengeVisible(bool vrpVisible)
    {
        ChallengeCanvas.gameObject.SetActive(vrpVisible);
    }

    private void OnShowAdsResult(ShowResult vrpResult)
    {
        // Any result other than Finished, such as a skipped or failed ad, counts as declining the
        // challenge.
        if (vrpResult != ShowResult.Finished)
        {
            Pr_ChallengeExperience.HidePopup();
            Pr_ChallengeRulese.OnChallengeNotTaken();
            return;
        }

        VirtualStoreAssets.AddVirtualCurrency("currency_from_ads");

        // The bar updates with animation, then the purchase popup is reshown with false so it does
        // not immediately follow that animation with a plain refresh.
        Pr_ChallengeExperience.RefreshTrainerExperienceValue();
        Pr_ChallengeExperience.ShowExtraChallengePopup(false);

        ReportShowAds();
    }

    private void OnSceneUnloaded(Scene vrpScene)
    {
        // The popup reopens with vrpIgnore true so its previous title stays; the handler
        // unsubscribes after the first scene unload of any name.
        if (vrpScene.name.Equals("AcademyScene"))
        {
            Pr_ChallengeExperience.ShowExperiencePopup(true);
        }

        SceneManager.sceneUnloaded -= OnSceneUnloaded;
    }

    private void ReportShowAds()
    {
        string source = !Pr_ChallengeExperience.IsExperiencePopupShownFromBar()
            ? GAHelper.LabelSourceCashChallange
            : GAHelper.LabelSourceBarChallenge;
        GAHelper.ReportEvent(GAHelper.CategoryPayment, GAHelper.ActionShowAds, source);
    }

    private void ReportUnlockChallange()
    {
        // The save manager is looked up on each call; the label is QuickMatch for quick matches
        // and Tournament for every other competition type.
        if (FindObjectOfType<GameSaveManager>().Pr_CurrentGame.Pr_Result.Pr_CompetitionType == En_TeamCompetitionType.QuickMatch)
        {
            GAHelper.ReportEvent(GAHelper.CategoryPayment, GAHelper.ActionUnlockChallange, 
                GAHelper.LabelQuickMatch, VirtualStoreAssets.GetVirtualPriceOnProduct("challenge"));
        }
        else
        {
            GAHelper.ReportEvent(GAHelper.CategoryPayment, GAHelper.ActionUnlockChallange,
                GAHelper.LabelTournament, VirtualStoreAssets.GetVirtualPriceOnProduct("challenge"));
        }
    }

    public bool OnHardwareBackBtnPressed(bool vrpWithSound = false)
    {
        // Outside MatchScene, or while an ad plays, the press is reported as handled without doing
        // anything.
        if (!SceneLoader.IsCurrentScene("MatchScene"))
        {
            return true;
        }

        if (AdsManager.IsShowing)
        {
            return true;
        }

        // Popups are closed in priority order: the no-ads notice first, then the experience popup,
        // then the purchase popup.
        if (Pr_ChallengeExperience.IsNoAdsPopupShown())
        {
            if (vrpWithSound)
            {
                MenuSoundManager.PlayBtnClick(true);
            }

            Pr_ChallengeExperience.HideNoAdsPopup();
            return true;
        }

        if (Pr_ChallengeExperience.IsExperiencePopupShown())
        {
            if (vrpWithSound)
            {
                MenuSoundManager.PlayBtnClick(true);
            }

            // Opened from the bar, backing out declines the challenge; opened after a failed
            // purchase, it steps back to the purchase popup instead.
            if (Pr_ChallengeExperience.IsExperiencePopupShownFromBar())
            {
                Pr_ChallengeExperience.HidePopup();
                Pr_ChallengeRulese.OnChallengeNotTaken();
            }
            else
            {
                Pr_ChallengeExperience.ShowExtraChallengePopup();
            }

            return true;
        }

        if (Pr_ChallengeExperience.IsExtraChallengePopupShown())
        {
            if (vrpWithSound)
            {
                MenuSoundManager.PlayBtnClick(true);
            }

            Pr_ChallengeExperience.HidePopup();
            Pr_ChallengeRulese.OnChallengeNotTaken();
            return true;
        }


        // Returns false only when in MatchScene, with no ad showing and none of the three popups
        // open.
        return false;
    }
    #endregion
}
