/*
 * Ranks teams for a standings sort. It first compares more matches won, more points, higher set
 * ratio and higher small-points ratio, and each of these decides only on a strict difference.
 * Teams from the same group are then split by the winner of their completed mutual match.
 * Otherwise, including when no such match is found, the lower starting position ranks higher. The
 * parameterless constructor switches to cross-group mode, where Pr_Group stays null and is never
 * read.
 */
using System.Collections;
using System.Collections.Generic;

public class WorldChampionship2018Comparer : IComparer<TournamentGroupTeamInfo>
{
    private bool Pr_DifferentGroups = false;

    public WorldChampionship2018Comparer(TournamentGroupSaved vrpGroup)
    {
        Pr_Group = vrpGroup;
    }

    // Porównanie drużyn z dwóch różnych grup.
    public WorldChampionship2018Comparer()
    {
        Pr_DifferentGroups = true;
    }

    public TournamentGroupSaved Pr_Group { get; set; }

    public int Compare(TournamentGroupTeamInfo vrpTeamFirstInfo, TournamentGroupTeamInfo vrpTeamSecondInfo)
    {
        TournamentMatchDaySaved vrlMatchDay = null;
        if (!Pr_DifferentGroups)
        {
            vrlMatchDay = Pr_Group.GetMatchByParticipants(vrpTeamFirstInfo.Pr_TeamId, vrpTeamSecondInfo.Pr_TeamId);
        }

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
        else if (!Pr_DifferentGroups && vrlMatchDay != null && vrlMatchDay.Pr_MatchCompleted)
        {
            // The winner's id is the first or second team id, chosen by Pr_TeamFirstWon, and it is
            // compared with each argument. With A first, B second and Pr_TeamFirstWon false, B
            // won, so Compare(A, B) returns 1. If the winner matches neither argument, the method
            // falls through to 0 without checking starting positions.
            if ((vrlMatchDay.Pr_TeamFirstWon ? vrlMatchDay.Pr_TeamFirstId : vrlMatchDay.Pr_TeamSecondId) == vrpTeamFirstInfo.Pr_TeamId)
            {
                return -1;
            }
            else if ((vrlMatchDay.Pr_TeamFirstWon ? vrlMatchDay.Pr_TeamFirstId : vrlMatchDay.Pr_TeamSecondId) == vrpTeamSecondInfo.Pr_TeamId)
            {
                return 1;
            }
        }
        else
        {
            if (vrpTeamFirstInfo.Pr_PosStarting > vrpTeamSecondInfo.Pr_PosStarting)
            {
                return 1;
            }
            else if (vrpTeamFirstInfo.Pr_PosStarting < vrpTeamSecondInfo.Pr_PosStarting)
            {
                return -1;
            }
        }

        return 0;
    }
}
