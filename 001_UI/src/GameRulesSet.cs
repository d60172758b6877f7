using System;
using System.Linq;
using UnityEngine;

public class GameRulesSet : EventsBase, I_GameRules
{


    public GameRules Pr_GameRules
    {
        get;
        internal set;
    }

    public GameRulesPoints Pr_PointsRules
    {
        get;
        internal set;
    }


    #region INTERFACE

    public void OnInit(GameRules vrpGameRules)
    {
        Pr_GameRules = vrpGameRules;
        Pr_PointsRules = Pr_GameRules.Pr_PointsRules;

        Pr_EventsManager.Ev_GameIsReady += new EventsManager.OnEventGameIsReady(OnEventGameIsReady);
        Pr_EventsManager.Ev_GameWasLoaded += new EventsManager.OnEventGameWasLoaded(OnEventGameWasLoaded);
    }

    void Awake()
    {
        // Subscribed in Awake, before OnInit, so a set end is never missed.
        Pr_EventsManager.Ev_TeamReadyForNextPlayAfterScoredSet += new EventsManager.OnEventTeamReadyForNextPlayAfterScoredSet(OnTeamReadyForNextPlayAfterScoredSet);
    }

    #endregion

    //Events

    /// <summary>
    /// On event game is ready.
    /// </summary>
    /// <param name="vrpRules">Vrp rules.</param>
    void OnEventGameIsReady(GameRules vrpRules)
    {
        // Removes the handler from Ev_GameWasLoaded, not from Ev_GameIsReady, so Ev_GameIsReady
        // stays subscribed.
        Pr_EventsManager.Ev_GameWasLoaded -= OnEventGameIsReady;

        CheckIfLoadFromState();
    }


    /// <summary>
    /// On event game was loaded.
    /// </summary>
    /// <param name="vrpRules"></param>
    void OnEventGameWasLoaded(GameRules vrpRules)
    {
        Pr_EventsManager.Ev_GameWasLoaded -= OnEventGameWasLoaded;


        // A fresh game is left to the game-ready path.
        if(Pr_GameRules.Pr_GameState == En_GameState.Start_Of_Game )
        {
            return;
        }
        
        
        CheckIfLoadFromState();
        
    }
    #region IMPLEMENTATION

    ///Check if we load from state.if so, set the serving team.
    void CheckIfLoadFromState()
    {
        // A pending point resend owns the flow after load; serving is only set up when none is
        // pending.
        if(Pr_PointsRules.Pr_PointsInfo.Pr_ScoredPointEvent.IsNeedToResentEvent() == false)
        {

            // -1 means no set serve team was ever chosen, so a new one is picked.
            if (Pr_PointsRules.Pr_PointsInfo.Pr_ServingTeamIdOnSet == -1)
            {
                SetServeTeam();
            }
            else
            {
                SetServeTeamFromSavedState();
            }
        }
        
    }

    /// <summary>
    /// Sets the serve team from saved state.
    /// </summary>
    void SetServeTeamFromSavedState()
    {
        // Resumes with the side that served last.
        TeamScript vrlTeam = Pr_GameRules.GetTeamViaId(Pr_PointsRules.Pr_PointsInfo.Pr_LastServingTeamId);

        if (vrlTeam.IsTeamUp)
        {
            Pr_GameRules.Pr_GameState = En_GameState.Serving_TeamUp;
        }
        else
        {
            Pr_GameRules.Pr_GameState = En_GameState.Serving_TeamDown;
        }


        // Matches the last toucher to the serving team id, unlike CheckTeamsAndPrepareForServing,
        // which uses the other team.
        Pr_GameRules.Pr_RulesInfo.Pr_TeamIdLastTouchedBall = Pr_PointsRules.Pr_PointsInfo.Pr_LastServingTeamId;


        Pr_GameRules.Pr_ServingRules.CheckTeamsAndPrepareForServing();
    }




    /// <summary>
    /// Sets serve team.
    /// The serving team for a set is chosen as follows:
    /// •If not the last set of the match (Sets 3, 4 or 5), the team that did not serve first in the previous set serves first in the new set.
    /// •If the last set of the match (Set 5), the team that did not serve first in the 1st set serves first in the last set.
    /// Example in a 5 set match:
    /// • the team serving first in the last set of the match (Set 5) is determined by the result of a coin toss or other traditional method; 
    /// • then Team A serves first in Sets 1, 3 and 5, while Team B serves first in Sets 2 and 4.
    /// </summary>
    void SetServeTeam()
    {
        int vrlCurrentSet = Pr_PointsRules.GetCurrentSetNumber();
        long vrlStartServingTeamId = 0;
        // Zero-based set numbers: 0 is the first set and 4 the fifth, both decided at random.
        if (vrlCurrentSet == 0 || vrlCurrentSet == 4)
        {
            // First or last set: coin toss
            if (UnityEngine.Random.value > 0.5)
            {
                Pr_GameRules.Pr_GameState = En_GameState.Serving_TeamUp;
                vrlStartServingTeamId = Pr_GameRules.Pr_TeamUp.TeamID;
            }
            else
            {
                Pr_GameRules.Pr_GameState = En_GameState.Serving_TeamDown;
                vrlStartServingTeamId = Pr_GameRules.Pr_TeamDown.TeamID;
            }

        }
        else
        {
            //Loaded from state or middle of game.
            //Who started game before?
            long vrlTeamIdServingLastSet = Pr_PointsRules.Pr_PointsInfo.Pr_ServingTeamIdOnSet;
            // Other sets alternate: the team that did not start the previous set starts this one.
            vrlStartServingTeamId = Pr_GameRules.GetOtherTeamId(vrlTeamIdServingLastSet);
            if (Pr_GameRules.IsTeamIdTeamUp(vrlStartServingTeamId))
            {
                Pr_GameRules.Pr_GameState = En_GameState.Serving_TeamUp;
            }
            else
            {
                Pr_GameRules.Pr_GameState = En_GameState.Serving_TeamDown;
            }
        }
        Pr_GameRules.Pr_RulesInfo.Pr_TeamIdLastTouchedBall = vrlStartServingTeamId;
        Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_TeamScoredPointBeforeCurrent = vrlStartServingTeamId;

        // Setting the last scorer to the server makes CheckTeamsAndPrepareForServing pick this
        // team to serve.
        Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_TeamIdLastScoredPoint = vrlStartServingTeamId;
        Pr_PointsRules.Pr_PointsInfo.Pr_ServingTeamIdOnSet = vrlStartServingTeamId;
        Pr_PointsRules.Pr_PointsInfo.Pr_LastServingTeamId = vrlStartServingTeamId;



        Pr_GameRules.Pr_ServingRules.CheckTeamsAndPrepareForServing();

    }

    /// <summary>
    /// On event team ready for next play after scored set.For next call on the counter to serve first of new set.
    /// </summary>
    /// <param name="vrpSender">Vrp sender.</param>
    void OnTeamReadyForNextPlayAfterScoredSet(TeamScript vrpSender)
    {
        // After the final set no new serving team is chosen.
        if (Pr_GameRules.Pr_PointsRules.CheckMatchShouldEnd() == false)
        {
            SetServeTeam();

        }
    }













    #endregion
}
