/*
 * Ranks two teams of one group for a standings sort, returning -1 when the first argument should
 * be placed higher. Criteria are tried in order, and each decides only on a strict difference:
 * more matches won, more points, higher set ratio, higher small-points ratio, then the result of
 * the completed match between the two teams in Pr_Group, and finally the lower team id. Pr_Group
 * must be set before Compare runs, because the mutual match is looked up on every call.
 */
using System.Collections;
using System.Collections.Generic;

public class LEVP2017Comparer : IComparer<TournamentGroupTeamInfo>
{
    public LEVP2017Comparer(TournamentGroupSaved vrpGroup)
    {
        Pr_Group = vrpGroup;
    }

    public TournamentGroupSaved Pr_Group { get; set; }

    public int Compare(TournamentGroupTeamInfo vrpTeamFirstInfo, TournamentGroupTeamInfo vrpTeamSecondInfo)
    {
        TournamentMatchDaySaved vrlMatchDay = Pr_Group.GetMatchByParticipants(vrpTeamFirstInfo.Pr_TeamId, vrpTeamSecondInfo.Pr_TeamId);
        if (vrpTeamFirstInfo.Pr_MatchesWon > vrpTeamSecondInfo.Pr_MatchesWon)
        {
            return -1;
        }
        else if (vrpTeamFirstInfo.Pr_MatchesWon < vrpTeamSecondInfo.Pr_MatchesWon)
        {
            return 1;
        }
        else if (vrpTeamFirstInfo.Pr_Points > vrpTeamSecondInfo.Pr_Points)
        {
            return -1;
        }
        else if (vrpTeamFirstInfo.Pr_Points < vrpTeamSecondInfo.Pr_Points)
        {
            return 1;
        }
        else if (vrpTeamFirstInfo.Pr_SetsRatio > vrpTeamSecondInfo.Pr_SetsRatio)
        {
            return -1;
        }
        else if (vrpTeamFirstInfo.Pr_SetsRatio < vrpTeamSecondInfo.Pr_SetsRatio)
        {
            return 1;
        }
        else if (vrpTeamFirstInfo.Pr_SmallPointsRatio > vrpTeamSecondInfo.Pr_SmallPointsRatio)
        {
            return -1;
        }
        else if (vrpTeamFirstInfo.Pr_SmallPointsRatio < vrpTeamSecondInfo.Pr_SmallPointsRatio)
        {
            return 1;
        }
        else if (vrlMatchDay != null && vrlMatchDay.Pr_MatchCompleted)
        {
            // Compares the winner flag with whether the first argument is the match's first team.
            // If the match's first team won and the first argument is that team, true == true
            // gives -1. If the first argument is the match's second team, true == false gives 1.
            if (vrlMatchDay.Pr_TeamFirstWon == (vrlMatchDay.Pr_TeamFirstId == vrpTeamFirstInfo.Pr_TeamId))
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }
        else
        {
            if (vrpTeamFirstInfo.Pr_TeamId > vrpTeamSecondInfo.Pr_TeamId)
            {
                return 1;
            }
            else if (vrpTeamFirstInfo.Pr_TeamId < vrpTeamSecondInfo.Pr_TeamId)
            {
                return -1;
            }
        }

        return 0;
    }
}
