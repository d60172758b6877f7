/*
 * Builds and tracks a tournament's group-stage fixtures. MakeNextStageMatches chooses random or
 * official grouping. Both split the team list into consecutive blocks of GetTeamsOnGroup teams and
 * label each block with a group name. They build each block's matches from the tournament
 * schedule, sort all matches into one list, and register every team with its group id on the
 * tournament. That list is then shared through GetMatchesList, save and load, and UpdateMatch.
 * Group names are fixed at construction, so the tournament's group count must already be known
 * then.
 */
using UnityEngine;
using System.Collections.Generic;
using ListExt;
using System.Linq;
using System;

public class GroupPhase : I_TournamentPhase
{
    /// <summary>
    /// Current group matches. This stays null until MakeNextStageMatches or LoadState assigns it,
    /// so iterating it in IsPhaseFinished before then throws.
    /// </summary>
    private List<TournamentMatch> vrcGroupMatches;
    /// <summary>
    /// Shared tournament: read for counts, teams and schedule, and written through
    /// SetTournamentParticipants.
    /// </summary>
    private I_Tournament vrcTournament; 

    /// <summary>
    /// Group names indexed by group number, so it needs at least GetGroupCount entries.
    /// </summary>
    private string[] vrcGroups;

    /// <summary>
    /// Picks shuffled grouping when true and official grouping when false; it stays false with the
    /// one-argument constructor.
    /// </summary>
    private bool vrcRandomTournament;

    public GroupPhase(I_Tournament vrpTournament) 
    {
        vrcTournament = vrpTournament;
        CreateGroups();
    }

    /// <summary>
    /// Chains to the base constructor first, so the group names exist before the mode flag is set.
    /// </summary>
    public GroupPhase(I_Tournament vrpTournament, bool vrpRandomTournament)
        : this(vrpTournament)
    {
        vrcRandomTournament = vrpRandomTournament;
    }


    private void CreateGroups()
    {
        vrcGroups = GameHelper.GetGroupNames(vrcTournament.GetGroupCount());
    }

    /// <summary>
    /// Shuffles a new list holding the tournament's teams, so the tournament's own list order is
    /// untouched. Only the first groupCount times teamsInGroup shuffled teams are used, for example
    /// 16 of them for 4 groups of 4.
    /// </summary>
    public List<TournamentMatch> MakeRandomGroup()
    {
        List<TournamentParticipant> vcrNewParticipantsList = new List<TournamentParticipant>();

        List<TournamentMatch> vrcGroupMatches = new List<TournamentMatch>();

        int vrlGroupCount = vrcTournament.GetGroupCount();
        int vrlTeamsInGroup = vrcTournament.GetTeamsOnGroup();
        int vrlHowManyTeams = vrlGroupCount * vrlTeamsInGroup;

        List<Team> tempTeamsList = new List<Team>(vrcTournament.GetTournamentTeams());
        tempTeamsList.Shuffle<Team>();


        string vrlGroupId = string.Empty;

        int vrlGroupNumberForId = 0;

        for (int i = 0; i < vrlGroupCount * vrlTeamsInGroup; i++)
        {
            // At the first team of each block, this switches the current group and builds that
            // block's matches. For example, with 4 per group, i = 4 selects group index 1, and i =
            // 5 to 7 keep it.
            if (i % vrlTeamsInGroup == 0)
            {
                vrlGroupNumberForId = i / vrlTeamsInGroup;
                vrlGroupId = vrcGroups[vrlGroupNumberForId];
                List<Team> vrlTeamsOnGroup = tempTeamsList.GetRange(i, vrlTeamsInGroup);
                vrcGroupMatches.AddRange(CreateRandomMatchesForGroup(vrlTeamsOnGroup, vrlGroupId));
            }

            Team vrlTeam = tempTeamsList[i];

            vcrNewParticipantsList.Add(new TournamentParticipant(vrlTeam.Pr_TeamId, vrlGroupId));
        }

        // Uses TournamentMatch's default ordering to interleave the matches of all groups.
        vrcGroupMatches.Sort();
        

        // Replaces the tournament's participants. Later playoff slots look teams up by these group
        // ids.
        vrcTournament.SetTournamentParticipants(vcrNewParticipantsList);

        return vrcGroupMatches;
    }

    /// <summary>
    /// Same block and group layout as MakeRandomGroup, but without shuffling. The tournament's team
    /// list must already be ordered group by group, because each block is matched against the
    /// schedule's stored team ids.
    /// </summary>
    public List<TournamentMatch> MakeOfficialGroup()
    { 
        List<TournamentParticipant> vcrNewParticipantsList = new List<TournamentParticipant>();

        List<TournamentMatch> vrcGroupMatches = new List<TournamentMatch>();

        int vrlGroupCount = vrcTournament.GetGroupCount();
        int vrlTeamsOnGroup = vrcTournament.GetTeamsOnGroup();
        int vrlHowManyTeams = vrlGroupCount * vrlTeamsOnGroup;

        List<Team> vrcAllTournamentTeamList = vrcTournament.GetTournamentTeams();

        string vrpGroupId = string.Empty;

        int vrlGroupNumberForId = 0;

        for (int i = 0; i < vrlHowManyTeams; i++)
        {
            if (i % vrlTeamsOnGroup == 0)
            {
                vrlGroupNumberForId = i / vrlTeamsOnGroup;
                vrpGroupId = vrcGroups[vrlGroupNumberForId];
                List<Team> vrlTeamsOnGroup2 = vrcAllTournamentTeamList.GetRange(i, vrlTeamsOnGroup);
                vrcGroupMatches.AddRange(CreateOfficialMatchesOnGroup(vrlTeamsOnGroup2, vrpGroupId));
            }

            Team vrlTeam = vrcAllTournamentTeamList[i];

            vcrNewParticipantsList.Add(new TournamentParticipant(vrlTeam.Pr_TeamId, vrpGroupId));
        }

        vrcGroupMatches.Sort();
        
        vrcTournament.SetTournamentParticipants(vcrNewParticipantsList);

        return vrcGroupMatches;
    }

    /// <summary>
    /// Round robin by rotating every team except the first around a fixed team. For 4 teams T0 to
    /// T3, the rotation list is [T2, T3, T1]. Day 0 gives T2-T0 and T3-T1, day 1 gives T3-T0 and
    /// T1-T2, and day 2 gives T1-T0 and T2-T3, so every pair meets once. This full coverage holds
    /// for even group sizes.
    /// </summary>
    private List<TournamentMatch> CreateRandomMatchesForGroup(List<Team> vrpTeamsOnGroup, string vrpGroupId) 
    {
        List<TournamentMatch> vrlMatches = new List<TournamentMatch>();

        int vrlNumberOfDays = vrpTeamsOnGroup.Count - 1;
        int vrlMatchesOnDay = vrpTeamsOnGroup.Count / 2;

        List<Team> vrlTempList = new List<Team>();
        // The rotation list is the second half of the group followed by the first half, minus the
        // fixed team, in reverse order.
        vrlTempList.AddRange(vrpTeamsOnGroup.Skip(vrlMatchesOnDay).Take(vrlMatchesOnDay));
        vrlTempList.AddRange(vrpTeamsOnGroup.Skip(1).Take(vrlMatchesOnDay - 1).ToArray().Reverse());
    
        int vrlTempListCount = vrlTempList.Count;

        for (int i = 0; i < vrlNumberOfDays; i++)
        {
            // Fixed team index 0 always plays the rotating team at position i, as team B in slot
            // 0.
            int vrlCheckedListIndex = i % vrlTempListCount;

            // The schedule's day i for this group supplies id, city, stadium, open flag and time
            // for each slot j. Its stored team ids are not used here.
            MatchDay vrlMatchDay = vrcTournament.GetTournamentSchedule().GetMatchDay(vrpGroupId, i, En_TournamentPhase.Group);

            int vrlMatchId = vrlMatchDay.GetMatchId(0);
            string vrlCity = vrlMatchDay.GetCity(0);
            int vrlStadiumId = vrlMatchDay.GetStadiumId(0);
            bool vrlOpenMatch = vrlMatchDay.IsOpenMatch(0);

            vrlMatches.Add(CreateMatch(vrlTempList[vrlCheckedListIndex], vrpTeamsOnGroup[0], vrlMatchId, vrlMatchDay.GetMatchDateTime(0), vrlCity, vrlOpenMatch, vrlStadiumId));
            for (int j = 1; j < vrlMatchesOnDay; j++)
            {
                // Slot j pairs positions that lie j steps up and j steps down from i around the
                // circle. Using modulo keeps both positions inside the list.
                int vrlSecondIndexOfUpTeam = (i + j) % vrlTempListCount;
                int vrlSecondIndexOfDownTeam = (i + vrlTempListCount - j) % vrlTempListCount;

                vrlMatchId = vrlMatchDay.GetMatchId(j);
                vrlCity = vrlMatchDay.GetCity(j);
                vrlStadiumId = vrlMatchDay.GetStadiumId(j);
                vrlOpenMatch = vrlMatchDay.IsOpenMatch(j);

                vrlMatches.Add(CreateMatch(vrlTempList[vrlSecondIndexOfUpTeam], vrlTempList[vrlSecondIndexOfDownTeam], vrlMatchId, vrlMatchDay.GetMatchDateTime(j), vrlCity, vrlOpenMatch, vrlStadiumId));
            }
            
        }
        return vrlMatches;
    }

    /// <summary>
    /// Official pairing reads both team ids from each schedule slot and resolves them only among
    /// this group's teams. Day i must offer at least Count / 2 slots.
    /// </summary>
    private List<TournamentMatch> CreateOfficialMatchesOnGroup(List<Team> vrpTeamsOnGroup, string vrpGroupId) 
    {
        List<TournamentMatch> vrlMatches = new List<TournamentMatch>();

        int vrlNumberOfDays = vrpTeamsOnGroup.Count - 1;
        int vrlMatchesOnDay = vrpTeamsOnGroup.Count / 2;

        for (int i = 0; i < vrlNumberOfDays; i++)
        {
            for (int j = 0; j < vrlMatchesOnDay; j++)
            {
                // Fetched for every slot, but it is the same day i for every j.
                MatchDay vrlMatchDay = vrcTournament.GetTournamentSchedule().GetMatchDay(vrpGroupId, i, En_TournamentPhase.Group);

                int vrlTeamAId = 0;
                int vrlTeamBId = 0;
                int vrlMatchId = 0;

                string vrlCity = string.Empty;
                int vrlStadiumId = 0;

                bool vrlOpenMatch = false;

                vrlMatchDay.GetMatchParticipants(vrcTournament, j, out vrlTeamAId, out vrlTeamBId, out vrlMatchId);

                vrlCity = vrlMatchDay.GetCity(j);
                vrlOpenMatch = vrlMatchDay.IsOpenMatch(j);
                vrlStadiumId = vrlMatchDay.GetStadiumId(j);

                Team vrlHomeTeam = Team.FindTeamById(vrpTeamsOnGroup, vrlTeamAId);
                Team vrlOutTeam = Team.FindTeamById(vrpTeamsOnGroup, vrlTeamBId); ;

                vrlMatches.Add(CreateMatch(vrlHomeTeam, vrlOutTeam, vrlMatchId, vrlMatchDay.GetMatchDateTime(j), vrlCity, vrlOpenMatch, vrlStadiumId));
            }
        }
        return vrlMatches;
    }

    /// <summary>
    /// Copies the slot data into a fresh match. Result fields keep TournamentMatch's defaults.
    /// </summary>
    private TournamentMatch CreateMatch(Team vrpTeamA, Team vrpTeamB, int vrpMatchId, DateTime vrpMatchDate, string vrpCity, bool vrpOpenMatch, int vrpStadiumId)
    {
        TournamentMatch vrlTournamentMatch = new TournamentMatch();
        vrlTournamentMatch.Pr_TeamA = vrpTeamA;
        vrlTournamentMatch.Pr_TeamB = vrpTeamB;

        vrlTournamentMatch.Pr_MatchId = vrpMatchId;
        vrlTournamentMatch.Pr_MatchDate = vrpMatchDate;
        vrlTournamentMatch.Pr_City = vrpCity;
        vrlTournamentMatch.Pr_OpenMatch = vrpOpenMatch;
        vrlTournamentMatch.Pr_StadiumId = vrpStadiumId;

        return vrlTournamentMatch;
    }

    #region I_TournamentPhase members
    public List<TournamentMatch> GetMatchesList() 
    {
        return vrcGroupMatches;
    }

    /// <summary>
    /// Returns true only when every match has ended, which includes an empty list.
    /// </summary>
    public bool IsPhaseFinished() 
    {
        foreach (TournamentMatch vrlMatch in vrcGroupMatches)
        {
            if (!vrlMatch.IsMatchEnded())
                return false;
        }

        return true;
    }

    /// <summary>
    /// Rebuilds the whole match list and re-registers the participants on the tournament.
    /// </summary>
    public void MakeNextStageMatches() 
    {
        if (vrcRandomTournament)
            vrcGroupMatches = MakeRandomGroup();
        else
            vrcGroupMatches = MakeOfficialGroup();
    }

    /// <summary>
    /// Restores the matches and the mode only. Group names stay as built by the constructor.
    /// </summary>
    public void LoadState(GameStateData vrpState) 
    {
        vrcGroupMatches = vrpState.Pr_MatchesList;
        vrcRandomTournament = vrpState.Pr_RandomTournament;
    }

    public void SaveState(ref GameStateData vrpState) 
    {
        vrpState.Pr_MatchesList = vrcGroupMatches;
        vrpState.Pr_RandomTournament = vrcRandomTournament;
    }
    #endregion

    /// <summary>
    /// Replaces the first match with the same match id. An id that is not found is ignored.
    /// </summary>
    public void UpdateMatch(TournamentMatch vrpMatch)
    {
        TournamentMatch vrlMatch = vrcGroupMatches.Find(x => x.Pr_MatchId == vrpMatch.Pr_MatchId);
        if(vrlMatch != null)
        {
            int vrlIndex = vrcGroupMatches.IndexOf(vrlMatch);
            vrcGroupMatches[vrlIndex] = vrpMatch;
        }
    }

}
