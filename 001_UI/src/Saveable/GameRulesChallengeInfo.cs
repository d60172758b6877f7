/*
 * Tracks how many challenges each team has left. The constructor calls ResetChallenges, which
 * starts both teams at a maximum of two.
 */
namespace Saveable
{
    using System.Xml.Serialization;

    [XmlRoot("GameRulesChallengeInfo")]
    public class GameRulesChallengeInfo
    {
        public GameRulesChallengeInfo()
        {
            this.ResetChallenges();
        }

        [XmlElement] public int TeamUpChallengesLeft { get; set; }

        [XmlElement] public int TeamDownChallengesLeft { get; set; }

        [XmlElement] public int MaxChallengesPerTeam { get; set; }

        /// <summary>
        /// Sets the maximum back to 2 before copying it to both teams, so any other maximum held by
        /// the instance is overwritten.
        /// </summary>
        public void ResetChallenges()
        {
            this.MaxChallengesPerTeam = 2;
            this.TeamUpChallengesLeft = this.MaxChallengesPerTeam;
            this.TeamDownChallengesLeft = this.MaxChallengesPerTeam;
        }
    }
}
