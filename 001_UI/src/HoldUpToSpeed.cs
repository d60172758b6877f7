/*
 * Lets the player hold a button to run the game at four times speed during interludes such as
 * challenges, player changes, coach time and motivation talks. Match events show or hide the skip
 * button. Speed-up applies only while the button is held and the skip button is active in the
 * hierarchy. Hiding an active skip button also puts timeScale back to 1, so the speed never
 * outlasts the interlude.
 */
using UnityEngine;
using UnityEngine.UI;

public class HoldUpToSpeed : EventsBase
{
    public HoldButton HoldUpButton;
    public GameObject ButtonSkip;
    public Text ButtonSkipText;

    void Awake()
    {
        // Match events are attached in Awake; the hold button's own event is attached in Start.
        this.Pr_EventsManager.Ev_GameServingOnPositions += OnEventTeamReadyToServe;
        this.Pr_EventsManager.Ev_TeamChangedPlayersStarted += OnEventTeamChangedPlayersStarted;
        this.Pr_EventsManager.Ev_TeamMotivationDialogWillShow += OnEventTeamMotivationDialogWillShow;
        this.Pr_EventsManager.Ev_TeamMotivationTalkStarted += OnEventTeamMotivationTalkStarted;
        this.Pr_EventsManager.Ev_TeamCoachTimeStarted += OnEventCoachTimeStarted;
        this.Pr_EventsManager.Ev_TeamTookChallenge += OnEventTeamTookChallenge;
        this.Pr_EventsManager.Ev_TeamScoredPointUpdated += OnEventTeamScoredPointUpdated;
    }

    void Start()
    {
        HoldUpButton.Ev_PressedStateChanged += OnButtonPressedStateChanged;
    }

    private void OnEventTeamScoredPointUpdated(GameRulesPoints vrpPoints)
    {
        SetButtonSkipEnabled(false);
    }

    private void OnEventTeamTookChallenge(TeamScript vrpTeamChallenge, GameRulesChallenge vrpSender)
    {
        SetButtonSkipEnabled(true);
    }

    private void OnButtonPressedStateChanged(HoldButton vrpScript, bool vrpPressing)
    {
        if (vrpPressing && IsEnabled())
        {
            // Four times normal speed while held; releasing, or pressing with the skip button
            // hidden, returns to 1.
            Time.timeScale = 4f;
        }
        else
        {
            Time.timeScale = 1f;
        }
    }

    private void OnEventTeamMotivationTalkStarted()
    {
        SetButtonSkipEnabled(true);
    }

    private void OnEventTeamChangedPlayersStarted(TeamChangeController vrpTeamChangeController)
    {
        SetButtonSkipEnabled(true);
    }

    private void OnEventCoachTimeStarted(TeamScript vrpTeamTrainerTime)
    {
        SetButtonSkipEnabled(true);
    }

    private void OnEventTeamReadyToServe(TeamScript vrpTeam, TeamServePositions vrpSender)
    {
        GameRules vrpGameRules = vrpSender.Pr_Team.Pr_GameRules;
        // The button is hidden only once both teams are on their serving positions, not when the
        // first team gets there.
        if (vrpGameRules.Pr_TeamDown.Pr_ServePositions.Pr_IsTeamOnServingPositions &&
            vrpGameRules.Pr_TeamUp.Pr_ServePositions.Pr_IsTeamOnServingPositions)
        {
            SetButtonSkipEnabled(false);
        }
    }

    private void OnEventTeamMotivationDialogWillShow()
    {
        SetButtonSkipEnabled(false);
    }

    private bool IsEnabled()
    {
        return ButtonSkip.activeInHierarchy;
    }

    private void SetButtonSkipEnabled(bool vrpEnabled)
    {
        if (this.ButtonSkip != null)
        {
            // Resets the speed only when an active button is being hidden, so a speed-up in
            // progress stops at that moment.
            if (!vrpEnabled && this.ButtonSkip.activeInHierarchy)
            {
                Time.timeScale = 1f;
            }

            // The label is localised only when scene parameters exist; otherwise it keeps its
            // current text.
            if (SceneLoader.HasParams())
            {
                var vrpTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
                ButtonSkipText.text = vrpTextManager.Get("HOLD_TO_SPEED_UP");
            }

            this.ButtonSkip.SetActive(vrpEnabled);
        }
    }
}
