/*
 * Holds the two team ids and scores of one played match. It looks up a team's score, and throws if
 * that team did not play. It also tests whether the match was between two given teams in either
 * order; for a match with TeamAId 3 and TeamBId 7, FindMatch(7, 3) returns true.
 */
using System;

namespace Match
{
    public class MatchPlayed
    {
        public int TeamAId { get; set; }
        public int TeamBId { get; set; }
        public int TeamAScore { get; set; }
        public int TeamBScore { get; set; }

        public MatchPlayed()
        {
        }

        public MatchPlayed(int teamAId, int teamBId, int teamAScore, int teamBScore)
        {
            TeamAId = teamAId;
            TeamBId = teamBId;
            TeamAScore = teamAScore;
            TeamBScore = teamBScore;
        }

        public int GetScoreForTeam(int teamId)
        {
            if (TeamAId != teamId && TeamBId != teamId)
            {
                throw new Exception("There is no such team in this match.");
            }

            // If both ids equal teamId, TeamAScore is returned.
            return teamId == TeamAId ? TeamAScore : TeamBScore;
        }

        public bool FindMatch(int teamAId, int teamBId)
        {
            return (teamAId == TeamAId && teamBId == TeamBId) || (teamBId == TeamAId && teamAId == TeamBId);
        }
    }
}
