/*
 * Runs a confirm dialog that restores the defaults of the team last passed to OnTeamChanged. A
 * button click shows the two-button dialog. The positive answer restores the current team and
 * raises Ev_OnRestoreDefaultsPopup with true, while any other answer raises it with false and
 * changes nothing. Init must be called to hook the dialog event, and OnTeamChanged before the
 * dialog can be confirmed, since the positive branch uses the stored team.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamsEditRestoreDefaultsManager : MonoBehaviour {

    /// <summary>
    /// vrpRestored is true only when the positive button was chosen and RestoreDefaults ran.
    /// </summary>
    public delegate void OnEventRestoreDefaults(TeamsEditRestoreDefaultsManager vrpScript, TeamInfoScript vrpTeam, bool vrpRestored);
    public event OnEventRestoreDefaults Ev_OnRestoreDefaultsPopup;

    public DialogTwoButtonsController RestoreDefaultsPopup;
    private TeamInfoScript vrcCurrentTeam;

    public Text RestoreDefaultsButtonText;

    public void Init() {
        // The label is localized only when scene parameters exist; otherwise the button keeps its
        // preset text.
        if (SceneLoader.HasParams()) {
            TextManager vrlTextManager = SceneLoader.GetParams("keyTextManager") as TextManager;
            RestoreDefaultsButtonText.text = vrlTextManager.Get("Restore defaults").ToUpper();
        }

        //events
        RestoreDefaultsPopup.Ev_Buttons += OnEventDialogButton;
    }

    private void OnEventDialogButton(DialogBase vrpScript, En_DialogButtons vrpButtons) {
        if (vrpButtons == En_DialogButtons.POSITIVE) {
            // Defaults are restored before the event fires, so listeners reload data that is
            // already restored.
            vrcCurrentTeam.RestoreDefaults();
            InvokeEventRestoreDefaults(true);
        }
        else {
            InvokeEventRestoreDefaults(false);
        }
    }

    private void SetDialogVisibility(bool vrpVisible) {
        RestoreDefaultsPopup.SetDialogVisible(vrpVisible);
    }

    public void OnRestoreDefaultsClicked() {
        MenuSoundManager.PlayBtnClick(true);
        SetDialogVisibility(true);
    }

    public void OnTeamChanged(TeamInfoScript vrpTeam) {
        vrcCurrentTeam = vrpTeam;
    }

    private void InvokeEventRestoreDefaults(bool vrpRestored) {
        // The null check skips raising the event when nothing is subscribed.
        if (Ev_OnRestoreDefaultsPopup != null) {
            Ev_OnRestoreDefaultsPopup(this, vrcCurrentTeam, vrpRestored);
        }
    }

    public bool OnHardwareButtonBackPressed() {
        // Returns true when the dialog consumed the back press; the dialog is then hidden here and
        // the caller skips its own back handling.
        if (RestoreDefaultsPopup.OnHardwareBackButtonClick()) {
            SetDialogVisibility(false);
            return true;
        }

        return false;
    }
}
