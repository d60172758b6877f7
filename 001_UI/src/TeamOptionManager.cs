/*
 * Fills the line-up button's title and "new" label. The badge shows only while the line-up flag is
 * set and the last saved version code is nonzero and below the threshold. A click clears that flag
 * and opens the starting line-up scene with this scene recorded to return to.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamOptionManager : MonoBehaviour {

    public Text Title;
    public Text NewText;
    public Button LineUpBtn;
    public GameObject NewIndicatorObj;

    /// <summary>
    /// For example, a saved code of 1050001 shows the badge, while 1050002 or higher hides it.
    /// </summary>
    private int m_VersionToShowNewText = 1050002;

    #region MonoBehaviour API

    // Use this for initialization
    void Start () {
        InitText();
        CheckIfRequireShowNewIndicator();
    }

    #endregion

    private void InitText() {
        TextManager txtMgr = (TextManager)SceneLoader.GetParams("keyTextManager");
        Title.text = txtMgr.Get("LINE_UP");
        NewText.text = txtMgr.Get("NEW");
    }

    private void CheckIfRequireShowNewIndicator() {
        if (!GameHelper.GetStartingLineUpNewRequireShown()) {
            NewIndicatorObj.gameObject.SetActive(false);
            return;
        }
        int lastSavedVersionCode = VersionInfoHandler.GetLastVersionCode();
        bool show = lastSavedVersionCode != 0 && lastSavedVersionCode < m_VersionToShowNewText;
        NewIndicatorObj.SetActive(show);
    }

    public void OnLineUpBtnClick() {
        // The button is disabled first, so further clicks are ignored while the scene loads.
        LineUpBtn.interactable = false;
        GameHelper.SetStartingLineUpNewRequireShown(false);
        MenuSoundManager.PlayBtnClick(true);
        SceneLoader.LoadScene("StartingLineUpScene", "keyLastSceneName", "BeforeMatchSummaryScene");
    }
}
