using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using VolleyballChampionshipsMultiWebServiceProvider.Types;

namespace Saveable
{
    /// <summary>
    /// Saved to XML. A stage can hold matches directly, inside groups, or both, and the queries
    /// below merge the two sources.
    /// </summary>
    [XmlRoot("TournamentStageSaved")]
    public class TournamentStageSaved
    {
        [XmlAttribute("stage_id")]
        public int StageId { get; set; }

        [XmlAttribute("stage_completed")]
        public bool StageCompleted { get; set; }

        [XmlArray("Groups")]
        [XmlArrayItem("TournamentGroupSaved", typeof(TournamentGroupSaved))]
        public List<TournamentGroupSaved> Groups { get; set; }

        [XmlArray("Matches")]
        [XmlArrayItem("TournamentMatchDaySaved", typeof(TournamentMatchDaySaved))]
        public List<TournamentMatchDaySaved> Matches { get; set; }

        [XmlElement]
        public bool StageFilled { get; set; }

        /// <summary>
        /// The lists start empty, so a stage without groups or matches reports zero items.
        /// XmlSerializer calls this constructor before it fills the arrays.
        /// </summary>
        public TournamentStageSaved()
        {
            Groups = new List<TournamentGroupSaved>();
            Matches = new List<TournamentMatchDaySaved>();
        }

        /// <summary>
        /// Check if all matches in the stage are completed
        /// </summary>
        /// <returns>If completed</returns>
        public bool CheckIfStageCompleted()
        {
            var matches = GetAllMatchesInStage();
            matches = matches.FindAll(m => !m.MatchCompleted);
            // This also writes the result into StageCompleted, which GetAllTeamsFromPosition and
            // GetAllTeamsToPosition check before end-position lookups. A stage with no matches at
            // all counts as completed, because the count is 0.
            return (StageCompleted = matches.FindAll(m => !m.MatchCompleted).Count == 0); // bool is as false, as long as finds any match that is not finished            
        }
        
        /// <summary>
        /// Check if stage contains grups with info about matches
        /// </summary>
        [XmlIgnore]
        public bool ContainsGroups => Groups.Count != 0;

        /// <summary>
        /// Check if stage contains matches witch info
        /// </summary>
        [XmlIgnore]
        public bool ContainsMatches => Matches.Count != 0;

        /// <summary>
        /// Retrieve all groups sorted by GroupId field
        /// </summary>
        /// <returns>Sorted list of groups</returns>
        [XmlIgnore]
        public List<TournamentGroupSaved> GroupsSortedById => Groups
            .OrderBy(g => g.GroupId).ToList();

        /// <summary>
        /// Retrieve all matches sorted by MatchId field
        /// </summary>
        /// <returns>Sorted list of matches</returns>
        [XmlIgnore]
        public List<TournamentMatchDaySaved> MatchesSortedById => GetAllMatchesInStage()
            .OrderBy(m => m.MatchId).ToList();

        /// <summary>
        /// Check if stage even started (At least one match has been played)
        /// </summary>
        [XmlIgnore]
        public bool StageStarted => GetAllMatchesInStage().FindAll(m => m.MatchCompleted).Count != 0;

        /// <summary>
        /// Retrieves groups that contains given match.
        /// </summary>
        /// <param name="matchId">Match ID.</param>
        /// <returns>Group that contains given match,</returns>
        public TournamentGroupSaved GetGroupContainsMatch(int matchId)
        {
            // Returns the first group holding the match, or null if no group holds it.
            return Groups.Find(vrlGroup => vrlGroup.GetMatchById(matchId) != null);
        }

        public TournamentGroupSaved GetGroupContainsTeam(int teamId)
        {
            return Groups.Find(vrlGroup => vrlGroup.GetGroupTeamInfoByTeamId(teamId) != null);
        }

        /// <summary>
        /// Sums the wins from loose matches and from one group: the first group that lists the
        /// team. A team in no group adds 0 from groups.
        /// </summary>
        public int GetMatchesWonByTeam(int teamId)
        {
            var wonCount = 0;

            if (ContainsMatches)
            {
                wonCount = Matches.FindAll(m => m.IsTheWinner(teamId)).Count;
            }

            if (ContainsGroups)
            {
                wonCount += GetGroupContainsTeam(teamId)?.GetMatchesWonByTeam(teamId) ?? 0; //Using safe navigation operator to resolve null case
            }

            return wonCount;
        }
        public int GetMatchesLostByTeam(int teamId)
        {
            var lostCount = 0;

            if (ContainsMatches)
            {
                lostCount = Matches.FindAll(m => m.MatchCompleted && m.IsTeamInvolved(teamId) && !m.IsTheWinner(teamId)).Count;
            }

            if (ContainsGroups)
            {
                lostCount += GetGroupContainsTeam(teamId)?.GetMatchesLostByTeam(teamId) ?? 0; //Using safe navigation operator to resolve null case
            }

            return lostCount;
        }

        /// <summary>
        /// Loose matches come first, then each group's matches in group list order. Each call
        /// builds a new list, so callers can filter it without changing the saved lists.
        /// </summary>
        public List<TournamentMatchDaySaved> GetAllMatchesInStage()
        {
            var allMatches = new List<TournamentMatchDaySaved>();

            if (ContainsMatches)
            {
                allMatches.AddRange(Matches);
            }
            if (ContainsGroups)
            {
                foreach (var group in Groups)
                {
                    allMatches.AddRange(group.Matches);
                }
            }
            return allMatches;
        }
        /// <summary>
        /// Returns the first match with this id from the merged list, or null if there is none.
        /// </summary>
        public TournamentMatchDaySaved GetMatchById(int matchId)
        {
            return GetAllMatchesInStage().Find(m => m.MatchId == matchId);
        }

        /// <summary>
        /// Gives one entry per group, in group order. An entry is null when that group has no team
        /// at the position. With endPosition set, this throws unless StageCompleted is already
        /// true, for example after CheckIfStageCompleted.
        /// </summary>
        public List<TournamentGroupTeamInfo> GetAllTeamsFromPosition(int positionOnGroup, bool endPosition = true)
        {
            if (!StageCompleted && endPosition) //if specific position is required, check if tournament WAS COMPLETED
            {
                throw new Exception("Tournament phase wasn't completed - cannot retrieve teams with theirs end positions.");
            }

            var teamsFrom = new List<TournamentGroupTeamInfo>();

            foreach (var group in Groups)
            {
                teamsFrom.Add(group.TeamsInfo.Find(t => endPosition ? (t.PosEnding == positionOnGroup) : (t.PosStarting == positionOnGroup)));
            }
            return teamsFrom;
        }
        /// <summary>
        /// Takes every team whose position is less than or equal to positionOnGroup. For example, 2
        /// collects the teams at positions 2 and below from each group. It uses the same completion
        /// check as GetAllTeamsFromPosition.
        /// </summary>
        public List<TournamentGroupTeamInfo> GetAllTeamsToPosition(int positionOnGroup, bool endPosition = true)
        {
            var teamsTo = new List<TournamentGroupTeamInfo>();

            if (!StageCompleted && endPosition) //if specific position is required, check if tournament WAS COMPLETED
            {
                throw new Exception("Faza turnieju nie została ukończona - nie można pobrać teamów z ich końcowych pozycji w grupie.");
            }

            foreach (var group in Groups)
            {
                teamsTo.AddRange(group.TeamsInfo.FindAll(t => endPosition ? (t.PosEnding <= positionOnGroup) : (t.PosStarting <= positionOnGroup)));
            }
            return teamsTo;
        }
    }
}
