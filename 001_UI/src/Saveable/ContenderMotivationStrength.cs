/*
 * Saves a player's motivation state to XML: whether the player is motivated, a points sum recorded
 * when motivation is cancelled, and a flag to keep the state across set changes.
 */
namespace Saveable
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    [XmlRoot("PlayerStrengthMotivation")]
    public class ContenderMotivationStrength
    {
        [XmlElement] public bool IsMotivated { get; set; }

        [XmlElement("PointsSumWhenMotivationCanceled")]
        public int PointsSumMotivatedIsCanceled { get; set; }

        [XmlElement] public bool DontResetAfterSetChange { get; set; }
    }
}
