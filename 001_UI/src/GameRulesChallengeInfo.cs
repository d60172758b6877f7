/*
 * Holds the XML-serialised challenge counters for both teams. The constructor resets them, so a
 * new instance starts with each team at the maximum. Deserialised values are applied after that.
 */
using System.Xml;
using System.Xml.Serialization;

[XmlRoot("GameRulesChallengeInfo")]
public class GameRulesChallengeInfo
{
    public GameRulesChallengeInfo()
    {
        ResetChallenges();
    }

    [XmlElement("TeamUpChallengesLeft")]
    public int Pr_TeamUpChallengesLeft { get; set; }

    [XmlElement("TeamDownChallengesLeft")]
    public int Pr_TeamDownChallengesLeft { get; set; }

    [XmlElement("MaxChallengesPerTeam")]
    public int Pr_MaxChallengesPerTeam { get; set; }

    /// <summary>
    /// Each reset sets the maximum back to 2 and refills both teams to it.
    /// </summary>
    public void ResetChallenges()
    {
        Pr_MaxChallengesPerTeam = 2;

        Pr_TeamUpChallengesLeft = Pr_MaxChallengesPerTeam;
        Pr_TeamDownChallengesLeft = Pr_MaxChallengesPerTeam;
    }
}
