/*
 * Records the scores of one played match between two team ids. GetScoreForTeam returns the score
 * on that team's side and throws when neither id is in the match. FindMatch accepts the pair in
 * either order.
 */
using System;

public class MatchPlayed
{
    public int Pr_TeamAId { get; set; }

    public int Pr_TeamBId { get; set; }

    public int Pr_TeamAScore { get; set; }

    public int Pr_TeamBScore { get; set; }

    public int GetScoreForTeam(int vrpTeamId) 
    {
        if (Pr_TeamAId != vrpTeamId && Pr_TeamBId != vrpTeamId)
            throw new Exception("W tym meczu brak teamu o podanym ID!");

        // When both sides share the same id, team A's score is returned.
        if (Pr_TeamAId == vrpTeamId)
            return Pr_TeamAScore;
        else
            return Pr_TeamBScore;
    }

    public bool FindMatch(int vrpTeamAId, int vrpTeamBId) 
    {
        if(vrpTeamAId == Pr_TeamAId && vrpTeamBId == Pr_TeamBId)
        {
            return true;
        }
        else if(vrpTeamBId == Pr_TeamAId && vrpTeamAId == Pr_TeamBId)
        {
            return true;
        }
        return false;
    }
}
