/*
 * XML attributes that tie a team to one competition type, its group number and its position in
 * that group.
 */
using System.Xml.Serialization;

namespace Saveable
{
    [XmlRoot("CompetitionInfo")]
    public class TeamCompetition 
    {
        [XmlAttribute("type")]
        public Rules.CompetitionType CompetitionType { get; set; }
        [XmlAttribute("group")]
        public int CompetitionGroupName { get; set; }
        [XmlAttribute("position")]
        public int PositionGroup { get; set; }
    }
}
