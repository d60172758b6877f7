/*
 * Shows the stadium stored in the current game, with its localized name and small image, on the
 * pre-match summary, plus a button that opens stadium selection and a "new" badge. Start finds the
 * save manager before reading the stadium id, then sets the badge. The badge shows only while the
 * stadium flag is set and the last saved version code is nonzero and below the threshold. Unlike
 * the effect option, nothing here re-arms the flag after an update; clicking clears it and loads
 * the selection scene with this scene recorded to return to.
 */
using UnityEngine;
using UnityEngine.UI;

public class StadiumOptionManager : MonoBehaviour {

    public GameSaveManager Pr_GameSave { get; set; }

    public Text Title;
    public Text CurrentStadium;
    public Text ChangeText;
    public Image StadiumImg;
    public GameObject NewIndicatorObj;
    public Text NewText;

    /// <summary>
    /// For example, a saved code of 1090002 shows the badge, while 1090003 or higher hides it.
    /// </summary>
    private int m_VersionToShowNewText = 1090003;

    #region MonoBehaviour API

    // Use this for initialization
    void Start () {
        Pr_GameSave = FindObjectOfType<GameSaveManager>();
        InitText();
        CheckIfRequireShowNewIndicator();
    }

    #endregion

    private void InitText() {
        int currStadiumId = Pr_GameSave.Pr_CurrentGame.Pr_Result.Pr_StadiumId;
        StadiumProduct stadium = VirtualStoreAssets.GetStadium(currStadiumId);
        TextManager txtMgr = (TextManager)SceneLoader.GetParams("keyTextManager");
        Title.text = txtMgr.Get("STADIUM_BTN_TITLE");
        ChangeText.text = txtMgr.Get("MATCH_SUMMARY_CHANGE");
        NewText.text = txtMgr.Get("NEW");
        CurrentStadium.text = txtMgr.Get(stadium.Pr_NameTag);
        StadiumImg.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetStadiumSummarySmallImagePath(currStadiumId));
	}

    public void OnStadiumBtnClick() {
        MenuSoundManager.PlayBtnClick(true);
        GameHelper.SetStadiumNewRequireShown(false);
        SceneLoader.LoadScene("StadiumSelectScene", "keyLastSceneName", "BeforeMatchSummaryScene");
    }

    private void CheckIfRequireShowNewIndicator() {
        if (!GameHelper.GetStadiumNewRequireShown()) {
            NewIndicatorObj.gameObject.SetActive(false);
            return;
        }
        int lastSavedVersionCode = VersionInfoHandler.GetLastVersionCode();
        // A saved code of 0 also hides the badge.
        bool show = lastSavedVersionCode != 0 && lastSavedVersionCode < m_VersionToShowNewText;
        NewIndicatorObj.SetActive(show);
    }
}
