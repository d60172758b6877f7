/*
 * Records a group's progress: per-team standings and the group's played or pending matches, saved
 * under the group id. Lookups by team or match id return the first entry in list order, or null.
 * The win and loss counters fall back to 0 for a team absent from TeamsInfo.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Saveable
{
	[XmlRoot("TournamentGroupTeamInfo")]
	public class TournamentGroupSaved
	{
        [XmlAttribute("group_id")]
        public int GroupId { get; set; }

        [XmlArray("TeamsInfo"), XmlArrayItem("TournamentGroupTeamInfo", typeof(TournamentGroupTeamInfo))]
        public List<TournamentGroupTeamInfo> TeamsInfo { get; set; }

        [XmlArray("Matches"), XmlArrayItem("TournamentMatchDaySaved", typeof(TournamentMatchDaySaved))]
        public List<TournamentMatchDaySaved> Matches { get; set; }

        [XmlIgnore]
        public List<TournamentGroupTeamInfo> GroupTeamsInfoSortedByPosEnding
        {
            get
            {
                // Builds a new list on every read, sorted ascending by PosEnding. LINQ orderby is
                // stable, so teams with equal positions keep their TeamsInfo order.
                return (from g in TeamsInfo orderby g.PosEnding select g).ToList();
            }
        }

        public TournamentGroupSaved()
        {
            TeamsInfo = new List<TournamentGroupTeamInfo>();
            Matches = new List<TournamentMatchDaySaved>();
        }

        public int GetMatchesWonByTeam(int teamId)
        {
            TournamentGroupTeamInfo teamInfo = GetGroupTeamInfoByTeamId(teamId);
            // A missing team yields 0 rather than an exception, so callers can add these counts
            // across groups without checking whether the team is in each one.
            return teamInfo?.MatchesWon ?? 0;
        }

        public int GetMatchesLostByTeam(int teamId)
        {
            TournamentGroupTeamInfo teamInfo = GetGroupTeamInfoByTeamId(teamId);
            return teamInfo?.MatchesLost ?? 0;
        }

        public TournamentMatchDaySaved GetMatchById(int matchId)
        {
            return Matches.Find(m => m.MatchId == matchId);
        }

        public TournamentMatchDaySaved GetMatchByParticipants(int firstTeamId, int secondTeamId)
        {
            // Matches either team order: for ids 4 and 7, a match stored as 7 vs 4 is found too.
            // If both ids are equal, the first match involving that team is returned.
            return Matches.Find(m => m.IsTeamInvolved(firstTeamId) && m.IsTeamInvolved(secondTeamId));
        }

        public TournamentGroupTeamInfo GetGroupTeamInfoByTeamId(int teamId)
        {
            return TeamsInfo.Find(m => m.TeamId == teamId);
        }
    }
}
