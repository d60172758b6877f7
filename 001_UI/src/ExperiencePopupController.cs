/*
 * Controls the experience popup. It opens and hides the content panel and routes the popup's
 * buttons to the academy scene, an ad, or a no-ads dialog. After a currency change it refreshes
 * the experience bar. Awake records the scene to return to, using the active scene only if no name
 * was assigned earlier, and locates a bar animator when none is set. The analytics source label is
 * derived from ReportPlace and from whether the popup was opened from the bar. The hardware back
 * button closes the nested no-ads dialog first, then the popup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

[RequireComponent(typeof(ExperiencePopup))]
public class ExperiencePopupController : MonoBehaviour
{
    public GameObject DialogButtonOkWithTitlePrefab;
    public ExperienceBarAnim ExperienceBarAnim;
    /// <summary>
    /// The no-ads dialog, once created. Unity's overloaded null check treats it as null after the
    /// dialog destroys itself on OK.
    /// </summary>
    private DialogButtonOkTitle vrcDialogNoAds;
    public GameObject ContentPanel;

    public En_ExperienceReportPlace ReportPlace;

    public ShopFromMatchHelper ShopHelper;

    /// <summary>
    /// Set while the academy is opened through ShopHelper; cleared when AcademyScene unloads.
    /// </summary>
    public bool Pr_AcademyLoadedFromMatchScene;

    private string vrcCurrentSceneName;
    /// <summary>
    /// Set by the Pr_CurrentSceneName setter, so Awake keeps an explicitly assigned name.
    /// </summary>
    private bool vrcSceneNameChanged = false;

    public ExperiencePopup Pr_Popup { get; set; }

    public string Pr_CurrentSceneName
    {
        get { return vrcCurrentSceneName; }
        set
        {
            vrcCurrentSceneName = value;
            vrcSceneNameChanged = true;
        }
    }

    private void Awake()
    {
        if(!vrcSceneNameChanged)
        {
            vrcCurrentSceneName = SceneManager.GetActiveScene().name;
        }

        Pr_Popup = GetComponent<ExperiencePopup>();

        if (ExperienceBarAnim == null)
        {
            // Fallback: the last ExperienceBarAnim in the scene. It stays null when there is none.
            ExperienceBarAnim[] vrpBarAnims = FindObjectsOfType<ExperienceBarAnim>();

            if (vrpBarAnims != null && vrpBarAnims.Length > 0)
            {
                ExperienceBarAnim = vrpBarAnims[vrpBarAnims.Length - 1];
            }
        }
    }

    public bool OnHardwareButtonBackClicked()
    {
        // The nested dialog takes the press first, so back closes it without touching the popup
        // panel.
        if (vrcDialogNoAds != null && vrcDialogNoAds.OnHardwareBackButtonClick()) return true;
        if (ContentPanel.activeInHierarchy)
        {
            Hide();
            return true;
        }

        return false;
    }

    public void OnCloseButtonClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        Hide();
    }

    public void OnNoAdsButtonClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        Hide();
        ShowNoAdsDialog();
    }

    private void ShowNoAdsDialog()
    {
        // The dialog is instantiated, then reparented with worldPositionStays false so it keeps
        // its local layout under this popup's RectTransform.
        GameObject vrpObject = Instantiate(DialogButtonOkWithTitlePrefab, Vector3.zero, Quaternion.identity);
        vrpObject.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>(), false);

        vrcDialogNoAds = vrpObject.GetComponent<DialogButtonOkTitle>();

        // Labels are set before showing, and SetDialogVisible(true) translates them again.
        vrcDialogNoAds.SetButtonOkTranslation("OK");
        vrcDialogNoAds.SetTitleTranslation("NO_ADS_POPUP_TITLE");
        vrcDialogNoAds.SetContentTranslationText("NO_ADS_POPUP_TEXT");

        vrcDialogNoAds.DestroyDialogOnExit = true;
        vrcDialogNoAds.Ev_DialogStateChanged += OnEventDialogBaseStateChanged;

        vrcDialogNoAds.SetDialogVisible(true);
    }

    private void OnEventDialogBaseStateChanged(DialogBase vrpScript, bool vrpCreated)
    {
        if (!vrpCreated)
        {
            vrcDialogNoAds = null;
        }
    }

    public void Show(bool vrpFromBar)
    {
        ContentPanel.SetActive(true);
        Pr_Popup.Show(vrpFromBar);
    }

    public void Hide()
    {
        ContentPanel.SetActive(false);
    }

    public void OnAcademyBtnClickMatchScene()
    {
        if (ShopHelper != null)
        {
            MenuSoundManager.PlayBtnClick(true);
            Hide();

            // Subscribes before loading. The handler removes itself on the first scene unload of
            // any name, so only that first unload is checked against AcademyScene.
            SceneManager.sceneUnloaded += OnSceneUnloaded;
            Pr_AcademyLoadedFromMatchScene = true;

            string vrpSource = GetSourceBasedOnReportPlace(Pr_Popup.FromBar());

            ShopHelper.LoadShopScene(vrpSource);
        }
    }

    private void OnSceneUnloaded(Scene vrpScene)
    {
        if (vrpScene.name.Equals("AcademyScene"))
        {
            Pr_AcademyLoadedFromMatchScene = false;
            // The bar is refreshed without animation once the academy closes.
            RefreshTrainerExperienceValue(false);
        }

        SceneManager.sceneUnloaded -= OnSceneUnloaded;
    }

    public void OnAcademyBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);

        Hide();
        string vrpSourceFrom = GetSourceBasedOnReportPlace(Pr_Popup.FromBar());

        // Does nothing beyond hiding when the scene loader has no params. When an effects-store
        // helper exists, it loads the academy; otherwise the academy is loaded with this scene as
        // keyLastSceneName.
        if (SceneLoader.HasParams())
        {
            SceneLoader.AddParams("keySource", vrpSourceFrom);

            EffectsStoreFromMatchHelper vrpEffectsStoreHelper = EffectsStoreFromMatchHelper.GetEffectsStoreHelper();
            if (vrpEffectsStoreHelper != null)
            {
                vrpEffectsStoreHelper.LoadAcademyScene();
            }
            else
            {
                SceneLoader.LoadScene("AcademyScene", "keyLastSceneName", Pr_CurrentSceneName);
            }
        }
    }

    public void OnAdsBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        Hide();
        AdsManager.ShowAd(OnShowAdsResult);
    }

    private void OnShowAdsResult(ShowResult vrpResult)
    {
        // Only a finished ad grants the currency_from_ads reward, refreshes the bar and reports.
        // Any other result does nothing.
        switch (vrpResult)
        {
            case ShowResult.Finished:
                {
                    VirtualStoreAssets.AddVirtualCurrency("currency_from_ads");
                    RefreshTrainerExperienceValue();
                    ReportShowAds();
                    break;
                }
        }
    }

    public void RefreshTrainerExperienceValue(bool vrpWithAnim = true)
    {
        // Animated update by default; the non-animated path sets the value immediately.
        if (vrpWithAnim)
        {
            ExperienceBarAnim.AnimateExperienceValue(-1);
        }
        else
        {
            ExperienceBarAnim.RefreshExperienceValue();
        }
    }

    /// <summary>
    /// Maps ReportPlace to an analytics label: bar labels when opened from the bar, cash labels
    /// otherwise. BEFORE_MATCH and AFTER_MATCH use the bar match-summary label in both branches,
    /// and an unlisted place gives an empty string. For example, BALL opened from the bar gives
    /// LabelSourceBarBall.
    /// </summary>
    private string GetSourceBasedOnReportPlace(bool vrpFromBar = false)
    {
        if (vrpFromBar)
        {
            switch (ReportPlace)
            {
                case En_ExperienceReportPlace.TEAM:
                    return GAHelper.LabelSourceBarTeam;
                case En_ExperienceReportPlace.STADIUM:
                    return GAHelper.LabelSourceBarStadium;
                case En_ExperienceReportPlace.BALL:
                    return GAHelper.LabelSourceBarBall;
                case En_ExperienceReportPlace.EFFECT:
                    return GAHelper.LabelSourceBarEffect;
                case En_ExperienceReportPlace.TRAINING:
                    return GAHelper.LabelSourceBarTraining;
                case En_ExperienceReportPlace.MOTIVATION_TALK:
                    return GAHelper.LabelSourceBarMotivationTalk;
                case En_ExperienceReportPlace.CHALLENGE:
                    return GAHelper.LabelSourceBarChallenge;
                case En_ExperienceReportPlace.ACHIEVEMENTS:
                    return GAHelper.LabelSourceBarAchievements;
                case En_ExperienceReportPlace.BEFORE_MATCH:
                    return GAHelper.LabelSourceBarMatchSummary;
                case En_ExperienceReportPlace.AFTER_MATCH:
                    return GAHelper.LabelSourceBarMatchSummary;
            }
        }
        else
        {
            switch (ReportPlace)
            {
                case En_ExperienceReportPlace.TEAM:
                    return GAHelper.LabelSourceCashTeam;
                case En_ExperienceReportPlace.STADIUM:
                    return GAHelper.LabelSourceCashStadium;
                case En_ExperienceReportPlace.BALL:
                    return GAHelper.LabelSourceCashBall;
                case En_ExperienceReportPlace.EFFECT:
                    return GAHelper.LabelSourceCashEffect;
                case En_ExperienceReportPlace.TRAINING:
                    return GAHelper.LabelSourceCashTraining;
                case En_ExperienceReportPlace.MOTIVATION_TALK:
                    return GAHelper.LabelSourceCashMotivationTalk;
                case En_ExperienceReportPlace.CHALLENGE:
                    return GAHelper.LabelSourceCashChallange;
                case En_ExperienceReportPlace.ACHIEVEMENTS:
                    return GAHelper.LabelSourceCashAchievements;
                case En_ExperienceReportPlace.BEFORE_MATCH:
                    return GAHelper.LabelSourceBarMatchSummary;
                case En_ExperienceReportPlace.AFTER_MATCH:
                    return GAHelper.LabelSourceBarMatchSummary;
            }
        }

        return string.Empty;

    }

    private void ReportShowAds()
    {
        // Uses the from-bar flag from the most recent Show call.
        string vrpCurrentSource = GetSourceBasedOnReportPlace(Pr_Popup.FromBar());
        GAHelper.ReportEvent(GAHelper.CategoryPayment, GAHelper.ActionShowAds, vrpCurrentSource, 0L);
    }
}
