/*
 * Drives the coach-time option in the pause menu. It shows how many coach times TeamDown has left
 * out of the per-team maximum, and it covers the option with WaitingOverlay while either team is
 * waiting for coach time. The label is refreshed on Start and on every pause; the overlay is set
 * on pause and when a team is ready for the next play.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoachTimePauseOptionController : EventsBase {

    #region UnityInteractions
    public GameObject WaitingOverlay;
    public Text WaitingText;
    public Text TrainerTimeLeftText;
    public DialogButtonOk CoachTimeWarningDialog;
    #endregion UnityInteractions


    #region Public properties

    public GameRulesCoachTimeController Pr_Controller {
        get; internal set;
    }

    #endregion Public properties

    #region
    // Use this for initialization
    void Awake() {
        Pr_Controller = FindObjectOfType<GameRulesCoachTimeController>();
    }

    void Start() {
        Pr_EventsManager.Ev_GameWasPaused += OnGameWasPaused;
        Pr_EventsManager.Ev_TeamReadyForNextPlay += OnTeamReadyForNextPlay;
        UpdateTrainerTimeLeftText();
    }

    #endregion

    void UpdateTrainerTimeLeftText() {
        int timesLeft = Pr_Controller.Pr_CoachTimeInfo.TeamDownCoachTimesLeft;
        int maxTimes = Pr_Controller.Pr_CoachTimeInfo.MaxTrainerTimesPerTeam;
        TrainerTimeLeftText.supportRichText = true;
        TrainerTimeLeftText.text = timesLeft + " <color=#55C7F0>/</color> " + maxTimes;
    }

    #region Button handling
    public void OnTrainerTimeBtnClick() {
        // Only the zero case is handled here, by opening the warning dialog; when times are left,
        // this handler does nothing further.
        if (Pr_Controller.Pr_CoachTimeInfo.TeamDownCoachTimesLeft == 0) {
            CoachTimeWarningDialog.SetDialogVisible(true);
        }
    }


    #endregion

    #region Callbacks

    private void OnTeamReadyForNextPlay(TeamScript vrpSender) {
        WaitingOverlay.SetActive(Pr_Controller.Pr_CoachTimeInfo.IsWaitingTeamDown || Pr_Controller.Pr_CoachTimeInfo.IsWaitingTeamUp);
    }

    private void OnGameWasPaused() {
        WaitingOverlay.SetActive(Pr_Controller.Pr_CoachTimeInfo.IsWaitingTeamDown || Pr_Controller.Pr_CoachTimeInfo.IsWaitingTeamUp);
        UpdateTrainerTimeLeftText();
    }

    #endregion
}
