/*
 * Tracks whether a rally is in play: a serve sets Pr_GameHasBeenStarted, and the ball touching the
 * arena or stadium, or a gameplay error, clears it.
 */
using UnityEngine;

public class BallRegister : EventsBase
{
    public bool Pr_GameHasBeenStarted;

    private void Start()
    {
        Pr_EventsManager.Ev_TeamServedBall += OnTeamServedBall;
        // Both ground events share one handler, so either surface ends the rally.
        Pr_EventsManager.Ev_BallTouchedArena += OnEventBallTouchedGround;
        Pr_EventsManager.Ev_BallTouchedStadium += OnEventBallTouchedGround;
        Pr_EventsManager.Ev_GamePlayError += OnGameError;
    }

    public void OnTeamServedBall(PlayerScript vrpServingPlayer, GameRulesServing vrpRulesServing)
    {
        Pr_GameHasBeenStarted = true;
    }

    public void OnEventBallTouchedGround(Vector3 vrpCollisionPosition)
    {
        Pr_GameHasBeenStarted = false;
    }

    public void OnGameError()
    {
        Pr_GameHasBeenStarted = false;
    }
}
