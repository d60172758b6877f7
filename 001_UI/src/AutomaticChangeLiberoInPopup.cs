/*
 * Asks whether an automatic libero change for a team should reset the libero position, with
 * Confirm and Cancel buttons. The choice is kept in Pr_LastDecision and passed to
 * GameRulesPlayerChanges.OnCommitChanges as resetLiberoPosition. ShowPopup returns false without
 * showing anything when the decision is remembered for the set or permanently. In that case the
 * earlier answer can be read from Pr_LastDecision. The permanent flag and the permanent answer
 * live in PlayerPrefs, while the per-set flag and the current answer live in memory.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AutomaticChangeLiberoInPopup : MonoBehaviour {

    /// <summary>
    /// Both keys hold ints 1 or 0: one for never showing again, one for the answer that goes with
    /// it.
    /// </summary>
    const string KEY_DONTSHOWEVER = "keyAutomaticChangeLiberoInPopupDontShowEver";
    const string KEY_DONTSHOWEVER_DECISION = "keyAutomaticChangeLiberoInPopupDontShowEverDECISION";

    public GameObject DialogObject;
    public Text TitleText;
    public Text MsgText;
    public Text CheckBoxText;
    public Text ButtonConfirmText;
    public Text ButtonCancelText;
    public Toggle CheckBoxDontShowInSet;
    public Toggle CheckBoxDontShowInGame;
    public Text CheckBoxDontShowInGameText;
    public GameObject PauseButton;

    /// <summary>
    /// Set from the set checkbox when either button is pressed; while true, ShowPopup shows
    /// nothing.
    /// </summary>
    public bool Pr_RememberDecisionInThisSet { get; set; }

    public bool Pr_DontShowInThisSet { get; set; }

    public bool Pr_DontShowEver
    {
        get { return PlayerPrefs.GetInt(KEY_DONTSHOWEVER, 0) != 0; }
        set { PlayerPrefs.SetInt(KEY_DONTSHOWEVER, value ? 1 : 0); }
    }

    /// <summary>
    /// Private; it is reached only through Pr_LastDecision while Pr_DontShowEver is true.
    /// </summary>
    private bool Pr_DontShowEverDecision
    {
        get { return PlayerPrefs.GetInt(KEY_DONTSHOWEVER_DECISION, 0) != 0; }
        set { PlayerPrefs.SetInt(KEY_DONTSHOWEVER_DECISION, value ? 1 : 0); }
    }

    /// <summary>
    /// In-memory answer, false until a button is first pressed.
    /// </summary>
    private bool vrcLastDecision = false;
    /// <summary>
    /// The getter returns the stored PlayerPrefs answer while the permanent flag is set, and the
    /// in-memory answer otherwise. The setter always updates memory and writes PlayerPrefs only if
    /// the permanent flag is already set. Example: with "always" ticked and Cancel pressed, both
    /// keys end up as 1 and 0, so the property reads false even after a restart.
    /// </summary>
    public bool Pr_LastDecision
    {
        get {
            if (Pr_DontShowEver)
            {
                return Pr_DontShowEverDecision;
            }
            else
            {
                return vrcLastDecision;
            }
        }
        set {
            if (Pr_DontShowEver)
            {
                Pr_DontShowEverDecision = value;
            }

            vrcLastDecision = value;
        }
    }

    public TeamScript Pr_Team { get; set; }

    /// <summary>
    /// The team is stored before the early returns, so Pr_Team always holds the last team passed
    /// in.
    /// </summary>
    public bool ShowPopup(TeamScript vrpTeam, TeamChangePlayerInfoNew vrpChangeInfo)
    {
        Pr_Team = vrpTeam;

        if (Pr_RememberDecisionInThisSet)
        {
            return false;
        }

        if (Pr_DontShowEver)
        {
            return false;
        }

        List<PlayerScript> lvPlayerInList = new List<PlayerScript>(vrpTeam.Pr_CurrentlyPlayingPlayers);

        PlayerScript lvDesiredPlayer = lvPlayerInList.Find(vrlPlayer => vrlPlayer.Pr_PlayerInfo.Pr_PlayerId == vrpChangeInfo.Pr_PlayerOut);

        // Without scene params, the dialog is shown with its existing texts.
        if (SceneLoader.HasParams())
        {
            TextManager lvTextMgr = (TextManager)SceneLoader.GetParams("keyTextManager");

            SetTitleText(lvTextMgr.Get("AutomaticChangeLiberoInPopup_Title"));
            SetMsgText(lvTextMgr.Get("AutomaticChangeLiberoInPopup_Msg"));
            SetCheckBoxText(lvTextMgr.Get("AutomaticChangeLiberoInPopup_Toggle"));
            SetCheckBoxTextAlways(lvTextMgr.Get("AutomaticChangeLiberoInPopup_ToggleAlways"));
            SetButtonCancelText(lvTextMgr.Get("AutomaticChangeLiberoInPopup_Button_Cancel"));
            SetBUttonConfirmText(lvTextMgr.Get("AutomaticChangeLiberoInPopup_OK"));
        }

        SetPopupVisible(true);

        return true;
    }

    

    private void SetPopupVisible(bool vrpVisible)
    {
        DialogObject.SetActive(vrpVisible);
        // The pause button is hidden while the dialog is open and shown again when it closes.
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

    private void SetButtonCancelText(string vrpText)
    {
        ButtonCancelText.text = vrpText;
    }

    private void SetBUttonConfirmText(string vrpText)
    {
        ButtonConfirmText.text = vrpText;
    }

    /// <summary>
    /// Shared handler for both buttons; vrpAccept is true for Confirm and false for Cancel.
    /// </summary>
    private void OnButtonClicked(bool vrpAccept)
    {
        if (SceneLoader.HasParams())
        {
            MenuSoundManager.PlayBtnClick(playSound: true);
        }

        Pr_RememberDecisionInThisSet = CheckBoxDontShowInSet.isOn;
        // This has to run before Pr_LastDecision is set, because the setter persists the answer
        // only when the permanent flag is already true.
        Pr_DontShowEver = CheckBoxDontShowInGame.isOn;
        SetPopupVisible(false);

        GameRulesPlayerChanges lvGameRulesChanges = FindObjectOfType<GameRulesPlayerChanges>();
        Pr_LastDecision = vrpAccept;
        // The answer decides whether the libero position is reset when the team's changes are
        // committed.
        lvGameRulesChanges.OnCommitChanges(Pr_Team, resetLiberoPosition: vrpAccept);
    }

    public void OnButtonConfirmClicked()
    {
        OnButtonClicked(true);
    }

    public void OnButtonCancelClicked()
    {
        OnButtonClicked(false);
    }

    /// <summary>
    /// Only plays the click sound; the checkboxes are read when a button is pressed.
    /// </summary>
    public void OnToogleValueChanged(bool vrpValue)
    {
        if (SceneLoader.HasParams())
        {
            MenuSoundManager.PlayBtnClick(playSound: true);
        }
    }
}
