/*
 * Drives the team-name editing scene. Start initializes the team carousel, the player list and the
 * restore-defaults dialog, then selects the first team. Each team switch first saves the outgoing
 * team, then pushes the new team to both child managers. Back, from the button or Escape, is
 * offered to the restore dialog first; if the dialog doesn't consume it, changes are saved and the
 * top bar handles navigation. Analytics events are reported for saves and restores, with the
 * action chosen by the scene the player came from.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.SceneManagement;

public class TeamsEditSceneManager : MonoBehaviour {

    public TeamsEditRestoreDefaultsManager RestoreDefault;
    public TopBarScript TopBar;
    public TeamsEditPlayersDataManager EditPlayers;
    public TeamsEditTeamSlotManager TeamSlots;

    public TeamInfoScript Pr_CurrentTeam {
        get;
        internal set;
    }

    /// <summary>
    /// Gates the name-edit analytics report in SaveChangesToCurrentTeam; cleared on every team
    /// switch and successful restore.
    /// </summary>
    private bool vrcAnyNameEdited = false;

    void Start() {
        TeamSlots.Init();

        EditPlayers.Init();

        RestoreDefault.Init();
        // Subscribed after Init, which hooks the dialog's own button event.
        RestoreDefault.Ev_OnRestoreDefaultsPopup += OnEventRestoreDefaults;

        // Set before OnTeamChangedInternal, because that method first saves Pr_CurrentTeam; team 0
        // is therefore saved once and then selected.
        Pr_CurrentTeam = TeamSlots.Pr_Teams[0];
        OnTeamChangedInternal(0);
    }

    public void OnTeamChanged(int vrpPosition) {
        MenuSoundManager.PlayBtnClick(true);
        OnTeamChangedInternal(vrpPosition);
    }

    private void OnTeamChangedInternal(int vrpPosition) {
        // Saving before reassigning commits the outgoing team's changes.
        SaveChangesToCurrentTeam();

        Pr_CurrentTeam = TeamSlots.Pr_Teams[vrpPosition];

        vrcAnyNameEdited = false;
        EditPlayers.OnTeamChanged(Pr_CurrentTeam);
        RestoreDefault.OnTeamChanged(Pr_CurrentTeam);
    }

    private void OnEventRestoreDefaults(TeamsEditRestoreDefaultsManager vrpScript, TeamInfoScript vrpTeam, bool vrpRestored) {
        if (vrpRestored) {
            vrcAnyNameEdited = false;
            // Reloads the rows so they show the restored names.
            EditPlayers.OnTeamChanged(Pr_CurrentTeam);
            ReportRestoreDefault(Pr_CurrentTeam.Pr_NamePl);
        }
    }

    void Update() {
        // In Unity, the Android hardware back button also arrives as KeyCode.Escape.
        if (Input.GetKeyUp(KeyCode.Escape)) {
            OnButtonBack();
        }
    }

    private void SaveChangesToCurrentTeam() {
        if (vrcAnyNameEdited) {
            ReportEditPlayer(Pr_CurrentTeam.Pr_NamePl);
        }
        Pr_CurrentTeam.SaveAllChanges();
    }

    public void OnButtonBack() {
        MenuSoundManager.PlayBtnClick(true);
        if (!RestoreDefault.OnHardwareButtonBackPressed()) {
            // Saves only when actually leaving; a back press that just closed the dialog keeps the
            // scene open.
            SaveChangesToCurrentTeam();
            TopBar.OnBackButtonClicked();
        }
    }

    private void ReportEditPlayer(string vrpCountry) {
        // Falls back to MainMenuScene when no previous scene name was passed; any other previous
        // scene selects the line-up variant of the action.
        string lastScene = !SceneLoader.ContainsParam("keyLastSceneName") ?
            "MainMenuScene" : SceneLoader.GetParams("keyLastSceneName") as string;
        string action = lastScene.Equals("MainMenuScene") ?
            GAHelper.ActionNamesEdit : GAHelper.ActionLineUpNamesEdit;
        // The team's Pr_NamePl is sent as the event label with value 0.
        GAHelper.ReportEvent(GAHelper.CategoryGameSettings, action, vrpCountry, 0L);
    }

    private void ReportRestoreDefault(string vrpCountry) {
        // Same scene-based choice of action as ReportEditPlayer, here for the restore-defaults
        // event.
        string lastScene = !SceneLoader.ContainsParam("keyLastSceneName") ?
            "MainMenuScene" : SceneLoader.GetParams("keyLastSceneName") as string;
        string action = lastScene.Equals("MainMenuScene") ?
            GAHelper.ActionNamesEditRestoreDefault : GAHelper.ActionLineUpNamesEditRestoreDefault;
        GAHelper.ReportEvent(GAHelper.CategoryGameSettings, action, vrpCountry, 0L);
    }
}
