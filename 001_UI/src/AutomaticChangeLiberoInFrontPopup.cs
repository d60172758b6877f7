/*
 * Shows a dialog for a team when the libero is changed automatically in the front row, unless it
 * is suppressed for this set or permanently. ShowPopup stores the team, fills the localized texts
 * when SceneLoader has params, shows the dialog and hides the pause button. OK saves the two
 * checkbox states, closes the dialog and passes the team to
 * GameRulesPlayerChanges.OnPrepareAutomaticChangesConfirm, not to a commit. A false return from
 * ShowPopup means no dialog was shown and nothing was forwarded.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutomaticChangeLiberoInFrontPopup : MonoBehaviour {

    /// <summary>
    /// PlayerPrefs key for the permanent suppression, stored as 1 or 0.
    /// </summary>
    const string KEY_DONTSHOWEVER = "keyAutomaticChangeLiberoInFrontPopupDontShowEver";

    public GameObject DialogObject;
    public Text TitleText;
    public Text MsgText;
    public Text CheckBoxText;
    public Text ButtonText;
    public Toggle CheckBoxDontShowInSet;
    public Toggle CheckBoxDontShowInGame;
    public Text CheckBoxDontShowInGameText;
    public GameObject PauseButton;

    /// <summary>
    /// Held in memory only and rewritten from the set checkbox on each OK.
    /// </summary>
    public bool Pr_DontShowInThisSet { get; set; }

    /// <summary>
    /// Goes straight to PlayerPrefs; an absent key counts as false.
    /// </summary>
    public bool Pr_DontShowEver
    {
        get { return PlayerPrefs.GetInt(KEY_DONTSHOWEVER, 0) != 0; }
        set { PlayerPrefs.SetInt(KEY_DONTSHOWEVER, value ? 1 : 0); }
    }

    public TeamScript Pr_Team { get; set; }

    /// <summary>
    /// Pr_Team is set before the early returns, so it is updated even when the dialog stays hidden.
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

        // Texts are localized only when scene params exist; otherwise whatever text is already in
        // the dialog is shown.
        if (SceneLoader.HasParams())
        {
            TextManager lvTextMgr = (TextManager)SceneLoader.GetParams("keyTextManager");

            SetTitleText(lvTextMgr.Get("AutomaticChangeLiberoInFrontPopup_Title"));
            SetMsgText(lvTextMgr.Get("AutomaticChangeLiberoInFrontPopup_Msg"));
            SetCheckBoxText(lvTextMgr.Get("AutomaticChangeLiberoInFrontPopup_Toggle"));
            SetButtonText(lvTextMgr.Get("AutomaticChangeLiberoInFrontPopup_Button_OK"));
            SetCheckBoxTextAlways(lvTextMgr.Get("AutomaticChangeLiberoInFrontPopup_ToggleAlways"));
        }

        SetPopupVisible(true);

        return true;
    }

    private void SetPopupVisible(bool vrpVisible)
    {
        DialogObject.SetActive(vrpVisible);
        // Keeps the pause button and the dialog mutually exclusive.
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

        // The checkboxes are read only when OK is pressed; a ticked "always" box writes 1 to
        // PlayerPrefs.
        Pr_DontShowInThisSet = CheckBoxDontShowInSet.isOn;
        Pr_DontShowEver = CheckBoxDontShowInGame.isOn;
        SetPopupVisible(false);

        // Unlike the other libero dialogs, this one asks the rules to prepare the confirmation
        // rather than committing the change.
        GameRulesPlayerChanges lvGameRulesChanges = FindObjectOfType<GameRulesPlayerChanges>();
        lvGameRulesChanges.OnPrepareAutomaticChangesConfirm(Pr_Team);
    }

    /// <summary>
    /// Only plays the click sound; the checkbox state is applied on OK.
    /// </summary>
    public void OnToogleValueChanged(bool vrpValue)
    {
        if (SceneLoader.HasParams())
        {
            MenuSoundManager.PlayBtnClick(playSound: true);
        }
    }
    

}
