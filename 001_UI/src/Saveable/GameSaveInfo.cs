/*
 * Metadata for one save, serialized to XML under the GameSaveInfo root: file name, creation time,
 * gender, competition type, slot and an init flag.
 */
using System.Xml.Serialization;
using Rules;

namespace Saveable
{
    [XmlRoot("GameSaveInfo")]
    public class GameSaveInfo
    {
        [XmlElement] public string FileName { get; set; }
        [XmlElement] public long DateCreated { get; set; }

        [XmlElement("GenderType")] public Gender.GenderType GenderType { get; set; }

        [XmlElement] public CompetitionType CompetitionType { get; set; }

        [XmlElement] public int Slot { get; set; }

        [XmlElement] public bool DontRequireInit { get; set; }
    }
}
