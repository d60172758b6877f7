using System;
using UnityEngine;

[Serializable]
public class GameRulesSetHistoryEntry
{
    public GameRulesSetHistoryEntry()
    {
    }

    /// <summary>
    /// Note the argument order: the points of the winning team come before the points of the losing
    /// team.
    /// </summary>
    public GameRulesSetHistoryEntry(int vrpSetNumber, int vrpTeamWonId, int vrpPointsTeamWon, int vrpPointsTeamLose)
    {
        Pr_SetNumber = vrpSetNumber;
        Pr_TeamIdWonSet = vrpTeamWonId;
        Pr_PointsTeamLose = vrpPointsTeamLose;
        Pr_PointsTeamWon = vrpPointsTeamWon;
    }

    /// <summary>
    /// Numer Seta
    /// </summary>
    public int Pr_SetNumber { get; set; }

    /// <summary>
    /// Liczba punktów zdobyta przez drużynę, która wygrała set
    /// </summary>
    public int Pr_PointsTeamWon { get; set; }

    /// <summary>
    /// Uzyskany wynik przez drużynę, która nie wygrała set.
    /// </summary>
    public int Pr_PointsTeamLose { get; set; }

    /// <summary>
    /// Reprezentuje id team, który wygrał dany set
    /// </summary>
    public int Pr_TeamIdWonSet { get; set; }
    
}
