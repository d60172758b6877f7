/*
 * Serialisable time-out state: time-outs left per team, the per-team maximum, each team's current
 * scoring streak and whether each has a time-out pending. The XML element names, and the root name
 * GameRulesTrainerTimeInfo, define the stored layout.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("GameRulesTrainerTimeInfo")]
public class GameRulesCoachTimeInfo
{
    [XmlElement("TeamUpCoachTimesLeft")]
    public int TeamUpCoachTimesLeft { get; set; }
    [XmlElement("TeamDownCoachTimesLeft")]
    public int TeamDownCoachTimesLeft { get; set; }
    [XmlElement("MaxTrainerTimesPerTeam")]
    public int MaxTrainerTimesPerTeam { get; set; }
    [XmlElement("TeamUpScoredPointSequence")]
    public int TeamUpScoredPointSequence { get; set; }
    [XmlElement("TeamDownScoredPointSequence")]
    public int TeamDownScoredPointSequence { get; set; }
    [XmlElement("IsWaitingTeamUp")]
    public bool IsWaitingTeamUp { get; set; }
    [XmlElement("IsWaitingTeamDown")]
    public bool IsWaitingTeamDown { get; set; }

    public GameRulesCoachTimeInfo()
    {
        // XmlSerializer calls this parameterless constructor first, so these defaults remain only
        // for elements missing from the saved XML.
        ResetTrainerTimes();
    }

    public void ResetScoredPointsSequence()
    {
        TeamUpScoredPointSequence = 0;
        TeamDownScoredPointSequence = 0;
    }
    public void ResetTrainerTimes()
    {
        // The maximum itself is set back to 2 here, so any other saved maximum is replaced on
        // every reset.
        MaxTrainerTimesPerTeam = 2;
        TeamUpCoachTimesLeft = MaxTrainerTimesPerTeam;
        TeamDownCoachTimesLeft = MaxTrainerTimesPerTeam;
    }
}
