/*
 * A knockout fixture slot that names its teams by group and finishing position instead of by id.
 * GetMatchParticipant resolves them against the tournament's current participants: it takes that
 * group's participants, sorts them by TournamentParticipant's own ordering, and reads the given
 * position. An empty group name yields -1. The slot never reports an open match.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayoffsMatchDay : I_PhaseMatch
{
    public int Pr_MatchId { get; set; }

    public int Pr_StadiumId { get; set; }

    public string Pr_TeamAGroup { internal get; set; }

    public string Pr_TeamBGroup { internal get; set; }

    /// <summary>
    /// Zero-based index into the sorted group list, so 0 is the first participant after sorting.
    /// </summary>
    public int Pr_TeamAScoreGroupPosition { internal get; set; }

    public int Pr_TeamBScoreGroupPosition { internal get; set; }

    public string Pr_City { internal get; set; }

    public void GetMatchParticipant(I_Tournament vrpTournament, out int vrpTeamAId, out int vrpTeamBId, out int vrpMatchId) 
    {
        // Depends on the participants the group stage registered. With no entry for the group, or
        // too few, the index read throws.
        List<TournamentParticipant> vrlPlayoffParticipants = vrpTournament.GetTournamentParticipants();

        if (!string.IsNullOrEmpty(Pr_TeamAGroup))
        {
            List<TournamentParticipant> vrlGroupParticipants = TournamentParticipant.GetTournamentParticipantForGroupId(vrlPlayoffParticipants, Pr_TeamAGroup);
            vrlGroupParticipants.Sort();
            vrpTeamAId = vrlGroupParticipants[Pr_TeamAScoreGroupPosition].Pr_TeamId;
        }
        else
            vrpTeamAId = -1;

        if (!string.IsNullOrEmpty(Pr_TeamBGroup))
        {
            List<TournamentParticipant> vrlGroupParticipants = TournamentParticipant.GetTournamentParticipantForGroupId(vrlPlayoffParticipants, Pr_TeamBGroup);
            vrlGroupParticipants.Sort();
            vrpTeamBId = vrlGroupParticipants[Pr_TeamBScoreGroupPosition].Pr_TeamId;
        }
        else
            vrpTeamBId = -1;

        vrpMatchId = Pr_MatchId;
    }

    public int GetMatchId() 
    {
        return Pr_MatchId;
    }

    public string GetCity() 
    {
        return Pr_City;
    }

    public bool IsOpenMatch() 
    {
        return false;
    }

    public int GetStadiumId()
    {
        return Pr_StadiumId;
    }
}
