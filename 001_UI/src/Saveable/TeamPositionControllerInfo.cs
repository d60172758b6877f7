/*
 * XML-serialized state of a team's position controller: whether positions were already changed,
 * the current position, and its index, which starts at 0.
 */
using System.Xml.Serialization;
using TeamsAndContenders;
using UnityEngine;

namespace Saveable
{
    // to zapisuje informacje o stanie kontrolera pozycjji druzyn
    // wykorzystane w TeamPositionController
    [XmlRoot("TeamPositionControllerInfo")]
    public class TeamPositionControllerInfo
    {
        [XmlElement]
        public bool AlreadyChangedPositions { get; set; }
        [XmlElement]
        public TeamsAndContenders.TeamPosition CurrentPosition { get; set; }
        [XmlElement]
        public int CurrentPositionIndex { get; set; }

        public TeamPositionControllerInfo()
        {
            CurrentPositionIndex = 0;
        }

    }
}
