/*
 * The view part of the experience popup. Start fills its labels from the TextManager held in the
 * scene-loader params and shows the currency reward for watching an ad. It also enables either the
 * ad button or the ads-unavailable button, depending on current ad availability. Show records
 * whether the popup was opened from the experience bar, which decides its title and is read back
 * through FromBar.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;


public class ExperiencePopup : MonoBehaviour
{
    public Text TitleBarText;
    public Text PopupText;
    public Text AcademyBtnText;
    public Text AdsBtnText;
    public Text AdsNoAvailableText;
    public Text AdsRewardsStars;

    public Button AdsBtn;
    public Button AdsNoAvailableBtn;

    /// <summary>
    /// Set by each Show call; the controller reads it to pick an analytics source label.
    /// </summary>
    private bool vrcFromBar;

    void Start()
    {
        TextManager vrpTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");

        AcademyBtnText.text = vrpTextManager.Get("ACADEMY_BTN_TEXT");
        PopupText.text = vrpTextManager.Get("NO_EXPERIENCE_MSG");

        AdsRewardsStars.text = VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_ads").ToString();
        AdsNoAvailableText.text = vrpTextManager.Get("ADS_NO_AVAILABLE_BTN_TEXT");
        AdsBtnText.text = vrpTextManager.Get("ADS_BTN_TEXT");

        RefreshAdsBtn(vrpTextManager);
    }

    private void RefreshAdsBtn(TextManager vrpTextManager)
    {
        // Exactly one of the two buttons is active at a time, and the choice is re-checked on
        // every Show.
        bool vrpIsAdsAvailable = AdsManager.IsAvailable();
        AdsBtn.gameObject.SetActive(vrpIsAdsAvailable);
        AdsNoAvailableBtn.gameObject.SetActive(!vrpIsAdsAvailable);
    }

    public void Show(bool vrpFromBar)
    {
        vrcFromBar = vrpFromBar;

        TextManager vrpTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");

        RefreshAdsBtn(vrpTextManager);

        string vrpTitleText = "NO_EXPERIENCE_TITLE";
        // Opened from the bar: the title offers extra experience. Otherwise it says experience is
        // lacking.
        if (vrpFromBar)
        {
            vrpTitleText = "ADDITIONAL_EXPERIENCE_TITLE";
        }

        this.TitleBarText.text = vrpTextManager.Get(vrpTitleText);
    }

    public bool FromBar()
    {
        return vrcFromBar;
    }
}
