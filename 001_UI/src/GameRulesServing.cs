using System.Linq;
using UnityEngine;


/// <summary>
/// Game rules serving.
/// </summary>
public class GameRulesServing:EventsBase,I_GameRules
{

    //Vars
    //Who is supposed to serve now:
    PlayerScript vrcPlayerServing;


    //Properties
    public GameRules Pr_GameRules
    {
        get;
        internal set;
    }

    public NetScript Pr_NetScript
    {
        get;
        internal set;
    }
    //Interface

    public void OnInit(GameRules vrpGameRules)
    {
        Pr_GameRules = vrpGameRules;

        //Add events.
        Pr_EventsManager.Ev_TeamReadyForNextPlay += new EventsManager.OnEventTeamReadyForNextPlay(OnEventTeamReadyForNextPlay);
        
        Pr_EventsManager.Ev_BallPassedNet += new EventsManager.OnEventBallPassedNet(OnEventBallPassedNet);
        // Looked up once at init; the net must exist in the scene before OnInit.
        Pr_NetScript = FindObjectOfType<NetScript>();

    }


    private void OnEventBallPassedNet(Vector3 vrpPosition, BallScript vrpBall)
    {
        // Once the ball passes the net, the net goes back from the serve height to the play
        // height.
        MakeNetHeight(MatchConstants.NET_HEIGHT);

    }

    /// <summary>
    /// Makes the net height.
    /// </summary>
    /// <param name="vrpHeight">Is 1,95 normally.</param>
    void MakeNetHeight(float vrpHeight)
    {
        Pr_NetScript.MakeNetHeight(vrpHeight);

    }

    /// <summary>
    /// Resets the ball position. 
    /// </summary>
    void ResetBallPostion()
    {
        Pr_GameRules.Pr_Ball.ResetBallPosition();

    }



    #region EVENTS

    /// <summary>
    /// Copied from old project.
    /// </summary>
    /// <returns>The and set next game state.</returns>
    private void OnEventTeamReadyForNextPlay(TeamScript vrpSender)
    {
        CheckTeamsAndPrepareForServing();

    }
    #endregion

    //Publics
    /// <summary>
    /// Checks the teams and serve.
    /// </summary>
    /// <returns></returns>
    public void CheckTeamsAndPrepareForServing()
    {
        ResetBallPostion();

        //Lets reset team states for waiting.
        Pr_GameRules.Pr_TeamDown.Pr_Celebration.Pr_Info.Pr_PlayersReady =false;
        // Both teams must report ready again before the next serve.
        Pr_GameRules.Pr_TeamUp.Pr_Celebration.Pr_Info.Pr_PlayersReady =false;

        // When a serve state is already set, no ball position or state is chosen here.
        if (Pr_GameRules.Pr_GameState == En_GameState.Serving_TeamDown || Pr_GameRules.Pr_GameState == En_GameState.Serving_TeamUp)
        {
            //Shouldn't happen.
        }
        else if (Pr_GameRules.IsTeamIdTeamUp(Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_TeamIdLastScoredPoint))
        {
            //Teams has scored a point. So the opponent team serving.
            SetCorrectBallPosition(true);
            Pr_GameRules.Pr_GameState = En_GameState.Serving_TeamUp;
        }
        else
        {
            SetCorrectBallPosition(false);
            Pr_GameRules.Pr_GameState = En_GameState.Serving_TeamDown;
        }

        if(Pr_GameRules.Pr_GameState == En_GameState.Serving_TeamDown)
        {
            // The last touch is given to the receiving team, so the first serve counts as a change
            // of side.
            Pr_GameRules.Pr_RulesInfo.Pr_TeamIdLastTouchedBall = Pr_GameRules.Pr_TeamUp.TeamID;
        }
        else
        {
            Pr_GameRules.Pr_RulesInfo.Pr_TeamIdLastTouchedBall = Pr_GameRules.Pr_TeamDown.TeamID;
        }


        //Enable judge
        Pr_GameRules.Pr_Judge.Pr_JudgeInfo.Pr_JudgeEnabled = true;


        //Prepare for serving.
        PreapreTeamsForServing();

    }


    /// <summary>
    /// Prepares the teams for serving.
    /// </summary>
    void PreapreTeamsForServing()
    {
        //Add event to register.
        Pr_EventsManager.Ev_GameServingOnPositions += new EventsManager.OnEventTeamReadyToServe(OnEventTeamsOnPositions);


        switch (Pr_GameRules.Pr_GameState)
        {
            case En_GameState.Serving_TeamDown:

                // Saved so a reload can restore the serving side.
                Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_LastServingTeamId = Pr_GameRules.Pr_TeamDown.TeamID;

                SetDataForServing();


                //Lets play on all devices, because command from sender command can be late...
                {
                    //Lets move all players to positions to be in serving position.
                    InvokeEvent(En_EventsNames.GameServing, Pr_GameRules.Pr_TeamDown.TeamID, this);
                }
                break;

            case En_GameState.Serving_TeamUp:

                Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_LastServingTeamId = Pr_GameRules.Pr_TeamUp.TeamID;
                SetDataForServing();

                //Lets play on all devices, because command from sender command can be late...
                {
                    //Lets move all players to positions to be in serving position.
                    InvokeEvent(En_EventsNames.GameServing, Pr_GameRules.Pr_TeamUp.TeamID, this);
                }
                break;
        }

    }


    /// <summary>
    /// Sets the correct ball position.
    /// </summary>
    /// <param name="vrpServingTeamUp">If set to <c>true</c> vrp serving team up.</param>
    void SetCorrectBallPosition(bool vrpServingTeamUp)
    {
        // The ball is placed below the court at z 9 or -9, on the server's half.
        Pr_GameRules.Pr_Ball.transform.position = new Vector3(0, -30, vrpServingTeamUp ? 9 : -9);
    }





    /// <summary>
    /// Sets the data for serving.
    /// </summary>
    void SetDataForServing()
    {
        //Correct position
        MakeNetHeight(MatchConstants.NET_HEIGHT_SERVE);
        
        //Reset count
        Pr_GameRules.Pr_RulesInfo.Pr_TeamUpTouchCount = 0;
        // Touch counts start at zero for each rally.
        Pr_GameRules.Pr_RulesInfo.Pr_TeamDownTouchCount = 0;

    }












    /// <summary>
    /// On event teams on positions.
    /// </summary>
    /// <param name="vrpTeam">Vrp team.</param>
    private void OnEventTeamsOnPositions(TeamScript vrpTeam, TeamServePositions vrpServingPositions)
    {
        // Waits until both teams report; each team's event runs this check.
        if (CheckTeamsOnServingPositions())
        {
            switch (Pr_GameRules.Pr_GameState)
            {
                case En_GameState.Serving_TeamDown:

                    //Lets wait until team_down player serves the ball.
                    WaitForEventPlayerServing(Pr_GameRules.Pr_TeamDown.Pr_ServePositions.Pr_ServingPlayer);
                    // The touch listener is set up before serving starts, so the serve touch
                    // cannot be missed.
                    Pr_GameRules.Pr_TeamDown.GamePlayController.Serve.StartServing(Pr_GameRules.Pr_TeamDown.GamePlayController, Pr_GameRules.Pr_TeamDown.Pr_ServePositions.Pr_ServingPlayer);

                    break;
                case En_GameState.Serving_TeamUp:
                    WaitForEventPlayerServing(Pr_GameRules.Pr_TeamUp.Pr_ServePositions.Pr_ServingPlayer);
                    Pr_GameRules.Pr_TeamUp.GamePlayController.Serve.StartServing(Pr_GameRules.Pr_TeamUp.GamePlayController, Pr_GameRules.Pr_TeamUp.Pr_ServePositions.Pr_ServingPlayer);
                    break;
            }
            
        }

        
    }
    #region SERVING


    /// <summary>
    /// Waits for event player.
    /// </summary>
    void WaitForEventPlayerServing(PlayerScript vrpServingPlayer)
    {
        vrcPlayerServing = vrpServingPlayer;
        // Cleared so the serve touch is counted fresh.
        Pr_GameRules.Pr_Ball.Pr_LastPlayerTouchedBall = null;
        Pr_EventsManager.Ev_PlayerTouchedBall += new EventsManager.OnEventPlayerTouchedBall(OnEventPlayerTouchedBall);
    }

    /// <summary>
    /// On event player touched ball. 
    /// </summary>
    /// <param name="vrpInfo">Vrp info.</param>
    /// <param name="vrpSender">Vrp sender.</param>
    private void OnEventPlayerTouchedBall(PlayerTouchedBallInfo vrpInfo, PlayerScript vrpSender)
    {
        if (Pr_GameRules.IsGameReadyForPlay() == false )
        {
            return;
        }

        // Only a normal touch by the chosen server counts as the serve; other touches keep the
        // listener.
        if (vrpSender == vrcPlayerServing && vrpInfo.Pr_TouchType == En_BallTouchType.Normal)
        {
            //Serving player has served the ball.
            //We are not interested in further touches.
            Pr_EventsManager.Ev_PlayerTouchedBall -= OnEventPlayerTouchedBall;

            //Lets inform everybody that serving team has servered.
            InvokeEvent(En_EventsNames.TeamServedBall, vrpSender, this);
        }
        else
        {
            //Not relevant for us here.
        }
    }

    #endregion
    /// <summary>
    /// Checks the teams on serving positions. If both teams are on serving positions, then the method returns true.
    /// </summary>
    /// <returns><c>true</c>, if teams on serving positions was checked, <c>false</c> otherwise.</returns>
    bool CheckTeamsOnServingPositions()
    {
        if (Pr_GameRules.Pr_TeamDown.Pr_ServePositions.Pr_IsTeamOnServingPositions && Pr_GameRules.Pr_TeamUp.Pr_ServePositions.Pr_IsTeamOnServingPositions)
        {
            //Both teams are on the positions. Lets remove this event.
            Pr_EventsManager.Ev_GameServingOnPositions -= OnEventTeamsOnPositions;
            return true;
        }

        return false;
    }

}
