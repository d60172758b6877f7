/*
 * Saves core rally state: touch counts per team, the team that last touched the ball, match
 * difficulty and game state.
 */
namespace Saveable
{
    using System.Xml.Serialization;
    using Legacy.TeamsAndContenders;
    using TeamsAndContenders.Single;

    [XmlRoot("GameRulesInfo")]
    public class GameRulesInfo
    {
        public GameRulesInfo()
        {
            // Sets the defaults that apply before any XML values: last-touch team -1, NORMAL
            // difficulty and the GamePrepare state. Both touch counts stay 0.
            this.LastBallTouchTeamId = -1;
            this.DifficultyLevel = DifficultyLevel.NORMAL;
            this.GameState = global::GameState.GamePrepare;
        }

        [XmlElement]
        public int TeamUpTouchCount { get; set; }

        [XmlElement]
        public int TeamDownTouchCount { get; set; }

        [XmlElement("TeamIdLastTouchedBall")]
        public int LastBallTouchTeamId { get; set; }

        [XmlElement("MatchDifficulty")]
        public DifficultyLevel DifficultyLevel { get; set; }

        [XmlElement]
        public GameState GameState { get; set; }
    }
}
