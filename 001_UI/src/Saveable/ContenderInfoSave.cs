/*
 * Stores a user's edits to one player (name, starting position and hair color as hex), with flags
 * that mark which of them were changed. Id, name and the hair fields are written as XML
 * attributes, while the starting position and its flag are written as elements.
 */
namespace Saveable
{
    using System;
    using System.Xml.Serialization;
    using TeamsAndContenders.Single;

#pragma warning disable 0659

    [Serializable]
    [XmlRoot("Player")]
    public class ContenderInfoSave
    {
        [XmlAttribute]
        public bool NameModified { get; set; }

        [XmlElement("StartingPositionModified")]
        public bool StartingPositionModified { get; set; }

        [XmlAttribute("id")]
        public int Id { get; set; }

        [XmlElement("startingPosition", typeof(ContenderStartingPosition))]
        public ContenderStartingPosition StartingPosition { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute("hairColor")]
        public string HairColorHex { get; set; }

        [XmlAttribute("hairColorModified")]
        public bool HairColorModified { get; set; }
    }
}
