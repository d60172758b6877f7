/*
 * Controls the experience popup and a nested no-ads popup. Start fills the labels from the
 * TextManager stored as a scene parameter and shows either the ads button or the no-ads button,
 * depending on AdsManager.IsAvailable. Show activates the popup and picks the title by whether it
 * was opened from the bar, and callers read that back through FromBar. Hide and IsShown treat the
 * no-ads popup as the front layer.
 */
using UnityEngine;
using UnityEngine.UI;

/**
 * Manager for the Experience Popup.
 */
public class ExperiencePopupManager : MonoBehaviour {

    public Text TitleBarText;
    public Text PopupText;
    public Text AcademyBtnText;    
    public Text AdsBtnText;
    public Text AdsNoAvailableText;
    public Text AdsRewardsStars;

    public Button AdsBtn;
    public Button AdsNoAvailableBtn;

    /* NO ADS POPUP */
    public GameObject NoAdsPopupObj;
    public Text NoAdsPopupTitle;
    public Text NoAdsPopupText;

    private bool vrcFromBar;

    /* --------------------------------------------
     * Unity.
     */   
    private void Start () {
        // The cast assumes SceneLoader holds a TextManager under keyTextManager.
        TextManager vrlTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
        AcademyBtnText.text = vrlTextManager.Get("ACADEMY_BTN_TEXT");
        PopupText.text = vrlTextManager.Get("NO_EXPERIENCE_MSG");
        // Shows the currency amount configured for the currency_from_ads action as a number.
        AdsRewardsStars.text = VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_ads").ToString();
        AdsNoAvailableText.text = vrlTextManager.Get ("ADS_NO_AVAILABLE_BTN_TEXT");
        AdsBtnText.text = vrlTextManager.Get("ADS_BTN_TEXT");

        NoAdsPopupTitle.text = vrlTextManager.Get("NO_ADS_POPUP_TITLE");
        NoAdsPopupText.text = vrlTextManager.Get("NO_ADS_POPUP_TEXT");

        // Ad availability is checked only here; Show does not check it again when it reopens the
        // popup.
        RefreshAdsBtn(vrlTextManager);
    }
	
    /* --------------------------------------------
     * Events Handlers Registration.
     */
    public void OnCloseBtnClick() {
        MenuSoundManager.PlayBtnClick(true);
        Hide();
    }

    public void OnNoAdsConfirmBtnClick() {
        MenuSoundManager.PlayBtnClick(true);
        NoAdsPopupObj.SetActive(false);
    }

    public void OnNoAdsBtnClick(){
        MenuSoundManager.PlayBtnClick(true);
        NoAdsPopupObj.SetActive(true);
    }

    /* --------------------------------------------
     * Methods.
     */
    private void RefreshAdsBtn(TextManager vrpTextManager) {
        bool vrlAvailable = AdsManager.IsAvailable();
        AdsBtn.gameObject.SetActive(vrlAvailable);
        AdsNoAvailableBtn.gameObject.SetActive(!vrlAvailable);
    }

    public void Show(bool vrpFromBar) {
        vrcFromBar = vrpFromBar;
        TextManager vrlTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
        gameObject.SetActive (true);
        // false gives the NO_EXPERIENCE title, true the ADDITIONAL_EXPERIENCE one.
        string vrlTitleKey = !vrpFromBar ? "NO_EXPERIENCE_TITLE" : "ADDITIONAL_EXPERIENCE_TITLE";
        TitleBarText.text = vrlTextManager.Get(vrlTitleKey);
    }

    public void Hide() {
        // If the no-ads popup is open, only it is closed, so each close action dismisses one
        // layer.
        if (NoAdsPopupObj.activeInHierarchy) {
            NoAdsPopupObj.SetActive(false);
            return;
        }
        gameObject.SetActive (false);
    }

    public bool IsShown() {
        // Counts as shown while the no-ads popup is open, matching Hide, which closes that layer
        // first.
        if (NoAdsPopupObj.activeInHierarchy) {
            return true;
        }
        return gameObject.activeSelf;
    }

    public bool FromBar() {
        return vrcFromBar;  
    }
}
