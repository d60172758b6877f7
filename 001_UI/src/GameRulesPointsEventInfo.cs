using System.Xml.Serialization;
using UnityEngine;

[XmlRootAttribute("GameRulesPointsEventInfo")]
public class GameRulesPointsEventInfo
{
    /// <summary>
    /// A parameterless constructor is needed for XmlSerializer.
    /// </summary>
    public GameRulesPointsEventInfo()
    {

    }


    /// <summary>
    /// Gets or sets the event sent point updated.
    /// </summary>
    /// <value>The event sent.</value>
    [XmlElement("EventPointUpdatedSent")]
    public bool Pr_EventPointUpdatedSent { get; set; }


    /// <summary>
    /// Gets or sets the event sent point scored.
    /// </summary>
    /// <value>The event sent.</value>
    [XmlElement("EventPointScoredSent")]
    public bool Pr_EventPointScoredSent { get; set; }


    /// <summary>
    /// Gets or sets the team identifier.
    /// </summary>
    /// <value>The team identifier.</value>
    [XmlElement("TeamIdScoredPoint")]
    public long Pr_TeamId { get; set; }


    /// <summary>
    /// Gets or sets the current points for team: TeamId.
    /// </summary>
    /// <value>The current points.</value>
    [XmlElement("CurrentPoints")]
    public int Pr_CurrentPoints { get; set; }



    /// <summary>
    /// Sets the event sent point scored.
    /// </summary>
    /// <param name="vrpTeamId">Vrp team identifier.</param>
    /// <param name="vrpCurrentPoints">Vrp current points.</param>
    public void SetSentPointScored( long vrpTeamId, int vrpCurrentPoints)
    {
        // Scored is marked sent and updated is cleared, so the pair means a pending point until
        // ResetToDefault.
        Pr_TeamId = vrpTeamId;
        Pr_CurrentPoints = vrpCurrentPoints;
        Pr_EventPointScoredSent = true;
        Pr_EventPointUpdatedSent = false;
    }



    /// <summary>
    /// Determines whether this instance is need to resent event.
    /// </summary>
    public bool IsNeedToResentEvent()
    {
        // True only between AddPointToTeam and AcceptTeamPoints; a save made in that window
        // resends the point on load.
        return Pr_EventPointScoredSent && Pr_EventPointUpdatedSent == false;
    }

    /// <summary>
    /// Resets to default.
    /// </summary>
    public  void ResetToDefault()
    {
        Pr_EventPointUpdatedSent = false;
        Pr_EventPointScoredSent = false;
        // -1 stands for no team, matching the other team id defaults.
        Pr_TeamId = -1;
        Pr_CurrentPoints = 0;
    }

}
