/*
 * Names one competition type, from the type attribute, in an achievement's Competitions list.
 */
using Rules;
using System.Xml.Serialization;

namespace Saveable
{
    [XmlRoot("Competitions")]
    public class AchievementCompetition
    {
        [XmlAttribute("type")]
        public CompetitionType CompetitionType { get; set; }
    }
}
