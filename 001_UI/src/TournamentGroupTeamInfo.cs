/*
 * Holds the XML-serialized standings row of one team in a group: raw counters of points, matches,
 * sets and small points, plus the starting and ending positions. Played matches and the two ratios
 * are computed from the counters and carry XmlIgnore, so only the counters are stored. The ratios
 * are read by the group comparers as tie-breakers.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlRootAttribute("TournamentGroupTeamInfo")]
public class TournamentGroupTeamInfo
{
    /// <summary>
    /// Returned as the ratio when a team has won something but lost nothing, which avoids dividing
    /// by zero.
    /// </summary>
    private const float MAX_RATIO = 9999999;

    public TournamentGroupTeamInfo() { }


    [XmlAttributeAttribute("team_id")]
    public long Pr_TeamId { get; set; }
    [XmlAttributeAttribute("points")]
    public int Pr_Points { get; set; }
    [XmlAttributeAttribute("pos_starting")]
    public int Pr_PosStarting { get; set; }
    [XmlAttributeAttribute("pos_ending")]
    public int Pr_PosEnding { get; set; }
    [XmlIgnore]
    public int Pr_MatchesPlayed { get { return Pr_MatchesWon + Pr_MatchesLost; } }
    [XmlAttributeAttribute("sets_won")]
    public int Pr_SetsWon { get; set; }
    [XmlAttributeAttribute("sets_lost")]
    public int Pr_SetsLost { get; set; }
    [XmlAttributeAttribute("matches_won")]
    public int Pr_MatchesWon { get; set; }
    [XmlAttributeAttribute("matches_lost")]
    public int Pr_MatchesLost { get; set; }
    [XmlAttributeAttribute("small_points_scored")]
    public int Pr_SmallPointsScored { get; set; }
    [XmlAttributeAttribute("small_points_lost")]
    public int Pr_SmallPointsLost { get; set; }
    [XmlAttributeAttribute("matches_won_32")] // Krzesany 3:2
    public int Pr_MatchesWon_ThreeTwo { get; set; }
    [XmlAttributeAttribute("matches_lost_23")] // Pzegrane 2:3
    public int Pr_MatchesLost_TwoThree { get; set; }

    [XmlIgnore]
    public float Pr_SetsRatio
    {
        get
        {
            // There are three cases. With 0 won and 0 lost the ratio is 0, the same as for a team
            // that has only losses. Any wins with no losses give MAX_RATIO. Otherwise the ratio is
            // won / lost in float, so 6 won and 4 lost gives 1.5.
            if (Pr_SetsWon == 0 && Pr_SetsLost == 0)
            {
                return 0;
            }
            else if (Pr_SetsWon > 0 && Pr_SetsLost == 0)
            {
                return MAX_RATIO;
            }

            return (float)Pr_SetsWon / (float)Pr_SetsLost;
        }
    }

    [XmlIgnore]
    public float Pr_SmallPointsRatio
    {
        get
        {
            // The same three cases as the set ratio, applied to small points; for example, 75
            // scored and 60 lost gives 1.25.
            if (Pr_SmallPointsScored == 0 && Pr_SmallPointsLost == 0)
            {
                return 0;
            }
            else if (Pr_SmallPointsScored > 0 && Pr_SmallPointsLost == 0)
            {
                return MAX_RATIO;
            }

            return (float)Pr_SmallPointsScored / (float)Pr_SmallPointsLost;
        }
    }

    
    /// <summary>
    /// Copies the counters only. The team id and both positions stay as they were, so a row can
    /// take another row's results without changing its identity or its place.
    /// </summary>
    public void CopyFrom(TournamentGroupTeamInfo vrpInfo)
    {
        Pr_Points = vrpInfo.Pr_Points;
        Pr_SetsWon = vrpInfo.Pr_SetsWon;
        Pr_SetsLost = vrpInfo.Pr_SetsLost;
        Pr_MatchesWon = vrpInfo.Pr_MatchesWon;
        Pr_MatchesLost = vrpInfo.Pr_MatchesLost;
        Pr_SmallPointsScored = vrpInfo.Pr_SmallPointsScored;
        Pr_SmallPointsLost = vrpInfo.Pr_SmallPointsLost;
        Pr_MatchesWon_ThreeTwo = vrpInfo.Pr_MatchesWon_ThreeTwo;
        Pr_MatchesLost_TwoThree = vrpInfo.Pr_MatchesLost_TwoThree;
    }
}
