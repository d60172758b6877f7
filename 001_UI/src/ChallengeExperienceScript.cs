/*
 * Drives the match-time popups around challenges: a purchase prompt, a prompt with ad and shop
 * buttons shown when a purchase is not allowed or the experience bar is tapped, and a notice shown
 * when no ad is available. Texts are filled once in Start from the TextManager passed as a scene
 * parameter, and every text and ad-button step is skipped when no scene parameters exist. The
 * purchase and experience popups share one canvas and are shown one at a time. The no-ads popup
 * sits on its own object and is closed along with them by HidePopup. ChallengeScript reads the
 * Is...Shown queries and the from-bar flag to decide how back presses and analytics labels are
 * handled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeExperienceScript : MonoBehaviour
{
    // ********************* Public & Editor Variables *********************

    // Extra Challnege Popup
    public GameObject ExtraChallengePopupObj;
    public Text ChallengePopupText;
    public Text ChallengePopupTitle;
    public Text SkipBtnText;
    public Text ChallengeBtnText;
    public Text ChallengePriceValue;

    // Experience Popup
    public GameObject ExperiencePopupObj;
    public Text ExperiencePopupText;
    public Text ExperiencePopupTitle;
    public Text AdsAvailableBtnText;
    public Text AdsNoAvailableBtnText;
    public Text AcademyBtnText;
    public Text AdsRewardsStars;
    public Button AdsBtn;
    public Button NoAdsBtn;

    // No Ads Popup
    public GameObject NoAdsPopupObj;
    public Text NoAdsPopupText;
    public Text NoAdsPopupTitle;

    public Text TrainerExperienceText;
    public ExperienceBarAnim ExperienceBarAnim;

    public Canvas ChallangeExperienceCanvas;
    // ********************* Public & Editor Variables *********************

    // ********************* Private Variables *********************
    private TextManager vrcTextManager;
    /// <summary>
    /// Records whether the experience popup was last opened from the trainer experience bar rather
    /// than after a failed purchase; it is set on each ShowExperiencePopup call.
    /// </summary>
    private bool vrcChallangeExperienceShownFromBar;
    // ********************* Private Variables *********************

    #region Unity Methods
    private void Start()
    {
        InitText();

        // Forces a layout pass so the texts assigned in InitText are reflected in the canvas
        // geometry right away.
        Canvas.ForceUpdateCanvases();
    }

    private void OnEnable()
    {
        // Re-checked on every enable because ad availability can change between times the object
        // is shown.
        RefreshAdsBtn();
    }
    #endregion

    /// <summary>
    /// Func, called from the Button event.
    /// </summary>
    public void OnCancelAdvertPopupClicked()
    {
        ShowExtraChallengePopup(true);
    }

    #region Init

    private void InitText()
    {
        if (SceneLoader.HasParams())
        {
            vrcTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");

            // Extra Challnege Popup
            ChallengePopupTitle.text    = "CHALLENGE";
            ChallengePopupText.text     = vrcTextManager.Get("EXTRA_CHALLENGE_TEXT");
            SkipBtnText.text            = vrcTextManager.Get("SKIP_BTN_TEXT");
            ChallengeBtnText.text       = "CHALLENGE";
			ChallengePriceValue.text    = VirtualStoreAssets.GetVirtualPriceOnProduct("challenge").ToString();

			// Experience Popup
			AcademyBtnText.text = vrcTextManager.Get("ACADEMY_BTN_TEXT");
            AdsAvailableBtnText.text = vrcTextManager.Get("ADS_BTN_TEXT");
            AdsNoAvailableBtnText.text = vrcTextManager.Get("ADS_NO_AVAILABLE_BTN_TEXT");
            ExperiencePopupTitle.text = vrcTextManager.Get("NO_EXPERIENCE_TITLE");
            ExperiencePopupText.text  = vrcTextManager.Get("NO_EXPERIENCE_MSG");

            // No Ads Popup
            NoAdsPopupTitle.text = vrcTextManager.Get("NO_ADS_POPUP_TITLE");
            NoAdsPopupText.text  = vrcTextManager.Get("NO_ADS_POPUP_TEXT");

            AdsRewardsStars.text = VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_ads").ToString();

            TrainerExperienceText.text = vrcTextManager.Get("TRAINER_EXPERIENCE");

            RefreshAdsBtn();
        }
    }
    #endregion

    #region Popup Logic

    /// <summary>
    /// Func, called from the Button event.
    /// </summary>
    public void ShowNoAdsPopup()
    {
        NoAdsPopupObj.SetActive(true);
    }

    public void ShowExtraChallengePopup(bool vrpRefreshTrainerExperienceValue = true)
    {
        if (vrpRefreshTrainerExperienceValue)
        {
            RefreshTrainerExperienceValue(false);
        }

        ExtraChallengePopupObj.SetActive(true);
        ExperiencePopupObj.SetActive(false);
        ChallangeExperienceCanvas.gameObject.SetActive(true);
    }

    public void ShowExperiencePopup(bool vrpIgnore, bool vrpFromBar = false)
    {
        if (!vrpIgnore)
        {
            // vrpIgnore true keeps whatever title is already shown, as when the popup is reopened
            // after the academy scene unloads; otherwise the title key follows where the popup was
            // opened from.
            string newTitlePopup = vrpFromBar ? "ADDITIONAL_EXPERIENCE_TITLE" : "NO_EXPERIENCE_TITLE";
            ExperiencePopupTitle.text = vrcTextManager.Get(newTitlePopup);
        }

        vrcChallangeExperienceShownFromBar = vrpFromBar;

        RefreshAdsBtn();
        RefreshTrainerExperienceValue(false);

        ExtraChallengePopupObj.SetActive(false);
        ExperiencePopupObj.SetActive(true);
        ChallangeExperienceCanvas.gameObject.SetActive(true);
    }

    public void HidePopup()
    {
        ExtraChallengePopupObj.SetActive(false);
        ExperiencePopupObj.SetActive(false);
        ChallangeExperienceCanvas.gameObject.SetActive(false);

        HideNoAdsPopup();
    }

    /// <summary>
    /// Func, called from the Button event.
    /// </summary>
    public void HideNoAdsPopup()
    {
        NoAdsPopupObj.SetActive(false);
    }

    public bool IsExtraChallengePopupShown()
    {
        // activeInHierarchy is false while ChallangeExperienceCanvas is inactive, so these queries
        // report false after HidePopup even if a popup object itself were left active.
        return ExtraChallengePopupObj.activeInHierarchy;
    }

    public bool IsExperiencePopupShown()
    {
        return ExperiencePopupObj.activeInHierarchy;
    }

    public bool IsNoAdsPopupShown()
    {
        return NoAdsPopupObj.activeInHierarchy;
    }

    public bool IsExperiencePopupShownFromBar()
    {
        return vrcChallangeExperienceShownFromBar;
    }
    #endregion

    #region Training Experience Bar
    public void RefreshTrainerExperienceValue(bool vrpWithAnim = true)
    {
        if (vrpWithAnim)
        {
            // Animated path, used after an ad reward credits currency; the other branch refreshes
            // without animation, which is what the popup Show methods ask for.
            ExperienceBarAnim.AnimateExperienceValue(-1);
        }
        else
        {
            ExperienceBarAnim.RefreshExperienceValue();
        }
    }
    #endregion

    private void RefreshAdsBtn()
    {
        // Without scene parameters the ad buttons are left as configured in the scene.
        if (!SceneLoader.HasParams())
        {
            return;
        }

        // Exactly one of the two ad buttons is active, chosen by current ad availability.
        bool isAds = AdsManager.IsAvailable();
        AdsBtn.gameObject.SetActive(isAds);
        NoAdsBtn.gameObject.SetActive(!isAds);
    }
}
