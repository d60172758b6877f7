using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// 
/// Info for points rules for current game.
/// </summary>
[XmlRootAttribute("GameRulesPointsInfo")]
public class GameRulesPointsInfo
{


	public GameRulesPointsInfo()
	{
		// XmlSerializer needs the list and nested object to exist; a capacity of 15 is only a
		// starting size.
		Pr_SetsHistory = new List<GameRulesSetHistoryEntryNew>(15);
		Pr_ScoredPointEvent = new GameRulesPointsEventInfo();
		// Defaults give best of five: 3 sets to win, 25 points per set, 15 in the tie-break.
		Pr_MaxSets = 3;
		Pr_MaxPointsInSet = 25;
		Pr_MaxPointsInTieBreak = 15;
		Pr_SetsTeamDown = 0;
		Pr_SetsTeamUp = 0;
		Pr_PointsTeamDown = 0;
		Pr_PointsTeamUp = 0;
        // -1 marks no team yet; GameRulesSet picks a fresh serve team when Pr_ServingTeamIdOnSet
        // is still -1.
        Pr_TeamScoredPointBeforeCurrent = -1;

        Pr_LastServingTeamId = -1;
        Pr_ServingTeamIdOnSet = -1;
    }

    /// <summary>
    /// Gets or sets the sets history.
    /// </summary>
    [XmlArray("SetHistoryEntry")]
    [XmlArrayItem("GameRulesSetHistoryEntryNew", typeof(GameRulesSetHistoryEntryNew))]
    public List<GameRulesSetHistoryEntryNew> Pr_SetsHistory { get; set; }

    /// <summary>
    /// Gets or sets team up points.
    /// </summary>
    [XmlElement("PointsTeamUp")]
    public  int Pr_PointsTeamUp { get; set; }

	/// <summary>
	/// Gets or sets team down points.
	/// </summary>
	[XmlElement("PointsTeamDown")]
	public int Pr_PointsTeamDown { get; set; }

	/// <summary>
	/// Gets or sets team up sets.
	/// </summary>
	[XmlElement("SetsTeamUp")]
	public int Pr_SetsTeamUp { get; set; }


    /// <summary>
    /// Gets or sets team down sets.
    /// </summary>
    [XmlElement("SetsTeamDown")]
	public int Pr_SetsTeamDown { get; set; }


    /// <summary>
    /// Gets or sets the max points in set. Normally we have 25 points plus one set for tie break with 15 points.
    /// </summary>
    [XmlElement("MaxPointsInSet")]
	public int Pr_MaxPointsInSet { get; set; }


    /// <summary>
    /// Holds the pending scored-point event, so a point given but not accepted survives a save and
    /// load.
    /// </summary>
    [XmlElement("GameRulesPointsEventInfo", typeof(GameRulesPointsEventInfo))]
    public GameRulesPointsEventInfo Pr_ScoredPointEvent { get; set; }

    /// <summary>
    /// Gets or sets the max sets.
    /// </summary>
    /// <value>The max sets.</value>
    [XmlElement("MaxSets")]
    public int Pr_MaxSets { get; set; }




    /// <summary>
    /// Gets or sets the max points in set for tie break.
    /// </summary>
    [XmlElement("MaxPointsInTieBreak")]
	public int Pr_MaxPointsInTieBreak { get; set; }



    /// <summary>
    /// Gets or sets the teamId that last scored the match.
    /// </summary>
    [XmlElement("TeamIdLastScoredPoint")]
    public long Pr_TeamIdLastScoredPoint { get; set; }



    /// <summary>
    /// Gets or sets the team score before team Pr_TeamScoreLastScoredPoint.
    /// </summary>
    [XmlElement("TeamScoredPointBeforeCurrent")]
    public long Pr_TeamScoredPointBeforeCurrent { get; set; }


    /// <summary>
    /// Gets or sets a value indicating whether the last point was changed.
    /// </summary>
    [XmlElement("LastPointChanged")]
    public bool Pr_LastPointChanged { get; set; }


    /// <summary>
    /// Gets or sets whether the challenge was taken. Set by player when he reach the point to take challenge and choose take it or not.
    /// </summary>
    [XmlElement("ChallengeTaken")]
    public bool Pr_ChallengeTaken { get; set; }


    /// <summary>
    /// 
    /// Gets or sets the last serving team identifier. For start.
    /// </summary>
    [XmlElement("LastServingTeamId")]
    public long Pr_LastServingTeamId { get; set; }


    /// <summary>
    /// Gets or sets the serving team identifier on set. For new sets...
    /// </summary>
    [XmlElement("ServingTeamIdOnSet")]
    public long Pr_ServingTeamIdOnSet { get; set; }


    /// <summary>
    /// Gets the current set.
    /// </summary>
    /// <returns></returns>
    public int GetCurrentSet( )
    {
        // Same count as GetCurrentSetNumber: the zero-based index of the set in play.
        return Pr_SetsTeamDown + Pr_SetsTeamUp;
    }







}
