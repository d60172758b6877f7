/*
 * Shows or hides the two coach-time indicators, one per team, from the waiting flags of the
 * GameRulesCoachTimeController found in Awake. Start subscribes to match events and applies the
 * flags once. Pause, a scored set, a won match and the motivation dialog hide both indicators
 * outright, while resume and a team becoming ready for the next play re-read the flags.
 */
using UnityEngine;

public class CoachTimeIndicatorManager : EventsBase {

    #region UnityInteratcion properties
    public GameObject CoachTimeTeamUpIndicator;
    public GameObject CoachTimeTeamDownIndicator;
    #endregion UnityInteratcion properties


    #region Public properties

    public GameRulesCoachTimeController Pr_Controller {
        get;
        internal set;
    }

    #endregion Public properties

    #region MonoBehaviour methods
    // Use this for initialization
    void Awake() {
        // Must run before Start, because SetIndicatorsVisibile reads the controller; if the scene
        // has no such controller, FindObjectOfType gives null and that call throws.
        Pr_Controller = FindObjectOfType<GameRulesCoachTimeController>();
    }

    void Start() {
        Pr_EventsManager.Ev_GameIsResumed += OnGameIsResumed;
        Pr_EventsManager.Ev_GameWasPaused += OnGameWasPaused;
        Pr_EventsManager.Ev_TeamReadyForNextPlay += OnTeamReadyForNextPlay;
        Pr_EventsManager.Ev_TeamMotivationDialogWillShow += OnTeamMotivationDialogWillShow;
        Pr_EventsManager.Ev_TeamScoredSet += OnTeamScoredSet;
        Pr_EventsManager.Ev_TeamWonMatch += OnTeamWonMatch;
        SetIndicatorsVisibile();
    }

    #endregion MonoBehaviour methods

    #region Callbacks - references for event handling

    private void OnTeamWonMatch(GameRulesPoints vrpGameRulesPoints) {
        ForceHideIndicator();
    }

    private void OnTeamScoredSet(GameRulesPoints vrpPoints) {
        ForceHideIndicator();
    }

    private void OnTeamMotivationDialogWillShow() {
        ForceHideIndicator();
    }

    private void OnGameWasPaused() {
        //Disable both indicators
        ForceHideIndicator();
    }

    private void OnTeamReadyForNextPlay(TeamScript vrpSender) {
        SetIndicatorsVisibile();
    }


    private void OnGameIsResumed() {
        SetIndicatorsVisibile();
    }

    #endregion

    #region Private methods

    private void SetIndicatorsVisibile() {
        CoachTimeTeamUpIndicator.SetActive(Pr_Controller.Pr_CoachTimeInfo.IsWaitingTeamUp);
        CoachTimeTeamDownIndicator.SetActive(Pr_Controller.Pr_CoachTimeInfo.IsWaitingTeamDown);
    }

    /// <summary>
    /// Ignores the waiting flags, so the indicators stay hidden until a resume or a next-play-ready
    /// event restores them from the flags.
    /// </summary>
    private void ForceHideIndicator() {
        CoachTimeTeamUpIndicator.SetActive(false);
        CoachTimeTeamDownIndicator.SetActive(false);
    }

    #endregion
}
