using System;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;


/// <summary>
/// Game rules points.
/// </summary>
public class GameRulesPoints :EventsBase,I_GameRules{

    //Properties

    //CALL FROM EVENTS.
    public GameRulesPointsInfo Pr_PointsInfo { get; set; }

    public GameRules Pr_GameRules { get; internal set; }



    //Awake
    void Awake()
    {

    }


    //Interface
    public void OnInit(GameRules vrpGameRules)
    {
        // Points state is taken from the saved game result, so every change below is written
        // straight into what gets saved and resumed.
        Pr_GameRules = vrpGameRules;
        Pr_PointsInfo = vrpGameRules.Pr_SavedGame.Pr_Result.Pr_RulesPoints;

        // Subscribed here and removed in the handler, so the resend check runs once per load.
        Pr_EventsManager.Ev_GameWasLoadedPost += new EventsManager.OnEventGameWasLoadedPost(OnEventGameWasLoadedPost);
    }



    /// <summary>
    /// On event game was loaded.
    /// </summary>
    /// <param name="vrpRules"></param>
    void OnEventGameWasLoadedPost(GameRules vrpRules)
    {
        Pr_EventsManager.Ev_GameWasLoadedPost -= OnEventGameWasLoadedPost;

        // A point event that was sent but never accepted before saving is raised again after load,
        // so the flow waiting on it can resume.
        if(Pr_PointsInfo.Pr_ScoredPointEvent.IsNeedToResentEvent())
        {
            InvokeEvent(En_EventsNames.GameTeamScoredPoint, Pr_PointsInfo.Pr_ScoredPointEvent.Pr_CurrentPoints, this);
        }

    }

    //PUBLIC
    /// <summary>
    /// Changes the last team score.
    /// </summary>
    public void ChangeLastTeamPoint()
    {
        // The last point is taken back from the team recorded as last scorer, so that id must
        // still be the old scorer at this step.
        RemoveLastPoint();

        Pr_PointsInfo.Pr_LastPointChanged= true;
        // The point moves to the other team; the new id is stored before the event so subscribers
        // see the corrected scorer.
        long vrlTeamId =  Pr_GameRules.GetOtherTeamId(Pr_PointsInfo.Pr_TeamIdLastScoredPoint);
        Pr_PointsInfo.Pr_TeamIdLastScoredPoint = vrlTeamId ;
        
        //Let everybody know that we changed our points. Team may be change depending on the previous teams...
        InvokeEvent(En_EventsNames.GameTeamScorePointChanged, this, this);

        // Goes through the internal add, so no GameTeamScoredPoint event and no saved pending
        // event are raised for the moved point.
        AddPointToTeamInternal(vrlTeamId);
        AcceptTeamPoints();
    }


    /// <summary>
    /// Removes the last point.
    /// </summary>
    void RemoveLastPoint()
    {
        if (Pr_GameRules.IsTeamIdTeamUp(Pr_PointsInfo.Pr_TeamIdLastScoredPoint))
        {
            Pr_PointsInfo.Pr_PointsTeamUp -= 1;
        }
        else
        {
            Pr_PointsInfo.Pr_PointsTeamDown -= 1;
        }
    }

    /// <summary>
    /// Accepts the team points. Until this method is invoked, it is possible to change team points.
    /// </summary>
    public void AcceptTeamPoints()
    {
        // Clearing the pending event first means a save from now on will not resend this point on
        // load.
        Pr_PointsInfo.Pr_ScoredPointEvent.ResetToDefault();
        InvokeEvent(En_EventsNames.GameTeamScoredPointUpdated, this, this);

        //Change this back to false...
        Pr_PointsInfo.Pr_LastPointChanged = false;
        // The set win goes to the last scorer, so the check must come after any change of scorer.
        if (CheckSetShouldEnd())
        {

            // Set counts change here, while the point reset waits for CommitSetPointToTeam, so the
            // history entry keeps the final points.
            AddSetPointToTeam(Pr_GameRules.IsTeamIdTeamUp(Pr_PointsInfo.Pr_TeamIdLastScoredPoint));
        }

        //Invoke
        if (IsSetPoint())
        {
            //Lets tell everybody that we are close.
            if (IsMatchPoint())
            {
                //Match point.
                InvokeEvent(En_EventsNames.GameTeamIsMatchPoint,null, this);
            }
            else
            {
                InvokeEvent(En_EventsNames.GameTeamIsSetPoint, null, this);
            }
        }

    }




    /// <summary>
    /// Adds the point to team.
    /// </summary>
    /// <param name="vrpTeamId">Vrp team identifier.</param>
    public void AddPointToTeam(long vrpTeamId)
    {
        // Only a real team id is kept as the previous scorer; the -1 default is skipped.
        if (Pr_PointsInfo.Pr_TeamIdLastScoredPoint == Pr_GameRules.Pr_TeamDown.TeamID || Pr_PointsInfo.Pr_TeamIdLastScoredPoint == Pr_GameRules.Pr_TeamUp.TeamID)
        {
            Pr_PointsInfo.Pr_TeamScoredPointBeforeCurrent = Pr_PointsInfo.Pr_TeamIdLastScoredPoint;
        }


        // The pending event is recorded with the new total, so a reload can resend exactly this
        // point.
        int vrlPoints = AddPointToTeamInternal(vrpTeamId);
        //Set this event as sent...
        Pr_PointsInfo.Pr_ScoredPointEvent.SetSentPointScored(vrpTeamId, vrlPoints);
        //Lets notify the teams who scored the point ( and to whom the judge can share the point).
        InvokeEvent(En_EventsNames.GameTeamScoredPoint,vrlPoints, this);
    }



    /// <summary>
    /// Adds the point to team internal.
    /// </summary>
    /// <param name="vrpTeamId">Vrp team identifier.</param>
    int AddPointToTeamInternal(long vrpTeamId)
    {

        // The scorer id is updated before counting, since IsTeamIdTeamUp below and RemoveLastPoint
        // later rely on it.
        if (Pr_PointsInfo.Pr_TeamIdLastScoredPoint != vrpTeamId)
        {
            ///Only first point from this point of view...
            Pr_PointsInfo.Pr_TeamIdLastScoredPoint= vrpTeamId;
        }
        
        int vrlRetVal = 0;
        if (Pr_GameRules.IsTeamIdTeamUp(vrpTeamId))
        {
            Pr_PointsInfo.Pr_PointsTeamUp += 1;
            vrlRetVal = Pr_PointsInfo.Pr_PointsTeamUp;
        }
        else
        {
            Pr_PointsInfo.Pr_PointsTeamDown += 1;
            vrlRetVal = Pr_PointsInfo.Pr_PointsTeamDown;
        }

        return vrlRetVal;
    }

    /// <summary>
    /// Determines whether  team score is zero:0 - 0
    /// </summary>
    public bool IsZeroScore()
    {
        return Pr_PointsInfo.Pr_PointsTeamDown == 0 && Pr_PointsInfo.Pr_PointsTeamUp == 0;
    }



    /// <summary>
    /// Adds the set point to team.
    /// </summary>
    /// <param name="vrpTeamUp">If set to <c>true</c> vrp team up.</param>
    void AddSetPointToTeam(bool vrpTeamUp)
    {
        // Called after the set winner is known; any team not up counts as team down.
        if (vrpTeamUp)
        {
            Pr_PointsInfo.Pr_SetsTeamUp += 1;
        }
        else
        {
            Pr_PointsInfo.Pr_SetsTeamDown += 1;
        }
        

        //Let everybody know that player has finished his set. Because base 0 he is scored this set.
        InvokeEventAfterFrame(En_EventsNames.GameTeamScoredSetPrevoius, null, this);

        // The history entry is written before points are reset, so it holds this set's final
        // score, e.g. 25 to 23.
        AddSetHistoryEntry(vrpTeamUp);
    }


    /// <summary>
    /// Commits the set point to team.
    /// </summary>
    public void CommitSetPointToTeam()
    {

        // Points stay as they are when the match ends, so the final set score remains visible.
        bool vrlMatchShouldEnd = CheckMatchShouldEnd();
        if (vrlMatchShouldEnd == false)
        {
            //Match shouldn't end. Reset the score for teams.
            Pr_PointsInfo.Pr_PointsTeamDown= 0;
            Pr_PointsInfo.Pr_PointsTeamUp = 0;
            
        }

        //Let everybody know that player has finished his set. Because base 0 he is scored this set.
        InvokeEventAfterFrame(En_EventsNames.GameTeamScoredSet, null, this);
        // Raised with a delay of 1 so other subscribers can react before the match popups.
        if (vrlMatchShouldEnd)
        {
            //Raise an event for other subscribers that team has won a match, before the popups are raised.
            InvokeEventDelayed(En_EventsNames.GameTeamWonMatchPrevious, null, this, 1);
        }
    }



    /// <summary>
    /// Commits the match point.
    /// </summary>
    public void CommitMatchPoint()
    {
        if (CheckMatchShouldEnd())
        {
            //Let everybody know that player has finished his match.
            InvokeEvent(En_EventsNames.GameTeamWonMatch, null, this);
        }
    }



    /// <summary>
    /// Gets the current set number.
    /// </summary>
    /// <returns></returns>
    public int GetCurrentSetNumber()
    {
        // Finished sets count from zero, so this is the zero-based index of the set in play; e.g.
        // 1 to 1 gives 2.
        return Pr_PointsInfo.Pr_SetsTeamDown + Pr_PointsInfo.Pr_SetsTeamUp;
    }


    /// <summary>
    /// Adds the set history entry.
    /// </summary>
    /// <param name="vrpTeamUpWon">If set to <c>true</c> vrp team up won.</param>
    void AddSetHistoryEntry(bool vrpTeamUpWon)
    {
        long vrlTeamWon = vrpTeamUpWon ? Pr_GameRules.Pr_TeamUp.TeamID: Pr_GameRules.Pr_TeamDown.TeamID;
        int vrlPointsWon = vrpTeamUpWon ? Pr_PointsInfo.Pr_PointsTeamUp : Pr_PointsInfo.Pr_PointsTeamDown;
        int vrlPointsLose = vrpTeamUpWon ? Pr_PointsInfo.Pr_PointsTeamDown : Pr_PointsInfo.Pr_PointsTeamUp;
        // Called after the set counts were raised, so the number stored is the count including
        // this set; the first set is stored as 1.
        GameRulesSetHistoryEntryNew vrlEntry = new GameRulesSetHistoryEntryNew(GetCurrentSetNumber(), vrlTeamWon, vrlPointsWon, vrlPointsLose);
        Pr_PointsInfo.Pr_SetsHistory.Add(vrlEntry);
    }



    /// <summary>
    /// Checks if match should end.
    /// </summary>
    /// <returns></returns>
    public bool CheckMatchShouldEnd()
    {
        // A team wins the match on reaching Pr_MaxSets set wins; with the default of 3 that is
        // best of five.
        return Pr_PointsInfo.Pr_SetsTeamDown == Pr_PointsInfo.Pr_MaxSets || Pr_PointsInfo.Pr_SetsTeamUp == Pr_PointsInfo.Pr_MaxSets;
    }



    /// <summary>
    /// Gets the max points to be scored in current set.
    /// </summary>
    /// <returns></returns>
    int GetMaxPointsInCurrentSet()
    {
        if (IsTieBreak())
        {
            return Pr_PointsInfo.Pr_MaxPointsInTieBreak;
        }

        return Pr_PointsInfo.Pr_MaxPointsInSet;
    }


    /// <summary>
    /// Determines whether the teams are ready for tie break.
    /// </summary>
    public bool IsTieBreak()
    {
        // The deciding set: both teams one set short of the match, e.g. 2 to 2 with Pr_MaxSets 3.
        if (Pr_PointsInfo.Pr_SetsTeamUp == Pr_PointsInfo.Pr_MaxSets - 1 && Pr_PointsInfo.Pr_SetsTeamDown == Pr_PointsInfo.Pr_MaxSets - 1)
        {
            //Its tie break. The team with most points in this set wins this set.
            return true;
        }
        else
        {
            return false;
        }
    }


    /// <summary>
    /// Determines whether the set ended.
    /// </summary>
    public bool CheckSetShouldEnd()
    {
        int vrlDiff = Mathf.Abs(Pr_PointsInfo.Pr_PointsTeamUp - Pr_PointsInfo.Pr_PointsTeamDown);
        // A set needs a lead of at least two, so at 25 to 24 play goes on and 26 to 24 ends it.
        if (vrlDiff >= 2)
        {

            // Reaching the maximum is only a floor; scores above it, e.g. 30 to 28, still end the
            // set.
            if (Pr_PointsInfo.Pr_PointsTeamDown >= GetMaxPointsInCurrentSet() || Pr_PointsInfo.Pr_PointsTeamUp >= GetMaxPointsInCurrentSet())
            {
                //One team won...
                return true;

            }
        }

        return false;
    }



    /// <summary>
    /// Determines whether is set point.
    /// </summary>
    public bool IsSetPoint()
    {

        if ((Pr_PointsInfo.Pr_PointsTeamUp >= GetMaxPointsInCurrentSet() - 1 || Pr_PointsInfo.Pr_PointsTeamDown >= GetMaxPointsInCurrentSet() - 1) && Mathf.Abs(Pr_PointsInfo.Pr_PointsTeamDown - Pr_PointsInfo.Pr_PointsTeamUp) == 1)
        {
            return true;
        }
 
        return false;
    }


    /// <summary>
    /// Determines whether [is match point].
    /// </summary>
    public bool IsMatchPoint()
    {
        // Uses a fixed 2 sets rather than Pr_MaxSets - 1.
        if (Pr_PointsInfo.Pr_SetsTeamUp == 2 || Pr_PointsInfo.Pr_SetsTeamDown == 2)
        {
            if (IsSetPoint())
            {
                return true;
            }
        }
        
        return false;
    }


    /// <summary>
    /// Gets the display score.
    /// </summary>
    /// <returns>The display score.</returns>
    /// <param name="vrpReverse">If set to <c>true</c> vrp reverse.</param>
    public  string GetDisplayScore(bool vrpReverse)
    {
        // Reverse shows team down first, for a view from the other side.
        if (vrpReverse)
        {
            return "" + Pr_PointsInfo.Pr_PointsTeamDown + " - " + Pr_PointsInfo.Pr_PointsTeamUp;
        }
        else
        {
            return "" + Pr_PointsInfo.Pr_PointsTeamUp + " - " + Pr_PointsInfo.Pr_PointsTeamDown;
        }
    }



    /// <summary>
    /// Debugs the result.
    /// </summary>
    /// <param name="vrpPlayerSetsWin">Player sets win.</param>
    /// <param name="vrpOpponentSetsWin">Opponet sets win.</param>
    public void DebugFinishMatch(int vrpPlayerSetsWin, int vrpOpponentSetsWin)
    {

        // A total of 5 sets marks the last set looped as a tie-break set.
        int vrlTotalSets = vrpPlayerSetsWin + vrpOpponentSetsWin;



        if (vrpOpponentSetsWin < vrpPlayerSetsWin)
        {
            //Player won	



            for (int ini = 0; ini < vrpOpponentSetsWin; ++ini)
            {
                //opponent won sets
                Pr_PointsInfo.Pr_PointsTeamUp = Pr_PointsInfo.Pr_MaxPointsInSet;
                // The loser gets from 0 up to max minus 3, since the int Range excludes its top
                // value, so the two-point lead always holds.
                Pr_PointsInfo.Pr_PointsTeamDown = UnityEngine.Random.Range(0,Pr_PointsInfo.Pr_MaxPointsInSet-2);
                Pr_PointsInfo.Pr_SetsTeamUp += 1;
                AddSetHistoryEntry(true);

            }



            //Player won sets
            for (int vrlC = 0; vrlC < vrpPlayerSetsWin; ++vrlC)
            {
                
                int vrlMaxPoints = vrlTotalSets == 5 ? Pr_PointsInfo.Pr_MaxPointsInTieBreak : Pr_PointsInfo.Pr_MaxPointsInSet;
                Pr_PointsInfo.Pr_PointsTeamDown = vrlMaxPoints;
                Pr_PointsInfo.Pr_PointsTeamUp =UnityEngine.Random.Range(0, vrlMaxPoints - 2);
                Pr_PointsInfo.Pr_SetsTeamDown += 1;
                AddSetHistoryEntry(false);
            }

            // The winning side is stored as last scorer, so the following serve and end flow take
            // it as winner.
            Pr_PointsInfo.Pr_TeamIdLastScoredPoint = Pr_GameRules.Pr_TeamDown.TeamID;

        }
        else
        {

            for (int ini = 0; ini < vrpPlayerSetsWin; ++ini)
            {
                //Player won sets
                Pr_PointsInfo.Pr_PointsTeamDown = Pr_PointsInfo.Pr_MaxPointsInSet;
                Pr_PointsInfo.Pr_PointsTeamUp = UnityEngine.Random.Range(0, Pr_PointsInfo.Pr_MaxPointsInSet - 2);
                Pr_PointsInfo.Pr_SetsTeamDown += 1;
                AddSetHistoryEntry(false);

            }


            for (int vrlC = 0; vrlC < vrpOpponentSetsWin; ++vrlC)
            {

                int vrlMaxPoints = vrlTotalSets == 5 ? Pr_PointsInfo.Pr_MaxPointsInTieBreak : Pr_PointsInfo.Pr_MaxPointsInSet;
                Pr_PointsInfo.Pr_PointsTeamUp = vrlMaxPoints;
                Pr_PointsInfo.Pr_PointsTeamDown = UnityEngine.Random.Range(0, vrlMaxPoints - 2);
                Pr_PointsInfo.Pr_SetsTeamUp += 1;
                AddSetHistoryEntry(true);
            }

            Pr_PointsInfo.Pr_TeamIdLastScoredPoint = Pr_GameRules.Pr_TeamUp.TeamID;

        }
        
        // Raises GameTeamWonMatchPrevious at once, without the delay CommitSetPointToTeam uses.
        InvokeEvent(En_EventsNames.GameTeamWonMatchPrevious, null, this);
        
    }
}
