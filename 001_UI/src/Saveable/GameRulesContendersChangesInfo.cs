/*
 * Counts the player substitutions each team has left. ResetChangesLeft refills both counts to
 * AVAILABLE_CHANGES_PER_TEAM, which is 6.
 */
namespace Saveable
{
    using System.Xml.Serialization;

    [XmlRoot("GameRulesPlayerChangesInfo")]
    public class GameRulesContendersChangesInfo
    {
        #region Constructor

        public GameRulesContendersChangesInfo()
        {
            this.ResetChangesLeft();
        }

        #endregion

        #region XML Fields

        [XmlElement]
        public int TeamUpChangesLeft { get; set; }

        [XmlElement]
        public int TeamDownChangesLeft { get; set; }

        #endregion

        /// <summary>
        /// This is a constant, so it is not serialized. Per-team counts loaded from XML can differ
        /// from it.
        /// </summary>
        public const int AVAILABLE_CHANGES_PER_TEAM = 6;
        public void ResetChangesLeft()
        {
            this.TeamUpChangesLeft = AVAILABLE_CHANGES_PER_TEAM;
            this.TeamDownChangesLeft = AVAILABLE_CHANGES_PER_TEAM;
        }
    }
}
