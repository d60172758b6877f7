/*
 * Shows the current effect's localized name and small image on the pre-match summary, with a
 * button that opens effect selection and a "new" badge. Start finds the save manager, fills the
 * texts and then decides the badge. After an app version update the badge flag is re-armed once
 * per run, and the badge shows only while that flag is set and the last saved version code is
 * nonzero and below the threshold. Clicking clears the flag and loads the selection scene with
 * this scene recorded to return to.
 */
using UnityEngine;
using UnityEngine.UI;

public class EffectOptionManager : MonoBehaviour {

    /// <summary>
    /// Static, so it survives scene reloads within one run, and the flag is re-armed at most once
    /// however often the screen opens.
    /// </summary>
    private static bool s_VersionHasBeenUpdated;

    public GameSaveManager Pr_GameSave { get; set; }

    public Text Title;
    public Text CurrentEffect;
    public Text ChangeText;
    public Image StadiumImg;
    public GameObject NewIndicatorObj;
    public Text NewText;

    /// <summary>
    /// Saved version codes below this show the badge: 1079999 shows it, while 1080000 or higher
    /// hides it.
    /// </summary>
    private int m_VersionToShowNewText = 1080000;

    #region MonoBehaviour API

    // Use this for initialization
    void Start() {
        Pr_GameSave = FindObjectOfType<GameSaveManager>();
        InitText();
        CheckIfRequireShowNewIndicator();
    }

    #endregion

    private void InitText() {
        int currEffectId = EffectsManager.GetLastEffectId();
        EffectProduct effect = VirtualStoreAssets.GetEffect(currEffectId);
        TextManager txtMgr = (TextManager)SceneLoader.GetParams("keyTextManager");
        Title.text = txtMgr.Get("EFFECT_BTN_TITLE");
        ChangeText.text = txtMgr.Get("MATCH_SUMMARY_CHANGE");
        NewText.text = txtMgr.Get("NEW");
        CurrentEffect.text = txtMgr.Get(effect.Pr_NameTag);
        StadiumImg.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetEffectSummarySmallImagePath(currEffectId));
    }

    public void OnEffectBtnClick() {
        MenuSoundManager.PlayBtnClick(true);
        GameHelper.SetEffectNewRequireShown(false);
        SceneLoader.LoadScene("EffectSelectScene", "keyLastSceneName", "BeforeMatchSummaryScene");
    }

    private void CheckIfRequireShowNewIndicator() {
        if (VersionInfoHandler.Pr_VersionHasBeenUpdated && !s_VersionHasBeenUpdated) {
            s_VersionHasBeenUpdated = true;
            GameHelper.SetEffectNewRequireShown(true);
        }
        if (!GameHelper.GetEffectNewRequireShown()) {
            NewIndicatorObj.gameObject.SetActive(false);
            return;
        }
        int lastSavedVersionCode = VersionInfoHandler.GetLastVersionCode();
        // A saved code of 0 always hides the badge.
        bool show = lastSavedVersionCode != 0 && lastSavedVersionCode < m_VersionToShowNewText;
        NewIndicatorObj.SetActive(show);
    }
}
