/*
 * Moves a team's on-court players between rallies: point, set and challenge events send them into
 * a circle around the team zone to celebrate, onto the formation for the next serve, or up to
 * three of them toward the judge. Each player's movement component reports arrivals, which are
 * counted against Pr_PlayersToPositionCount. The celebration path chains arrival in the circle
 * into a delayed move to formation. Pr_Info holds the shared flags, and Update raises the
 * ready-for-next-ball event once Confirm and CelebrationFinished are both set. OnInit must run
 * first, because every handler reads Pr_Team and Pr_Info.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;


public class TeamCelebrationScript : EventsBase, I_Team
{
    public TeamScript Pr_Team
    {
        get; internal set;
    }

    /// <summary>
    /// Centre of the celebration circle, captured in CelebratePoint so the arrival handler turns
    /// every player toward the same point.
    /// </summary>
    Vector3 vrcTeamCelebrationCenterPoint;

    /// <summary>
    /// Must run before any event reaches this object. The four subscriptions are never removed in
    /// this class, so a second call would make each handler run twice per event.
    /// </summary>
    public void OnInit(TeamScript vrpTeam)
    {
        Pr_Team = vrpTeam;
        Pr_Info = vrpTeam.Pr_TeamInfo.Pr_CelebrationInfo;
        Pr_EventsManager.Ev_TeamScoredPointUpdated += OnEventTeamScoredPointUpdated;
        Pr_EventsManager.Ev_TeamScoredPoint += OnEventTeamScoredPoint;
        Pr_EventsManager.Ev_TeamScoredSet += OnEventTeamScoredSet;
        Pr_EventsManager.Ev_TeamTookChallenge += OnEventTeamTookChallenge;
    }

    /// <summary>
    /// A challenge by either team sends this team's nearest players to the judge; the team argument
    /// is not checked.
    /// </summary>
    private void OnEventTeamTookChallenge(TeamScript vrpTeamChallenge, GameRulesChallenge vrpSender)
    {
        MoveClosestPlayersToJudge();
    }

    private void OnEventTeamScoredSet(GameRulesPoints vrpPoints)
    {

        // Only the team that scored the set point celebrates. Confirm is set so that Update raises
        // the ready event once the celebration chain reports finished.
        if (vrpPoints.Pr_PointsInfo.Pr_TeamIdLastScoredPoint == Pr_Team.TeamID) 
        {
            ResetCelebrationFlags();
            Pr_Info.Pr_Confirm = true;
            CelebratePoint();
        }

        //IE:Punkt/Set beenden wichtig für den Libero
        if(vrpPoints.CheckMatchShouldEnd() == false)
        {
            // Both teams schedule the ready event 3.5 s later unless the match ends.
            // InvokeEventReadyForNextBall ignores the call if Pr_PlayersReady is already true, so
            // it cannot collide with the Update path.
            InvokeEventReadyForNextBall(3.5f);
        }  
    }

    private void OnEventTeamScoredPoint(int vrpCurrentPoints, GameRulesPoints vrpSender)
    {
        // Every point first cancels pending arrival handlers and movement, so a previous move
        // cannot count toward the new one.
        ResetCelebrationFlags();
        //Punktein 
        if (vrpSender.Pr_PointsInfo.Pr_TeamIdLastScoredPoint == Pr_Team.TeamID)
        {
            CelebratePoint();
        }
        //Punkt Anderes Team
        else
        {
            // The conceding team walks straight to formation, except on a set-ending point.
            if(vrpSender.CheckSetShouldEnd() == false)
            {
                MovePlayersToRandomPositions();
            }
        }
    }


    private void OnEventTeamScoredPointUpdated(GameRulesPoints vrpPoints)
    {

        // Clearing the judge flag first lets the movement helpers, which return early while it is
        // set, move players again.
        Pr_Info.Pr_JudgeCelebration = false;
        //Punktein 
        if (vrpPoints.Pr_PointsInfo.Pr_TeamIdLastScoredPoint == Pr_Team.TeamID)
        {
            //Wenn AS genommen von meinem Team, Spieler sofort setzten
            if (vrpPoints.Pr_PointsInfo.Pr_ChallengeTaken == true)
            {
                //Zurücksetzen damit ich den anderen Status auch bestätigen muss
                ResetCelebrationFlags();

                // After a challenge the scorer restarts its celebration from scratch. Confirm is
                // true only if the set goes on, so a set-ending point leaves it false and Update
                // never raises the ready event for that point.
                Pr_Info.Pr_Confirm = !vrpPoints.CheckSetShouldEnd();
                CelebratePoint();
            }
            //AS nicht genommen
            else
            {
                // If the players have already reached formation, the ready event can fire after
                // 0.5 s. Otherwise Confirm defers it to Update until the last arrival sets
                // CelebrationFinished.
                if (Pr_Info.Pr_CelebrationFinished == true)
                {
                    if (vrpPoints.CheckSetShouldEnd() == false)
                    {
                        InvokeEventReadyForNextBall(0.5f);
                    }
                }
                else
                {
                    Pr_Info.Pr_Confirm = !vrpPoints.CheckSetShouldEnd();
                }
            }
        }
        //Punkt Anderes Team
        else
        {
            //Challenge
            if (vrpPoints.Pr_PointsInfo.Pr_ChallengeTaken == true)
            {
                // A challenge on the opponent's point resets the players and sends them back to
                // formation, with the same Confirm rule as above.
                ResetCelebrationFlags();
                Pr_Info.Pr_Confirm = !vrpPoints.CheckSetShouldEnd();
                MovePlayersToRandomPositions();
            }
            //AS nicht Ackt
            else
            {
                //Wenn alle auf den Position Position ankommen
                if (Pr_Info.Pr_CelebrationFinished == true)
                {
                    if (vrpPoints.CheckSetShouldEnd() == false)
                    {
                        InvokeEventReadyForNextBall(0.5f);
                    }
                }
                //Gegenpunkt aber Spieler noch nicht angekommen
                else
                {
                    Pr_Info.Pr_Confirm = !vrpPoints.CheckSetShouldEnd();
                }
            }
        }
    }

    public TeamCelebrationScriptInfo Pr_Info
    {
        get; set;
    }

    /// <summary>
    /// Detaches both arrival handlers and halts movement for every present player before the
    /// arrival counter restarts. The judge arrival handler is left attached.
    /// </summary>
    void ResetCelebrationFlags()
    {
        Pr_Info.Pr_CelebrationFinished = false;
        Pr_Info.Pr_Confirm = false;

        foreach (PlayerScript lPlayer in Pr_Team.Pr_CurrentlyPlayingPlayers)
        {
            // Empty slots are skipped, as in the other loops.
            if (lPlayer == null)
                continue;
            //Remove events
            lPlayer.Pr_Movement.Ev_OnPlayerGotToPosition -= OnEventPlayerIsOnPositionCelebratePoint;
            lPlayer.Pr_Movement.Ev_OnPlayerGotToPosition -= OnEventPlayerIsOnPosition;

            //Stop movement
            lPlayer.Pr_Movement.StopMovement();
        }
        Pr_PlayersOnPositionsCount = 0;
    }

    /// <summary>
    /// Arrivals counted in the current move; compared with Pr_PlayersToPositionCount to decide when
    /// the move is complete.
    /// </summary>
    int Pr_PlayersOnPositionsCount
    {
        get; set;
    }

    int Pr_PlayersToPositionCount
    {
        get; set;
    }

    void MoveClosestPlayersToJudge()
    {
        // Random.Range with int bounds excludes the upper bound, so 1 to 3 players are picked,
        // those nearest to (-5, 0, 0) first.
        Vector3 lJudgePos = new Vector3(-5, 0, 0);
        PlayerScript[] lPlayersToJudtge = FindPlayersWithShortestDistanceToPosition(UnityEngine.Random.Range(1,4), lJudgePos);
        if(lPlayersToJudtge == null || lPlayersToJudtge.Length==0)
        {
            return;
        }
        // Players line up stepping 0.5 on z and -0.5 on x. For a team with IsTeamUp the targets
        // are (-5,0,0.5), (-5.5,0,1) and (-6,0,1.5); the other team uses the same targets with z
        // negated.
        float lSign = Pr_Team.IsTeamUp ?  0.5f : -0.5f;
        float lBase = Pr_Team.IsTeamUp ?  0.5f : -0.5f;

        float lX = -5f;
        // While this flag is set, MovePlayerToPosition and MovePlayerToPositionCelebratePoint
        // return early; the next point update clears it.
        Pr_Info.Pr_JudgeCelebration = true;
        foreach (PlayerScript lPlayer in lPlayersToJudtge)
        {
            lPlayer.Pr_Movement.StopMovement();
            lPlayer.Pr_Movement.Pr_CantMove = false;
            lPlayer.Pr_Movement.MovePlayerToPosition(new Vector3(lX, 0, lSign), En_PlayerMovementType.NORMAL);
            lPlayer.Pr_Movement.Ev_OnPlayerGotToPosition += OnPlayerIsOnPositionJudge;
            lSign += lBase;
            lX -= 0.5f;
        }
    }

    private void OnPlayerIsOnPositionJudge(PlayerScript vrpPlayer, Vector3 vrpPosition, bool vrpCanceled)
    {
        // The handler removes itself, so each judge move reports once. A cancelled move skips
        // turning the player toward the judge.
        vrpPlayer.Pr_Movement.Ev_OnPlayerGotToPosition -= OnPlayerIsOnPositionJudge;
        if (!vrpCanceled)
        {
            vrpPlayer.Pr_Animation.LookAtPoint(new Vector3(-5.6f,0,0));
        }
    }

    public void CelebratePoint()
    {
        // The circle is rebuilt each time around the team zone's current position: six slots at
        // radius 1.5.
        vrcTeamCelebrationCenterPoint = Pr_Team.Zone.transform.position;

        Vector3?[] lPositions = new Vector3?[6];
        for (int i = 0; i < lPositions.Length; i++)
        {
            lPositions[i] = PositionInCircle(vrcTeamCelebrationCenterPoint, 1.5f, i);
        }

        int lPlC = Pr_Team.Pr_CurrentlyPlayingPlayers.Length;
        Pr_PlayersToPositionCount = 0;
        Pr_PlayersOnPositionsCount = 0;
        // Empty slots are skipped and not counted. Each present player greedily takes the nearest
        // free slot in array order, and the slot is then nulled so no two players share it.
        for (int i = 0; i < lPlC; i++)
        {
            if(Pr_Team.Pr_CurrentlyPlayingPlayers[i] == null)
            {
                continue;
            }

            Pr_PlayersToPositionCount++;
            PlayerScript lPlayer = Pr_Team.Pr_CurrentlyPlayingPlayers[i];

            int lIndex = FindShortestPathIndexForPlayer(lPositions, lPlayer);
            if (lIndex >= 0)
            {
                Vector3 lPos = lPositions[lIndex].Value;
                MovePlayerToPositionCelebratePoint(lPlayer, lPos);
                lPositions[lIndex] = null;
            }
        }
    }

    private void MovePlayerToPositionCelebratePoint(PlayerScript vrpPlayer, Vector3 vrpPosition)
    {
        // Both arrival handlers are removed before one is added, so repeated calls never stack
        // subscriptions on the same player.
        vrpPlayer.Pr_Movement.Ev_OnPlayerGotToPosition -= OnEventPlayerIsOnPositionCelebratePoint;
        vrpPlayer.Pr_Movement.Ev_OnPlayerGotToPosition -= OnEventPlayerIsOnPosition;

        // While a judge visit is active, the player is left where they are and no handler is
        // attached.
        if (Pr_Info.Pr_JudgeCelebration)
        {
            return;
        }

        vrpPlayer.Pr_Movement.StopMovement();
        vrpPlayer.Pr_Movement.Pr_CantMove = false;
        vrpPlayer.Pr_Movement.Ev_OnPlayerGotToPosition += OnEventPlayerIsOnPositionCelebratePoint;
        vrpPlayer.Pr_Movement.MovePlayerToPosition(vrpPosition, En_PlayerMovementType.NORMAL);
    }

    private void MovePlayerToPosition(PlayerScript vrpPlayer, Vector3 vrpPosition)
    {
        vrpPlayer.Pr_Movement.Ev_OnPlayerGotToPosition -= OnEventPlayerIsOnPositionCelebratePoint;
        vrpPlayer.Pr_Movement.Ev_OnPlayerGotToPosition -= OnEventPlayerIsOnPosition;

        if (Pr_Info.Pr_JudgeCelebration)
        {
            return;
        }

        vrpPlayer.Pr_Movement.StopMovement();
        vrpPlayer.Pr_Movement.Pr_CantMove = false;
        vrpPlayer.Pr_Movement.Ev_OnPlayerGotToPosition += OnEventPlayerIsOnPosition;
        vrpPlayer.Pr_Movement.MovePlayerToPosition(vrpPosition, En_PlayerMovementType.NORMAL, true);
    }

    int FindShortestPathIndexForPlayer(Vector3?[] vrpPositions, PlayerScript vrpPlayer)
    {
        // Linear scan over non-null slots that returns the closest index, or -1 once every slot is
        // taken.
        int lIndex = -1;
        float lMaxDistance = float.MaxValue;
        for (int i = 0; i < vrpPositions.Length; i++)
        {
            Vector3?LPos = vrpPositions[i];
            if (LPos != null)
            {
                float lDistance = Mathf.Abs(Vector3.Distance(vrpPlayer.transform.position, LPos.Value));
                if (lDistance < lMaxDistance)
                {
                    lIndex = i;
                    lMaxDistance = lDistance;
                }
            }
        }
        return lIndex;
    }

    PlayerScript[] FindPlayersWithShortestDistanceToPosition(int vrpFindCount, Vector3 vrpPosition)
    {
        // Sorts the present players by ascending distance and returns the first vrpFindCount. With
        // fewer present players the result is shorter: a request for 3 with 2 players yields 2.
        if (vrpFindCount == 0)
        {
            return new PlayerScript[0];
        }

        List<DistancePlayer> lAllDistances = new List<DistancePlayer>(20);
        for (int i = 0; i < Pr_Team.Pr_CurrentlyPlayingPlayers.Length; i++)
        {
            PlayerScript lPlayer = Pr_Team.Pr_CurrentlyPlayingPlayers[i];
            if (lPlayer != null)
            {
                float lDistance = Mathf.Abs(Vector3.Distance(vrpPosition, lPlayer.transform.position));
                DistancePlayer lDistancePlayer = new DistancePlayer();
                lDistancePlayer.vrcDistance = lDistance;
                lDistancePlayer.vrcPlayer = lPlayer;
                lAllDistances.Add(lDistancePlayer);
            }
        }

        lAllDistances.Sort((x, y) => x.vrcDistance.CompareTo(y.vrcDistance));

        List<PlayerScript> lNewPlayers = new List<PlayerScript>(20);

        int lReadedCount = 0;
        foreach (DistancePlayer lDistancePlayer in lAllDistances)
        {
            if(lReadedCount == vrpFindCount)
            {
                break;
            }
            lNewPlayers.Add(lDistancePlayer.vrcPlayer);
            lReadedCount++;
        }

        return lNewPlayers.ToArray();
    }

    Vector3 PositionInCircle(Vector3 vrpCenter, float vrpRadius, int vrpIndex)
    {
        // Slot i sits at i×60° measured from +z toward +x in the XZ plane. Slot 0 is centre + (0,
        // 0, 1.5) and slot 1 is centre + (1.30, 0, 0.75); six indices complete the circle.
        float lAngel = vrpIndex * 60;
        Vector3 lReturn = Vector3.zero;
        lReturn.x = vrpCenter.x + vrpRadius * Mathf.Sin(lAngel * Mathf.Deg2Rad);
        lReturn.z = vrpCenter.z + vrpRadius * Mathf.Cos(lAngel * Mathf.Deg2Rad);
        lReturn.y = vrpCenter.y;
        return lReturn;
    }

    private void OnEventPlayerIsOnPosition(PlayerScript vrpPlayer, Vector3 vrpPosition, bool vrpCanceled)
    {
        vrpPlayer.Pr_Movement.Ev_OnPlayerGotToPosition -= OnEventPlayerIsOnPositionCelebratePoint;
        vrpPlayer.Pr_Movement.Ev_OnPlayerGotToPosition -= OnEventPlayerIsOnPosition;

        vrpPlayer.Pr_Animation.LookAtNet();
        // An arrival counts if the move finished normally, or if it was cancelled while a
        // challenge is taken. Reaching the expected count marks the celebration finished, which
        // Update and the point-update handler read.
        if(vrpCanceled == false || (Pr_Team.Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_ChallengeTaken && vrpCanceled == true))
        {
            Pr_PlayersOnPositionsCount++;
            if (Pr_PlayersOnPositionsCount >= Pr_PlayersToPositionCount)
            {
                Pr_Info.Pr_CelebrationFinished = true;
            }
        }
    }

    private void Update()
    {
        // Polled each frame. Once a ready signal is wanted and all players have arrived, Confirm
        // is cleared first so the event fires only once.
        if(Pr_Info != null && Pr_Info.Pr_Confirm == true)
        {
            if(Pr_Info.Pr_CelebrationFinished == true)
            {
                Pr_Info.Pr_Confirm = false;
                InvokeEventReadyForNextBall();
            }
        }
    }

    private void OnEventPlayerIsOnPositionCelebratePoint(PlayerScript vrpPlayer, Vector3 vrpPosition, bool vrpCanceled)
    {
        vrpPlayer.Pr_Movement.Ev_OnPlayerGotToPosition -= OnEventPlayerIsOnPositionCelebratePoint;
        vrpPlayer.Pr_Movement.Ev_OnPlayerGotToPosition -= OnEventPlayerIsOnPosition;
       
        // Cancelled celebration moves are not counted. When the last player arrives, and unless
        // the score is zero, the move to formation starts 0.8 s later through the coroutine.
        if (vrpCanceled == false)
        {
            vrpPlayer.Pr_Animation.LookAtPoint(vrcTeamCelebrationCenterPoint);
            Pr_PlayersOnPositionsCount++;
            if (Pr_PlayersOnPositionsCount >= Pr_PlayersToPositionCount && !Pr_Team.Pr_GameRules.Pr_PointsRules.IsZeroScore())
            {
                StartCoroutine(CaroutineMovePlayersToRandomPositionDelayed(0.8f));
            }
        }
    }

    IEnumerator CaroutineMovePlayersToRandomPositionDelayed(float vrpDelay)
    {
        yield return new WaitForSeconds(vrpDelay);
        MovePlayersToRandomPositions();
    }

    void MovePlayersToRandomPositions()
    {
        // The targets come from the position set, not from randomness. The default is the
        // defend-serve layout. A team that just scored uses serving positions: from the current
        // set if it served last or has already changed positions, otherwise from the next
        // rotation.
        Vector3[] lNewPositions = Pr_Team.Pr_Positions.Pr_CurrentPositionSet.GetPositionsForTeamDefendServe();
        GameRulesPoints lPoints = Pr_Team.Pr_GameRules.Pr_PointsRules;
        if (lPoints.Pr_PointsInfo.Pr_TeamIdLastScoredPoint == Pr_Team.TeamID)
        {
            if (Pr_Team.Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_LastServingTeamId == Pr_Team.TeamID || Pr_Team.Pr_Positions.Pr_PositionInfo.Pr_AlreadyChangedPositions)
            {
                lNewPositions = Pr_Team.Pr_Positions.Pr_CurrentPositionSet.GetPositionForServingTeam();
            }
            else
            {
                lNewPositions = Pr_Team.Pr_Positions.GetNextPosition().GetPositionForServingTeam();
            }
        }

        Pr_PlayersToPositionCount = 0;
        Pr_PlayersOnPositionsCount = 0;
        // Index i of the playing-player array maps to position i, so the position array must hold
        // at least as many entries as there are players. Null players and missing indices are
        // skipped and not counted.
        for (int i = 0; i < 6; i++)
        {
            if (Pr_Team.Pr_CurrentlyPlayingPlayers != null && Pr_Team.Pr_CurrentlyPlayingPlayers.Length - 1 >= i)
            {
                PlayerScript lPlayer = Pr_Team.Pr_CurrentlyPlayingPlayers[i];
                if (lPlayer != null)
                {
                    Pr_PlayersToPositionCount++;
                    MovePlayerToPosition(lPlayer, lNewPositions[i]);
                }
            }
        }
    }
    #region Events
    void InvokeEventReadyForNextBall(float vrpDelay = 0.5f)
    {
        // Returns without firing if Pr_PlayersReady is already set. Otherwise it sets the flag and
        // raises TeamReadyForNextPlayBeforeChange for the team after vrpDelay seconds.
        if(this.Pr_Info.Pr_PlayersReady)
        {
            return;
        }

        this.Pr_Info.Pr_PlayersReady = true;
        InvokeEventDelayed(En_EventsNames.TeamReadyForNextPlayBeforeChange, null, Pr_Team, vrpDelay);
    }

    #endregion
}
/// <summary>
/// XML-serialised flags shared between the event handlers and Update.
/// </summary>
[XmlRootAttribute("TeamCelebrationScriptInfo")]
public class TeamCelebrationScriptInfo
{
    public TeamCelebrationScriptInfo()
    {
        // Starts as ready, so InvokeEventReadyForNextBall does nothing until the flag is cleared.
        Pr_PlayersReady = true;
    }

    [XmlElementAttribute("PlayersReady")]
    public bool Pr_PlayersReady
    {
        get; set;
    }

    [XmlElementAttribute("CelebrationFinished")]
    public bool Pr_CelebrationFinished
    {
        get; set;
    }

    [XmlElementAttribute("Confirm")]
    public bool Pr_Confirm
    {
        get; set;
    }

    [XmlElementAttribute("JudgeCelebration")]
    public bool Pr_JudgeCelebration
    {
        get; set;
    }
}

/// <summary>
/// Distance and player pair, used only to sort players by their distance to a target point.
/// </summary>
internal class DistancePlayer
{
    public float vrcDistance;
    public PlayerScript vrcPlayer;
}
