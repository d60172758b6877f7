/*
 * Shows a dialog for a team when the libero's automatic change is cancelled, unless it has been
 * switched off for this set or for good. When SceneLoader has params, ShowPopup fills the dialog
 * with localized texts, putting the outgoing player's display text in place of %X. It then shows
 * the dialog and hides the pause button. Pressing OK stores both checkbox states, closes the
 * dialog and commits the team's changes through GameRulesPlayerChanges with the libero position
 * reset. When ShowPopup returns false, this class commits nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutomaticChangeLiberoInCanceled : MonoBehaviour {

    /// <summary>
    /// PlayerPrefs key for the persistent flag, stored as the int 1 or 0.
    /// </summary>
    const string KEY_DONTSHOWEVER = "keyAutomaticChangeLiberoInCanceledDontShowEver";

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
    /// Kept only in memory, so it is lost on restart; it is overwritten from the set checkbox each
    /// time OK is pressed.
    /// </summary>
    public bool Pr_DontShowInThisSet { get; set; }

    public TeamScript Pr_Team { get; set; }

    /// <summary>
    /// Read from PlayerPrefs on each access; a missing key reads as 0, so the default is false.
    /// </summary>
    public bool Pr_DontShowEver 
    {
        get { return PlayerPrefs.GetInt(KEY_DONTSHOWEVER, 0) != 0; }
		set { PlayerPrefs.SetInt(KEY_DONTSHOWEVER, value ? 1 : 0); }
	}
   

    /// <summary>
    /// The team is stored before the suppression checks, so Pr_Team holds the latest team even when
    /// false is returned without showing anything.
    /// </summary>
    public bool ShowPopup(TeamScript vrpTeam, TeamChangePlayerInfoNew vrpChangeInfo)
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

        // Without scene params, the texts are left as they were and the dialog is still shown.
        if (SceneLoader.HasParams())
        {
            TextManager lvTextMgr = (TextManager)SceneLoader.GetParams("keyTextManager");

            SetTitleText(lvTextMgr.Get("AutomaticChangeLiberoInCanceled_Title"));
            string lvMsg = lvTextMgr.Get("AutomaticChangeLiberoInCanceled_Msg");
            // Example: if the player with id Pr_PlayerOut displays "7", a message "%X goes out"
            // becomes "7 goes out".
            lvMsg = lvMsg.Replace("%X", vrpTeam.GetPlayerById(vrpChangeInfo.Pr_PlayerOut).TextUi.DisplayText);
            SetMsgText(lvMsg);
            SetCheckBoxText(lvTextMgr.Get("AutomaticChangeLiberoInCanceled_Toggle"));
            SetCheckBoxTextAlways(lvTextMgr.Get("AutomaticChangeLiberoInCanceled_ToggleAlways"));
            SetButtonText(lvTextMgr.Get("AutomaticChangeLiberoInCanceled_Button_Ok"));
        }

        SetPopupVisible(true);

        return true;
    }

    
    private void SetPopupVisible(bool vrpVisible)
    {
        DialogObject.SetActive(vrpVisible);
        // The pause button is hidden exactly while the dialog is visible, so both cannot be used
        // at the same time.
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

        // Both flags take the checkbox states only at this point; toggling a checkbox has no
        // effect until OK.
        Pr_DontShowInThisSet = CheckBoxDontShowInSet.isOn;
        Pr_DontShowEver = CheckBoxDontShowInGame.isOn;
        SetPopupVisible(false);

        // Looks up the rules object in the scene on every click and commits with
        // resetLiberoPosition true.
        GameRulesPlayerChanges lvGameRulesChanges = FindObjectOfType<GameRulesPlayerChanges>();
        lvGameRulesChanges.OnCommitChanges(Pr_Team, resetLiberoPosition:true);
    }

    /// <summary>
    /// Only plays the click sound; the toggle value itself is read in OnButtonClicked.
    /// </summary>
    public void OnToogleValueChanged(bool vrpValue)
    {
        if (SceneLoader.HasParams())
        {
            MenuSoundManager.PlayBtnClick(playSound: true);
        }
    }
}
