/*
 * Stores one contender's tournament starting position, keyed by contender id, as XML attributes.
 */
using System.Xml.Serialization;
using TeamsAndContenders.Single;

namespace Saveable
{
    [XmlRootAttribute("GameSaveTournamentContenderInfo")]
    public class GameSaveTournamentContenderInfo
    {
        [XmlAttribute] public int ContenderId { get; set; }

        [XmlAttribute] public ContenderStartingPosition StartingPosition { get; set; }
    }
}
