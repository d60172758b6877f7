/*
 * Sums one player's per-set counters into match totals. Each GetAll method walks every entry of
 * Pr_StatsInSet and adds one field; for example, serve wins of 3, 0 and 2 across three sets give
 * GetAllServeWin a result of 5.
 */
using UnityEngine;
using System.Xml.Serialization;

// Obiekt przechowujący statystyki zawodnika podczas meczu
// przechowuje informacje o każdym pojedyńczym secie
// i dodatkowo uwzględnia statystyki w każdej z możliwości zdobycia punktu
public class StatisticsData
{
    public StatisticsData()
    {

    }

    /// <summary>
    /// The constructor leaves this null, so it must be assigned before any GetAll call, because
    /// iterating a null array throws NullReferenceException. An empty array gives 0.
    /// </summary>
    public StatisticsSetData[] Pr_StatsInSet { get; set; }

    public int GetAllServeWin()
    {
        int vrpAllServeWin = 0;

        // Sets marked empty or not played are still added; their counters are zero unless
        // assigned.
        foreach (StatisticsSetData vrpData in Pr_StatsInSet)
        {
            vrpAllServeWin += vrpData.Pr_ServeWin;
        }

        return vrpAllServeWin;
    }

    public int GetAllAttackWin()
    {
        int vrpAllAttackWin = 0;

        foreach (StatisticsSetData vrpData in Pr_StatsInSet)
        {
            vrpAllAttackWin += vrpData.Pr_AttackWin;
        }

        return vrpAllAttackWin;
    }


    public int GetAllBlockWin()
    {
        int vrpAllBlockWin = 0;

        foreach (StatisticsSetData vrpData in Pr_StatsInSet)
        {
            vrpAllBlockWin += vrpData.Pr_BlockWin;
        }

        return vrpAllBlockWin;
    }

    public int GetAllServeAttempt()
    {
        int vrpAllServeAttempt = 0;

        foreach (StatisticsSetData vrpData in Pr_StatsInSet)
        {
            vrpAllServeAttempt += vrpData.Pr_ServeAttempt;
        }

        return vrpAllServeAttempt;
    }

    public int GetAllBlockAttempt()
    {
        int vrpAllBlockAttempt = 0;

        foreach (StatisticsSetData vrpData in Pr_StatsInSet)
        {
            vrpAllBlockAttempt += vrpData.Pr_BlockAttempt;
        }

        return vrpAllBlockAttempt;
    }

    public int GetAllAttackAttempt()
    {
        int vrpAllAttackAttempt = 0;

        foreach (StatisticsSetData vrpData in Pr_StatsInSet)
        {
            vrpAllAttackAttempt += vrpData.Pr_AttackAttempt;
        }

        return vrpAllAttackAttempt;

    }

    public int GetAllOpponentError()
    {
        int vrpAllOpponentError = 0;

        foreach (StatisticsSetData vrpData in Pr_StatsInSet)
        {
            vrpAllOpponentError += vrpData.Pr_OpponentError;
        }

        return vrpAllOpponentError;
    }
}
