/*
 * Ranks two teams' group standings for sorting, with a negative result putting the first team
 * higher. The tests run in order: more matches won, then more points, then higher sets ratio, then
 * higher small-points ratio. A tie on all of these goes to the winner of the two teams' completed
 * match in the saved group. If that match is not completed, the lower TeamId comes first. The same
 * team compared with itself gives 0.
 */
using System.Collections.Generic;
using Saveable;
using TeamsAndContenders.Single;

namespace Tournament
{
    public class LEVP2017Comparer : IComparer<TournamentGroupTeamInfo>
    {
        public TournamentGroupSaved Group { get; set; }

        public LEVP2017Comparer(TournamentGroupSaved vrpGroup)
        {
            Group = vrpGroup;
        }

        public int Compare(TournamentGroupTeamInfo firstTeamInfo, TournamentGroupTeamInfo secondTeamInfo)
        {
            TournamentMatchDaySaved vrpMatch = Group.GetMatchByParticipants(firstTeamInfo.TeamId, secondTeamInfo.TeamId);

            if (firstTeamInfo.TeamId == secondTeamInfo.TeamId){ return 0; }

            if (firstTeamInfo.MatchesWon > secondTeamInfo.MatchesWon){ return -1; }
            if (firstTeamInfo.MatchesWon < secondTeamInfo.MatchesWon){ return 1; }

            if (firstTeamInfo.Points > secondTeamInfo.Points){ return -1; }
            if (firstTeamInfo.Points < secondTeamInfo.Points ){ return 1; }

            if (firstTeamInfo.SetsRatio > secondTeamInfo.SetsRatio ){ return -1; }
            if (firstTeamInfo.SetsRatio < secondTeamInfo.SetsRatio ){ return 1; }

            if (firstTeamInfo.SmallPointsRatio > secondTeamInfo.SmallPointsRatio) { return -1; }
            if (firstTeamInfo.SmallPointsRatio < secondTeamInfo.SmallPointsRatio) { return 1; }

            // Example: two teams equal on all four figures where the first beat the second gives
            // -1. If the match is completed but IsTheWinner is false for both teams, the result
            // falls through to 0.
            if (vrpMatch != null && vrpMatch.MatchCompleted)
            {
                if (vrpMatch.IsTheWinner(firstTeamInfo.TeamId)){ return -1;}
                else if (vrpMatch.IsTheWinner(secondTeamInfo.TeamId)){ return 1;}
            }
			else
            {
                if (firstTeamInfo.TeamId > secondTeamInfo.TeamId){ return 1;}
                if (firstTeamInfo.TeamId < secondTeamInfo.TeamId){ return -1;}
            }
            return 0;
        }
    }
}
