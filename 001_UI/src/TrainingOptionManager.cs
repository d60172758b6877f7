/*
 * Sets the pre-match training button's localized title. On click, it plays the button sound and
 * opens the training scene with this scene recorded to return to.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainingOptionManager : MonoBehaviour {

    public Text Title;

    #region MonoBehaviour API

    // Use this for initialization
    void Start () {
        InitText();
    }

    #endregion

    private void InitText() {
        TextManager txtMgr = (TextManager)SceneLoader.GetParams("keyTextManager");
        Title.text = txtMgr.Get("PRE_MATCH_TRAINING");
    }

    public void OnTrainingBtnClick() {
        MenuSoundManager.PlayBtnClick(true);
        SceneLoader.LoadScene("TrainingScene", "keyLastSceneName", "BeforeMatchSummaryScene");
    }
}
