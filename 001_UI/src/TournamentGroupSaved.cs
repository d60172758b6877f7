/*
 * Holds the XML-serialized state of one tournament group: a standings row for each team and the
 * saved matches between them. Every lookup scans its list linearly and returns the first hit, or
 * null when nothing matches. The win and loss counters return 0 for an unknown team instead.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

[XmlRootAttribute("TournamentGroupTeamInfo")]
public class TournamentGroupSaved
{
    public TournamentGroupSaved()
    {
        Pr_TeamsInfo = new List<TournamentGroupTeamInfo>();
        Pr_Matches = new List<TournamentMatchDaySaved>();
    }

    [XmlAttributeAttribute("group_id")]
    public int Pr_GroupId { get; set; }
    [XmlArray("TeamsInfo")]
    [XmlArrayItemAttribute("TournamentGroupTeamInfo", typeof(TournamentGroupTeamInfo))]
    public List<TournamentGroupTeamInfo> Pr_TeamsInfo { get; set; }
    [XmlArray("Matches"), XmlArrayItem("TournamentMatchDaySaved", typeof(TournamentMatchDaySaved))]
    public List<TournamentMatchDaySaved> Pr_Matches { get; set; }

    public int GetMatchesWonByTeam(long vrpTeamId)
    {
        TournamentGroupTeamInfo vrlInfo = GetGroupTeamInfoByTeamId(vrpTeamId);
        return vrlInfo == null ? 0 : vrlInfo.Pr_MatchesWon;
    }

    public int GetMatchesLostByTeam(long vrpTeamId)
    {
        TournamentGroupTeamInfo vrlInfo = GetGroupTeamInfoByTeamId(vrpTeamId);
        return vrlInfo == null ? 0 : vrlInfo.Pr_MatchesLost;
    }

    public TournamentMatchDaySaved GetMatchById(int vrpMatchId)
    {
        return Pr_Matches.Find(vrlMatch => vrlMatch.Pr_MatchId == vrpMatchId);
    }

    public TournamentMatchDaySaved GetMatchByParticipants(long vrpTeamFirstId, long vrpTeamSecondId)
    {
        // Finds the first match that lists both ids in either slot, so argument order does not
        // matter. Passing the same id twice matches any match of that team.
        return Pr_Matches.Find(vrlMatch => vrlMatch.IsContainsParticipant(vrpTeamFirstId) && vrlMatch.IsContainsParticipant(vrpTeamSecondId));
    }

    public TournamentGroupTeamInfo GetGroupTeamInfoByTeamId(long vrpTeamId)
    {
        return Pr_TeamsInfo.Find(vrlMatch => vrlMatch.Pr_TeamId == vrpTeamId);
    }

    public List<TournamentGroupTeamInfo> GetGroupTeamsInfoSortedByPosEnding()
    {
        // OrderBy is stable, so teams that share an ending position keep their list order. The
        // result is a new list and Pr_TeamsInfo is left unchanged.
        var vrlSorted = Pr_TeamsInfo.OrderBy(vrlGroupTeam => vrlGroupTeam.Pr_PosEnding);
        return vrlSorted.ToList();
    }
}
