/*
 * Serialisable snapshot of basic match state: touch counts per team, the id of the team that last
 * touched the ball, difficulty and game state; the element names, as written, define the stored
 * XML.
 */
using System.Xml.Serialization;

[XmlRoot("GameRulesInfo")]
public class GameRulesInfo
{
	#region Properties
	[XmlElement("TeamUpTouchCount")]
	public int Pr_TeamUpTouchCount { get; set; }
	[XmlElement("TeamDonwTouchCount")]
	public int Pr_TeamDownTouchCount { get; set; }
    [XmlElement("TeamIdLastTouchedBall")]
    public long Pr_TeamIdLastTouchedBall { get; set; }
    [XmlElement("MatchDifficulty")]
	public En_DifficultyLevel Pr_MatchDifficulty { get; set; }
	[XmlElement("GameState")]
	public En_GameState Pr_GameState { get; set; }
	#endregion //Properties

	/// <summary>
	/// Defaults for a new record: zero touches per team, a last-touch team id of -1, NORMAL
	/// difficulty and the GamePrepare state.
	/// </summary>
	public GameRulesInfo()
	{
		Pr_TeamUpTouchCount = 0;
		Pr_TeamDownTouchCount = 0;
        Pr_TeamIdLastTouchedBall = -1;
		Pr_MatchDifficulty = En_DifficultyLevel.NORMAL;
		Pr_GameState = En_GameState.GamePrepare;
	}
}
