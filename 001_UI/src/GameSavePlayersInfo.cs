/*
 * Per-player save record: ids that tie the player to a team, a position vector, strength,
 * motivation and statistics sub-records, and the starting position. Pr_Info holds live player data
 * that is not serialized, so it must be set again after loading, for example through
 * InitFromPlayerAndTeam. Helper methods classify the starting position as on court, on the bullpen
 * or none, and map it to a sort index.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlRoot("GameSavePlayersInfo")]
public class GameSavePlayersInfo {

    #region PROPERTIES

    [XmlAttributeAttribute("PlayerId")]
    public long Pr_PlayerId {get; set;}

    [XmlAttributeAttribute("TeamId")]
	public long Pr_TeamId { get; set; }

	[XmlElement("CurrentPositionVector")]
	public Vector3 Pr_CurrentPosition { get; set; }

	[XmlIgnore]
	public PlayerInfoScript Pr_Info { get; set; }

	[XmlElement("PlayerStrengthMotivation", typeof(PlayerStrengthMotivation))]
	public PlayerStrengthMotivation Pr_StrengthMotivation { get; set; }

	[XmlElement("StatisticsDataNew", typeof(StatisticsDataNew))]
	public StatisticsDataNew Pr_StatisticsData{ get; set; }

    [XmlElement("startingPosition")]
    public En_StartingPosition Pr_StartingPosition { get; set; }
	#endregion

    #region METHODS
	/// <summary>
	/// Creates both sub-records, so a new instance never has them null.
	/// </summary>
	public GameSavePlayersInfo()
	{
		Pr_StrengthMotivation = new PlayerStrengthMotivation ();
		Pr_StatisticsData = new StatisticsDataNew ();
	}

    /// <summary>
    /// Copies the ids and starting position from the live objects and keeps a reference to the
    /// player in Pr_Info.
    /// </summary>
    public void InitFromPlayerAndTeam (PlayerInfoScript vrpPlayer, TeamInfoScript vrpTeam)
    {
        Pr_TeamId = vrpTeam.Pr_Id;
        Pr_PlayerId = vrpPlayer.Pr_Id;
        Pr_StartingPosition = vrpPlayer.Pr_StartingPosition;
        Pr_Info = vrpPlayer;
    }

    /// <summary>
    /// Sort key: FL, FC, FR give 0 to 2; BR, BC, BL give 3 to 5; BD gives 6; R1 to R5 give 7 to 11;
    /// any other value gives 12, so those sort last.
    /// </summary>
    public static int GetStartingPositionIndexForComparer (En_StartingPosition vrpStartingPosition)
    {
        int result = 0;
        switch(vrpStartingPosition)
        {
            case En_StartingPosition.FL:
                result = 0;
                break;
            
            case En_StartingPosition.FC:
                result = 1;
                break;

            case En_StartingPosition.FR:
                result = 2;
                break;

            case En_StartingPosition.BR:
                result = 3;
                break;

            case En_StartingPosition.BC:
                result = 4;
                break;

            case En_StartingPosition.BL:
                result = 5;
                break;

            case En_StartingPosition.BD:
                result = 6;
                break;

            case En_StartingPosition.R1:
                result = 7;
                break;

            case En_StartingPosition.R2:
                result = 8;
                break;

            case En_StartingPosition.R3:
                result = 9;
                break;

            case En_StartingPosition.R4:
                result = 10;
                break;

            case En_StartingPosition.R5:
                result = 11;
                break;

            default:
                result = 12;
                break;
        }
        return result;
    }
	/// <summary>
	/// True for the seven positions FL, FC, FR, BL, BC, BR and BD; this set does not overlap the
	/// bullpen set below.
	/// </summary>
	public bool IsStartingPositionOnStadium()
	{
        switch(Pr_StartingPosition)
        {
            case En_StartingPosition.FL:
            case En_StartingPosition.FC:
            case En_StartingPosition.FR:
            case En_StartingPosition.BL:
            case En_StartingPosition.BC:
            case En_StartingPosition.BR:
            case En_StartingPosition.BD:
                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// True only for R1 to R5; a value in neither set counts as neither on the stadium nor on the
    /// bullpen.
    /// </summary>
    public bool IsStartingPositionOnBullpen ()
    {
        switch(Pr_StartingPosition)
        {
            case En_StartingPosition.R1:
            case En_StartingPosition.R2:
            case En_StartingPosition.R3:
            case En_StartingPosition.R4:
            case En_StartingPosition.R5:
                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// Defers to an IsNone extension method on the starting-position enum.
    /// </summary>
    public bool IsStartingPositionOnOutOfLine ()
    {
        return Pr_StartingPosition.IsNone ();
    }

    #endregion
}
