/*
 * Records crosshair movement samples for XML. Each sample holds position, direction, sign-change
 * data, a dot product and a time. Samples are grouped into sets that may carry a correct position,
 * and the sets are grouped into one saved collection.
 */
namespace Saveable
{
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using UnityEngine;

    [XmlRoot("CrosshairMovementData")]
    public class CrosshairMovementData
    {
        [XmlElement("Pr_Position")]
        public Vector3 Position { get; set; }

        [XmlElement("Direction")]
        public Vector3 Direction { get; set; }

        [XmlElement("DirectionChangedSign")]
        public bool DirectionChangedSign { get; set; }

        [XmlElement("DirectionBeforeChangedCount")]
        public int DirectionBeforeChangedCount { get; set; }

        [XmlElement("DotProduct")]
        public float DotProduct { get; set; }

        [XmlElement("Time")]
        public float Time { get; set; }

        /// <summary>
        /// TimeDuration and MinDistance are not written to XML, so after loading they are zero.
        /// </summary>
        [XmlIgnore]
        public float TimeDuration { get; set; }

        [XmlIgnore]
        public float MinDistance { get; set; }
    }

    [XmlRoot("CrosshairMovementDataSet")]
    public class CrosshairMovementDataSet
    {
        /// <summary>
        /// The array element and each of its items share the name CrosshairMovementData.
        /// </summary>
        [XmlArray("CrosshairMovementData")]
        [XmlArrayItem("CrosshairMovementData", typeof(CrosshairMovementData))]
        public List<CrosshairMovementData> Data { get; set; }

        /// <summary>
        /// Nullable, so a set can be saved without a correct position.
        /// </summary>
        [XmlElement("CorrectPosition")]
        public Vector3? CorrectPosition { get; set; }

        public CrosshairMovementDataSet()
        {
            this.Data = new List<CrosshairMovementData>();
        }
    }

    [XmlRoot("CrosshairMovementDataSaved")]
    public class CrosshairMovementDataSaved
    {
        [XmlArray("CrosshairMovementDataSet")]
        [XmlArrayItem("CrosshairMovementDataSet", typeof(CrosshairMovementDataSet))]
        public List<CrosshairMovementDataSet> Data { get; set; }

        public CrosshairMovementDataSaved()
        {
            this.Data = new List<CrosshairMovementDataSet>();
        }
    }
}
