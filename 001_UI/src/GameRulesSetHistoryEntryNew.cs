using System.Xml.Serialization;

/// <summary>
/// Game rules set history entry new.
/// Die XML ist zu lang...
/// </summary>
[XmlRootAttribute("GameRulesSetHistoryEntryNew")]

public class GameRulesSetHistoryEntryNew
{

    /// <summary>
    /// A parameterless constructor is needed for XmlSerializer.
    /// </summary>
    public GameRulesSetHistoryEntryNew()
    {

    }

    public GameRulesSetHistoryEntryNew(int vrpSetNumber, long vrpTeamWonId, int vrpPointsTeamWon, int vrpPointsTeamLose)
    {
        // The set number comes from the count after the set was won, so it starts at 1.
        Pr_SetNumber = vrpSetNumber;
        Pr_TeamIdWonSet = vrpTeamWonId;
        Pr_PointsTeamLose = vrpPointsTeamLose;
        Pr_PointsTeamWon = vrpPointsTeamWon;
    }


    [XmlElement("SetNumber")]
    public int Pr_SetNumber { get; set; }


    [XmlElement("PointsTeamWon")]
    public int Pr_PointsTeamWon { get; set; }


    [XmlElement("PointsTeamLose")]
    public int Pr_PointsTeamLose { get; set; }


    /// <summary>
    /// Gets or sets the team identifier won set.
    /// </summary>
    /// <value>The team identifier won set.</value>
    [XmlElement("TeamIdWonSet")]
    public long Pr_TeamIdWonSet { get; set; }



}
