/*
 * Holds the XML-serialized running statistics of one player over a tournament: id, name,
 * positions, win and attempt counts for attack, block and serve, errors and points. One
 * constructor seeds the totals from a player's saved match data, the other starts a player at
 * zero, and Modify adds each further match's totals. Points are recomputed as attack + block +
 * serve wins whenever totals are added.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlRootAttribute("TournamentPlayerStatistics")]
public class TournamentPlayerStatistics
{
    [XmlElementAttribute("ServeWin")]
    public int Pr_ServeWin = 0;

    public TournamentPlayerStatistics() { }

    public TournamentPlayerStatistics(GameSavePlayersInfo vrpPlayer)
    {
        Pr_PlayerId = (int)vrpPlayer.Pr_Info.Pr_Id;
        Pr_PlayerName = vrpPlayer.Pr_Info.Pr_Name;
        Pr_PlayerNominalPosition = vrpPlayer.Pr_Info.Pr_NominalPosition;
        Pr_PlayerStartingPositon = vrpPlayer.Pr_StartingPosition;
        StatisticsDataNew vrlStats = vrpPlayer.Pr_StatisticsData;
        Pr_AttackWin = vrlStats.GetAllAttackWin();
        // The attempt properties start at 0 on a new object, so += here gives the same value as
        // plain assignment.
        Pr_AttackAttempts += vrlStats.GetAllAttackAttempt();
        Pr_BlockWin = vrlStats.GetAllBlockWin();
        Pr_BlockAttempts += vrlStats.GetAllBlockAttempt();
        Pr_ServeWin = vrlStats.GetAllServeWin();
        Pr_ServeAttempts += vrlStats.GetAllServeAttempt();
        // The error total is taken from GetAllOpponentError.
        Pr_Error = vrlStats.GetAllOpponentError();
        // For example, 5 attack wins, 2 block wins and 1 serve win give 8 points; errors do not
        // count toward points.
        Pr_Points = Pr_AttackWin + Pr_BlockWin + Pr_ServeWin;
    }

    public TournamentPlayerStatistics(PlayerInfoScript vrpPlayer)
    {
        Pr_PlayerId = (int)vrpPlayer.Pr_Id;
        Pr_PlayerName = vrpPlayer.Pr_Name;
        Pr_PlayerNominalPosition = vrpPlayer.Pr_NominalPosition;
        Pr_PlayerStartingPositon = vrpPlayer.Pr_StartingPosition;
        Pr_AttackWin = 0;
        Pr_AttackAttempts = 0;
        Pr_BlockWin = 0;
        Pr_BlockAttempts = 0;
        Pr_ServeWin = 0;
        Pr_ServeAttempts = 0;
        Pr_Error = 0;
        Pr_Points = 0;
    }

    [XmlElementAttribute("PlayerId")]
    public int Pr_PlayerId { get; set; }
    [XmlElementAttribute("PlayerName")]
    public string Pr_PlayerName { get; set; }
    [XmlElementAttribute("PlayerNominalPosition")]
    public En_PlayerPositionName Pr_PlayerNominalPosition { get; set; }
    [XmlElementAttribute("PlayerStartingPosition")]
    public En_StartingPosition Pr_PlayerStartingPositon { get; set; }
    [XmlElementAttribute("AttackWin")]
    public int Pr_AttackWin { get; set; }
    [XmlElementAttribute("AttackAttemps")]
    public int Pr_AttackAttempts { get; set; }
    [XmlElementAttribute("BlockWin")]
    public int Pr_BlockWin { get; set; }
    [XmlElementAttribute("BlockAttempts")]
    public int Pr_BlockAttempts { get; set; }
    [XmlElementAttribute("ServeAttempts")]
    public int Pr_ServeAttempts { get; set; }
    [XmlElementAttribute("Errors")]
    public int Pr_Error { get; set; }
    [XmlElementAttribute("Points")]
    public int Pr_Points { get; set; }

    /// <summary>
    /// Adds the totals of one more match to the running counts and refreshes the name. The id and
    /// positions keep their first values. Calling this for a match that was already counted adds it
    /// twice.
    /// </summary>
    public void Modify(GameSavePlayersInfo vrpPlayer)
    {
        StatisticsDataNew vrlStats = vrpPlayer.Pr_StatisticsData;
        Pr_PlayerName = vrpPlayer.Pr_Info.Pr_Name;
        Pr_AttackWin += vrlStats.GetAllAttackWin();
        Pr_AttackAttempts += vrlStats.GetAllAttackAttempt();
        Pr_BlockWin += vrlStats.GetAllBlockWin();
        Pr_BlockAttempts += vrlStats.GetAllBlockAttempt();
        Pr_ServeWin += vrlStats.GetAllServeWin();
        Pr_ServeAttempts += vrlStats.GetAllServeAttempt();
        Pr_Error += vrlStats.GetAllOpponentError();
        Pr_Points = Pr_AttackWin + Pr_BlockWin + Pr_ServeWin;
    }
}
