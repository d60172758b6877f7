/*
 * Names one competition type that an achievement is limited to, read from a type attribute.
 */
using System.Xml.Serialization;

[XmlRoot("Competitions")]
public class AchievementCompetition
{
    [XmlAttribute("type")]
    public En_TeamCompetitionType Pr_CompetitionType { get; set; }
}
