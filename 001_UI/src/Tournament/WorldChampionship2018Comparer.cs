/*
 * Orders tournament group teams for a standings table, best first. Teams are compared by matches
 * won, then points, then sets ratio, then small points ratio, a higher value ranking higher at
 * each step. On a full tie, a comparer built with a group uses the winner of the two teams'
 * completed match in that group; the parameterless one skips the match lookup and ranks the lower
 * starting position first.
 */
using System.Collections.Generic;
using Saveable;
namespace Tournament
{
    public class WorldChampionship2018Comparer : IComparer<TournamentGroupTeamInfo>
    {
        /// <summary>
        /// True only when built through the parameterless constructor; in that case Compare never
        /// reads Group.
        /// </summary>
        private readonly bool _differentGroups;

        public TournamentGroupSaved Group { get; set; }

        public WorldChampionship2018Comparer(TournamentGroupSaved group)
        {
            Group = group;
        }

        public WorldChampionship2018Comparer()
        {
            _differentGroups = true;
        }

        public int Compare(TournamentGroupTeamInfo firstTeamInfo, TournamentGroupTeamInfo secondTeamInfo)
        {
            // The match is looked up before the equal-id check, so Group must be set whenever
            // _differentGroups is false, even when a team is compared with itself.
            TournamentMatchDaySaved match = null;
            if (!_differentGroups)
            {
                match = Group.GetMatchByParticipants(firstTeamInfo.TeamId, secondTeamInfo.TeamId);
            }

            if (firstTeamInfo.TeamId == secondTeamInfo.TeamId)
            {
                return 0;
            }

            // Returning -1 places the first team earlier, so sorting yields a descending table: a
            // team with 5 wins sorts above one with 4.
            if (firstTeamInfo.MatchesWon > secondTeamInfo.MatchesWon)
            {
                return -1;
            }

            if (firstTeamInfo.MatchesWon < secondTeamInfo.MatchesWon)
            {
                return 1;
            }

            if (firstTeamInfo.Points > secondTeamInfo.Points)
            {
                return -1;
            }

            if (firstTeamInfo.Points < secondTeamInfo.Points)
            {
                return 1;
            }

            if (firstTeamInfo.SetsRatio > secondTeamInfo.SetsRatio)
            {
                return -1;
            }

            if (firstTeamInfo.SetsRatio < secondTeamInfo.SetsRatio)
            {
                return 1;
            }

            if (firstTeamInfo.SmallPointsRatio > secondTeamInfo.SmallPointsRatio)
            {
                return -1;
            }

            if (firstTeamInfo.SmallPointsRatio < secondTeamInfo.SmallPointsRatio)
            {
                return 1;
            }

            // When the match is missing or unfinished, the starting position decides instead.
            if (!_differentGroups && (match != null && match.MatchCompleted))
            {
                // If the completed match names neither team as winner, both checks fail and the
                // teams compare equal.
                if (match.IsTheWinner(firstTeamInfo.TeamId))
                {
                    return -1;
                }

                if (match.IsTheWinner(secondTeamInfo.TeamId))
                {
                    return 1;
                }
            }
            else
            {
                // Lower starting position ranks first, e.g. position 1 sorts before position 3.
                if (firstTeamInfo.PosStarting > secondTeamInfo.PosStarting)
                {
                    return 1;
                }

                if (firstTeamInfo.PosStarting < secondTeamInfo.PosStarting)
                {
                    return -1;
                }
            }

            return 0;
        }
    }
}
