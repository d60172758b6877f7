/*
 * Shows a skip button while players move during substitutions and motivation talks, and hides it
 * once serving positions are reached. Tapping it teleports every active player on both teams to
 * its final position, which also raises each movement's completion event, then hides the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkipMovementScript : EventsBase
{
    public GameObject ButtonSkip;
    public Text ButtonSkipText;

    void Awake()
    {
        Pr_EventsManager.Ev_GameServingOnPositions += OnEventTeamReadyToServe;
        Pr_EventsManager.Ev_TeamChangedPlayersStarted += OnEventTeamChangedPlayersStarted;
        Pr_EventsManager.Ev_TeamMotivationTalkStarted += OnEventTeamMotivationTalkStarted;
    }

    private void OnEventTeamMotivationTalkStarted()
    {
        SetButtonSkipEnabled(true);
    }

    private void OnEventTeamChangedPlayersStarted(TeamChangeController vrpTeamChangeController)
    {
        SetButtonSkipEnabled(true);
    }

    private void OnEventTeamReadyToServe(TeamScript vrpTeam, TeamServePositions vrpSender)
    {
        SetButtonSkipEnabled(false);
    }

    private void SetButtonSkipEnabled(bool vrpEnabled)
    {
        if (ButtonSkip != null)
        {
            // The label is refreshed from the text manager only when SceneLoader has params;
            // otherwise the existing text stays.
            if (SceneLoader.HasParams())
            {
                TextManager lTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
                ButtonSkipText.text = lTextManager.Get("TAP_TO_SKIP");
            }

            ButtonSkip.SetActive(vrpEnabled);
        }
    }

    public void SkipAllMovement()
    {
        GameRules vrlGameRules = FindObjectOfType<GameRules>();

        SkipMovementForTeam(vrlGameRules.Pr_TeamUp);
        SkipMovementForTeam(vrlGameRules.Pr_TeamDown);

        SkipMovementForTeam(vrlGameRules.Pr_TeamUp);
        SkipMovementForTeam(vrlGameRules.Pr_TeamDown);

        SetButtonSkipEnabled(false);
    }

    /// <summary>
    /// Inactive players are skipped. The method is static, so it can be called without an instance
    /// of this script.
    /// </summary>
    public static void SkipMovementForTeam(TeamScript vrpTeam)
    {
        foreach (var lPlayer in vrpTeam.Players)
        {
            if (!lPlayer.gameObject.activeInHierarchy)
            {
                continue;
            }

            lPlayer.Pr_Movement.TeleportToFinalPositionAndInvokeEvent();
        }
    }
}
