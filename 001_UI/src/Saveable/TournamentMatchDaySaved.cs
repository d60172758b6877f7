/*
 * Stores the outcome of one match between two teams: the set history, contender details, team ids,
 * the winner flag and a completion flag. Set counts and the display score are derived from Sets by
 * team id. Results come in either from a finished game's data through FillAfterMatchEnded, or by
 * copying another saved match through FillWithOtherMatchDaySaved. That other match may list the
 * teams in reverse order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Saveable
{
	[XmlRoot("TournamentMatchDaySaved")]
	public class TournamentMatchDaySaved
	{
        [XmlArray("SetHistory"), XmlArrayItem("GameRulesSetHistoryEntryNew", typeof(GameRulesSetHistoryEntry))]
        public List<GameRulesSetHistoryEntry> Sets { get; set; }

        [XmlArray("PlayersInfo"), XmlArrayItem("GameSavePlayersInfo", typeof(GameSaveContenderInfo))]
        public List<GameSaveContenderInfo> ContendersInfo { get; set; }

        [XmlElement("match_id")]
        public int MatchId { get; set; }

        [XmlElement("team_first_id")]
        public int FirstTeamId { get; set; }

        [XmlElement("team_second_id")]
        public int SecondTeamId { get; set; }

        [XmlElement("team_first_won")]
        public bool FirstTeamWon { get; set; }

        [XmlElement("match_completed")]
        public bool MatchCompleted { get; set; }

        [XmlIgnore]
        public int FirstTeamWonSetsCount
        {
            get
            {
                // Counts by team id, so a set won by neither listed team counts toward neither
                // total.
                return Sets.FindAll(s => s.TeamIdWonSet == FirstTeamId).Count;
            }
        }

        [XmlIgnore]
        public int SecondTeamWonSetsCount
        {
            get
            {
                return Sets.FindAll(s => s.TeamIdWonSet == SecondTeamId).Count;
            }
        }

        public TournamentMatchDaySaved()
        {
            Sets = new List<GameRulesSetHistoryEntry>();
            ContendersInfo = new List<GameSaveContenderInfo>();
            // -1 marks an unassigned team, so IsTeamInvolved stays false for any id other than -1
            // until the ids are set.
            FirstTeamId = -1;
            SecondTeamId = -1;
        }

        public string GetDisplayScore(string separator = ":", string matchNotPlayedString = "VS")
        {
            // A completed match with 3 and 1 sets won shows "3 : 1" with the default separator. An
            // unfinished match shows the placeholder text whatever Sets holds.
            return MatchCompleted ? $"{FirstTeamWonSetsCount} {separator} {SecondTeamWonSetsCount}" : matchNotPlayedString;
        }

        public override string ToString()
        {
            return GetDisplayScore();
        }

        public bool IsTeamInvolved(int teamId)
        {
            return FirstTeamId == teamId || SecondTeamId == teamId;
        }

        public bool IsTheWinner(int teamId)
        {
            // Requires the match to be completed and the team to be in it. With FirstTeamWon true,
            // only FirstTeamId wins, and an id outside the match is never the winner.
            return MatchCompleted && IsTeamInvolved(teamId) && ((FirstTeamWon && teamId == FirstTeamId) || (!FirstTeamWon && teamId == SecondTeamId));
        }

        public void FillAfterMatchEnded(GameSaveMatchData matchData)
        {
            // Takes the same list object as the match data, so later changes to either list show
            // in both.
            Sets = matchData.RulesPoints.SetsHistory;

            // ContendersInfo is rebuilt rather than appended to, so calling this twice does not
            // duplicate contenders. Up-team entries come before down-team entries.
            ContendersInfo = new List<GameSaveContenderInfo>();
            ContendersInfo.AddRange(matchData.TeamUpInfo.Contenders);
            ContendersInfo.AddRange(matchData.TeamDownInfo.Contenders);
        }

        public void FillWithOtherMatchDaySaved(TournamentMatchDaySaved saved)
        {
            Sets = saved.Sets;
            MatchCompleted = true;

            // Same team order: the contenders are copied into a new list, and the winner flag is
            // carried over unchanged.
            if (FirstTeamId == saved.FirstTeamId)
            {
                ContendersInfo = new List<GameSaveContenderInfo>(saved.ContendersInfo);
                FirstTeamWon = saved.FirstTeamWon;
                return;
            }

            // Reversed team order: the other record's second-team contenders go first, and the
            // winner flag is flipped so it still names the right team. Contenders whose team id
            // matches neither team are dropped. Sets is shared unchanged, because the per-team set
            // counts are worked out by team id.
            ContendersInfo = new List<GameSaveContenderInfo>();
            var teamUpInfo = saved.ContendersInfo.Select(t => t).Where(t => t.TeamId == saved.FirstTeamId);
            var teamDownInfo = saved.ContendersInfo.Select(t => t).Where(t => t.TeamId == saved.SecondTeamId);
            ContendersInfo.AddRange(teamDownInfo);
            ContendersInfo.AddRange(teamUpInfo);
            FirstTeamWon = !saved.FirstTeamWon;
        }
    }
}
