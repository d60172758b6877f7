/*
 * Builds and tracks the knockout rounds. MakeNextStageMatches reads the tournament's current phase
 * and rebuilds the single match list. The first round takes both teams from schedule slots.
 * Quarterfinals pair a schedule-given team A with winners of first-round matches. Semifinals pair
 * winners of consecutive quarterfinals, and the final day holds the semifinal losers' match
 * followed by the winners' match. Each round reads the previous round's list, so rounds must be
 * built in order, with results stored through UpdateMatch first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayoffsPhase : I_TournamentPhase
{
    private List<TournamentMatch> vrcPlayoffsMatches;
    private List<TournamentParticipant> vrcParticipantsList;

    private I_Tournament vrcTournament;

    public PlayoffsPhase(I_Tournament vrpTournament) 
    { 
        vrcTournament = vrpTournament;

        vrcPlayoffsMatches = new List<TournamentMatch>();
        vrcParticipantsList = new List<TournamentParticipant>();
    }

    #region I_TournamentPhase
    public List<TournamentMatch> GetMatchesList() 
    {
       return vrcPlayoffsMatches;
    }

    /// <summary>
    /// True when every match has ended, including an empty list before the first round.
    /// </summary>
    public bool IsPhaseFinished() 
    {
        foreach (TournamentMatch vrlMatch in vrcPlayoffsMatches)
        {
            if (!vrlMatch.IsMatchEnded())
                return false;
        }

        return true;
    }

    public void MakeNextStageMatches() 
    {
        // Phases not listed here leave the match list unchanged.
        switch (vrcTournament.GetCurrentPhase())
        { 
            case En_TournamentPhase.Playoffs:
                MakePlayoffsMatches();
                break;
            case En_TournamentPhase.Quarterfinals:
                MakeQuarterFinalsMatches();
                break;
            case En_TournamentPhase.Semifinals:
                MakeSemiFinalsMatches();
                break;
            case En_TournamentPhase.Final:
                MakeFinalsMatches();
                break;
        }
    }

    /// <summary>
    /// Needs at least two semifinal matches and two slots on final day 0. Slot 0 gets the losers,
    /// slot 1 the winners.
    /// </summary>
    private void MakeFinalsMatches()
    {
        // Keeps the semifinal list so its results stay readable while the new list is filled.
        List<TournamentMatch> vrlSemiFinalsMatches = vrcPlayoffsMatches; //Backup
        vrcPlayoffsMatches = new List<TournamentMatch>();

        I_TournamentPhase vrlStageDependenceLogic = vrcTournament.GetLastPhaseLogic();

        int vrlTeamAId = 0;
        int vrlTeamBId = 0;
        int vrlMatchId = 0;
        MatchDay vrlFinalMatch = vrcTournament.GetTournamentSchedule().GetMatchDay(string.Empty, 0, En_TournamentPhase.Final);
        DateTime vrlPlayoffsMatchDate = vrlFinalMatch.GetMatchDateTime(0);
        string vrlPlayoffsMatchCity = vrlFinalMatch.GetCity(0);
        int vrlStadiumId = vrlFinalMatch.GetStadiumId(0);

        // Only the match id is used from the slot; the team ids are replaced just below.
        vrlFinalMatch.GetMatchParticipants(vrcTournament, 0, out vrlTeamAId, out vrlTeamBId, out vrlMatchId);

        vrlTeamAId = vrlSemiFinalsMatches[0].GetLostTeamId();
        vrlTeamBId = vrlSemiFinalsMatches[1].GetLostTeamId();

        Team vrlTeamA = Team.FindTeamById(vrcTournament.GetTournamentTeams(), vrlTeamAId);
        Team vrlTeamB = Team.FindTeamById(vrcTournament.GetTournamentTeams(), vrlTeamBId);

        TournamentMatch vrlQuarterfinalsMatchDay = CreateMatch(vrlTeamA, vrlTeamB, vrlMatchId, vrlPlayoffsMatchDate, vrlPlayoffsMatchCity, vrlStadiumId);

        vrcPlayoffsMatches.Add(vrlQuarterfinalsMatchDay);

        vrlPlayoffsMatchDate = vrlFinalMatch.GetMatchDateTime(1);
        vrlPlayoffsMatchCity = vrlFinalMatch.GetCity(1);
        vrlStadiumId = vrlFinalMatch.GetStadiumId(1);

        vrlFinalMatch.GetMatchParticipants(vrcTournament, 1, out vrlTeamAId, out vrlTeamBId, out vrlMatchId);

        vrlTeamAId = vrlSemiFinalsMatches[0].GetWinTeamId();
        vrlTeamBId = vrlSemiFinalsMatches[1].GetWinTeamId();

        vrlTeamA = Team.FindTeamById(vrcTournament.GetTournamentTeams(), vrlTeamAId);
        vrlTeamB = Team.FindTeamById(vrcTournament.GetTournamentTeams(), vrlTeamBId);

        vrlQuarterfinalsMatchDay = CreateMatch(vrlTeamA, vrlTeamB, vrlMatchId, vrlPlayoffsMatchDate, vrlPlayoffsMatchCity, vrlStadiumId);

        vrcPlayoffsMatches.Add(vrlQuarterfinalsMatchDay);
    }

    /// <summary>
    /// Half as many semifinals as quarterfinals. With 4 quarterfinals, semifinal 0 takes the
    /// winners of matches 0 and 1, and semifinal 1 the winners of matches 2 and 3.
    /// </summary>
    private void MakeSemiFinalsMatches() 
    {
        List<TournamentMatch> vrlQuarterfinalsMatches = vrcPlayoffsMatches; //Backup
        vrcPlayoffsMatches = new List<TournamentMatch>();

        int vrpNumberOfMatchesOnSemifinals = vrlQuarterfinalsMatches.Count / 2;

        I_TournamentPhase vrlStageDependenceLogic = vrcTournament.GetLastPhaseLogic();

        for (int i = 0; i < vrpNumberOfMatchesOnSemifinals; i++)
        {
            // Every semifinal sits on semifinal day 0, with slot i giving its time, place and id.
            MatchDay vrlSemifinalsMatchDay = vrcTournament.GetTournamentSchedule().GetMatchDay(string.Empty, 0, En_TournamentPhase.Semifinals);

            int vrlTeamAId = 0;
            int vrlTeamBId = 0;
            int vrlMatchId = 0;
            DateTime vrlPlayoffsMatchDate = vrlSemifinalsMatchDay.GetMatchDateTime(i);
            string vrlPlayoffsMatchCity = vrlSemifinalsMatchDay.GetCity(i);
            int vrlStadiumId = vrlSemifinalsMatchDay.GetStadiumId(i);

            vrlSemifinalsMatchDay.GetMatchParticipants(vrcTournament, i, out vrlTeamAId, out vrlTeamBId, out vrlMatchId);

            vrlTeamAId = vrlQuarterfinalsMatches[2 * i].GetWinTeamId();
            vrlTeamBId = vrlQuarterfinalsMatches[2 * i + 1].GetWinTeamId();

            Team vrlTeamA = Team.FindTeamById(vrcTournament.GetTournamentTeams(), vrlTeamAId);
            Team vrlTeamB = Team.FindTeamById(vrcTournament.GetTournamentTeams(), vrlTeamBId);

            TournamentMatch vrlPlayoffsMatch = CreateMatch(vrlTeamA, vrlTeamB, vrlMatchId, vrlPlayoffsMatchDate, vrlPlayoffsMatchCity, vrlStadiumId);

            vrcPlayoffsMatches.Add(vrlPlayoffsMatch);
        }
    }

    /// <summary>
    /// One quarterfinal per group, each reading slot i of quarterfinal day 0. Team A comes from the
    /// slot, and team B is a winner from the previous round's list.
    /// </summary>
    private void MakeQuarterFinalsMatches() 
    {
        List<TournamentMatch> vrlPlayoffsMatches = vrcPlayoffsMatches; //Backup
        vrcPlayoffsMatches = new List<TournamentMatch>();

        int vrlNumberOfPlayoffsMatches = vrcTournament.GetGroupCount(); //Aktualnie poniewaz w sensie logiki tak jest.

        I_TournamentPhase vrlStageDependenceLogic = vrcTournament.GetLastPhaseLogic();

        int vrlIndexOfSomeMatch = 0;
        int vrlMiddlePoint = vrlNumberOfPlayoffsMatches / 2;

        for (int i = 0; i < vrlNumberOfPlayoffsMatches; i++) 
        {
            MatchDay vrlPlayoffsMatchDay = vrcTournament.GetTournamentSchedule().GetMatchDay(string.Empty, 0, En_TournamentPhase.Quarterfinals);

            int vrlTeamAId = 0;
            int vrlTeamBId = 0;
            int vrlMatchId = 0;
            DateTime vrlPlayoffsMatchDate = vrlPlayoffsMatchDay.GetMatchDateTime(i);
            string vrlPlayoffsMatchCity = vrlPlayoffsMatchDay.GetCity(i);
            int vrlStadiumId = vrlPlayoffsMatchDay.GetStadiumId(i);

            vrlPlayoffsMatchDay.GetMatchParticipants(vrcTournament, i, out vrlTeamAId, out vrlTeamBId, out vrlMatchId);

            //Musielismy konkretnie rzucic takie indexy, aby nie powstawaly jakies dziwne pary
            switch (i)
            {
                case 0:
                    vrlIndexOfSomeMatch = 2;
                    break;
                case 2:
                    vrlIndexOfSomeMatch = 0;
                    break;
                case 1:
                    vrlIndexOfSomeMatch = 3;
                    break;
                case 3:
                    vrlIndexOfSomeMatch = 1;
                    break;
            }

            vrlTeamBId = vrlPlayoffsMatches[vrlIndexOfSomeMatch].GetWinTeamId();

            Team vrlTeamA = Team.FindTeamById(vrcTournament.GetTournamentTeams(), vrlTeamAId);
            Team vrlTeamB = Team.FindTeamById(vrcTournament.GetTournamentTeams(), vrlTeamBId);

            TournamentMatch vrlPlayoffsMatch = CreateMatch(vrlTeamA, vrlTeamB, vrlMatchId, vrlPlayoffsMatchDate, vrlPlayoffsMatchCity, vrlStadiumId);

            vrcPlayoffsMatches.Add(vrlPlayoffsMatch);
        }
    }

    /// <summary>
    /// One first-round match per group, read from slot i of playoff day 0. Both team ids come from
    /// the slot. For PlayoffsMatchDay slots, that depends on the participants the group stage
    /// registered.
    /// </summary>
    private void MakePlayoffsMatches()
    {
        vrcPlayoffsMatches = new List<TournamentMatch>();

        int vrlNumberOfPlayoffsMatches = vrcTournament.GetGroupCount(); //Aktualnie poniewaz w sensie logiki tak jest.

        I_TournamentPhase vrlStageDependenceLogic = vrcTournament.GetLastPhaseLogic();
    
        for (int i = 0; i < vrlNumberOfPlayoffsMatches; i++)
        {
            MatchDay vrlPlayoffsMatchDay = vrcTournament.GetTournamentSchedule().GetMatchDay(string.Empty, 0, En_TournamentPhase.Playoffs);

            int vrlTeamAId = 0;
            int vrlTeamBId = 0;
            int vrlMatchId = 0;
            DateTime vrlPlayoffsMatchDate = vrlPlayoffsMatchDay.GetMatchDateTime(i);
            string vrlPlayoffsMatchCity = vrlPlayoffsMatchDay.GetCity(i);
            int vrlStadiumId = vrlPlayoffsMatchDay.GetStadiumId(i);

            vrlPlayoffsMatchDay.GetMatchParticipants(vrcTournament, i, out vrlTeamAId, out vrlTeamBId, out vrlMatchId);

            Team vrlTeamA = Team.FindTeamById(vrcTournament.GetTournamentTeams(), vrlTeamAId);
            Team vrlTeamB = Team.FindTeamById(vrcTournament.GetTournamentTeams(), vrlTeamBId);

            TournamentMatch vrlPlayoffsMatch = CreateMatch(vrlTeamA, vrlTeamB, vrlMatchId, vrlPlayoffsMatchDate, vrlPlayoffsMatchCity, vrlStadiumId);

            vrcPlayoffsMatches.Add(vrlPlayoffsMatch);
        }
    }
    #endregion


    #region Others
    private string PLAYOFFS_IDS = "playOffsIds";

    /// <summary>
    /// Unlike the group-stage version, this sets no open-match flag, so it keeps TournamentMatch's
    /// default.
    /// </summary>
    private TournamentMatch CreateMatch(Team vrpTeamA, Team vrpTeamB, int vrpMatchId, DateTime vrpMatchDate, string vrpCity, int vrpStadiumId) 
    {
        TournamentMatch vrlTournamentMatch = new TournamentMatch();
        vrlTournamentMatch.Pr_TeamA = vrpTeamA;
        vrlTournamentMatch.Pr_TeamB = vrpTeamB;

        vrlTournamentMatch.Pr_MatchId = vrpMatchId;
        vrlTournamentMatch.Pr_MatchDate = vrpMatchDate;
        vrlTournamentMatch.Pr_City = vrpCity;
        vrlTournamentMatch.Pr_StadiumId = vrpStadiumId;

        return vrlTournamentMatch;
    }
    #endregion


    #region I_TournamentPhase members
    /// <summary>
    /// Restores only the match list; the round being played is read from the tournament.
    /// </summary>
    public void LoadState(GameStateData vrpState)
    {
        vrcPlayoffsMatches = vrpState.Pr_MatchesList;
    }

    public void SaveState(ref GameStateData vrpState)
    {
        vrpState.Pr_MatchesList = vrcPlayoffsMatches;
    }
    #endregion

    /// <summary>
    /// Replaces the first match with the same id, ignoring unknown ids. The next round's winners
    /// and losers are read from these stored matches.
    /// </summary>
    public void UpdateMatch(TournamentMatch vrpMatch)
    {
        TournamentMatch vrlMatch = vrcPlayoffsMatches.Find(x => x.Pr_MatchId == vrpMatch.Pr_MatchId);
        if (vrlMatch != null)
        {
            int vrlIndex = vrcPlayoffsMatches.IndexOf(vrlMatch);
            vrcPlayoffsMatches[vrlIndex] = vrpMatch;
        }
    }
}
