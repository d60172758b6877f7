/*
 * Shows a dialog for a team when the libero is changed out automatically, unless it is suppressed
 * for this set or permanently. ShowPopup stores the team, fills localized texts when SceneLoader
 * has params, shows the dialog and hides the pause button, and returns whether it showed anything.
 * OK saves both checkbox states, closes the dialog and commits the team's changes through
 * GameRulesPlayerChanges with the libero position reset. If false is returned, this class commits
 * nothing for that team.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutomaticChangeLiberoOutPopup : MonoBehaviour {

    /// <summary>
    /// PlayerPrefs key for the permanent suppression flag, stored as 1 or 0.
    /// </summary>
    const string KEY_DONTSHOWEVER = "keyAutomaticChangeLiberoOutPopupDontShowEver";

    public GameObject DialogObject;
    public Text TitleText;
    public Text MsgText;
    public Text CheckBoxText;
    public Text ButtonText;
    public Toggle CheckBoxDontShowInSet;
    public GameObject PauseButton;
    public Toggle CheckBoxDontShowInGame;
    public Text CheckBoxDontShowInGameText;

    /// <summary>
    /// Memory-only flag, rewritten from the set checkbox on each OK.
    /// </summary>
    public bool Pr_DontShowInThisSet { get; set; }

    public TeamScript Pr_Team { get; set; }

    /// <summary>
    /// Read and written directly in PlayerPrefs, so it survives restarts; a missing key means
    /// false.
    /// </summary>
    public bool Pr_DontShowEver
    {
        get
        {
            return PlayerPrefs.GetInt(KEY_DONTSHOWEVER, 0) != 0;
        }

        set
        {
            PlayerPrefs.SetInt(KEY_DONTSHOWEVER, value ? 1 : 0);
        }
    }

    /// <summary>
    /// Pr_Team is assigned first, so it changes even when the dialog is suppressed.
    /// </summary>
    public bool ShowPopup(TeamScript vrpTeam)
    {
        Pr_Team = vrpTeam;

        if (Pr_DontShowInThisSet)
        {
            return false;
        }

        if (Pr_DontShowEver)
        {
            return false;
        }

        // Texts are set only when scene params exist; otherwise the existing dialog text is shown.
        if (SceneLoader.HasParams())
        {
            TextManager lvTextMgr = (TextManager)SceneLoader.GetParams("keyTextManager");

            SetTitleText(lvTextMgr.Get("AutomaticChangeLiberoOutPopup_Title"));
            SetMsgText(lvTextMgr.Get("AutomaticChangeLiberoOutPopup_Msg"));
            SetCheckBoxText(lvTextMgr.Get("AutomaticChangeLiberoOutPopup_Toggle"));
            SetCheckBoxTextAlways(lvTextMgr.Get("AutomaticChangeLiberoOutPopup_ToggleAlways"));
            SetButtonText(lvTextMgr.Get("AutomaticChangeLiberoOutPopup_Button_Ok"));
        }

        SetPopupVisible(true);

        return true;

    }

    

    private void SetPopupVisible(bool vrpVisible)
    {
        DialogObject.SetActive(vrpVisible);
        // Dialog and pause button are never visible together.
        PauseButton.SetActive(!vrpVisible);
    }

    private void SetTitleText(string vrpText)
    {
        TitleText.text = vrpText;
    }

    private void SetMsgText(string vrpText)
    {
        MsgText.text = vrpText;
    }

    private void SetCheckBoxText(string vrpText)
    {
        CheckBoxText.text = vrpText;
    }

    private void SetCheckBoxTextAlways(string vrpText)
    {
        CheckBoxDontShowInGameText.text = vrpText;
    }

    private void SetButtonText(string vrpText)
    {
        ButtonText.text = vrpText;
    }

    public void OnButtonClicked()
    {
        if (SceneLoader.HasParams())
        {
            MenuSoundManager.PlayBtnClick(playSound: true);
        }

        // Checkbox states take effect only here; ticking "always" makes every later ShowPopup
        // return false.
        Pr_DontShowInThisSet = CheckBoxDontShowInSet.isOn;
        Pr_DontShowEver = CheckBoxDontShowInGame.isOn;
        SetPopupVisible(false);

        // Looks up the rules object on every click and commits with resetLiberoPosition true.
        GameRulesPlayerChanges lvGameRulesChanges = FindObjectOfType<GameRulesPlayerChanges>();
        lvGameRulesChanges.OnCommitChanges(Pr_Team, resetLiberoPosition: true);
    }

    /// <summary>
    /// Only plays the click sound; the value is read on OK.
    /// </summary>
    public void OnToogleValueChanged(bool vrpValue)
    {
        if (SceneLoader.HasParams())
        {
            MenuSoundManager.PlayBtnClick(playSound: true);
        }
    }
    

}
