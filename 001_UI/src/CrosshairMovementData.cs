/*
 * Defines the XML-serializable records for recorded crosshair movement. There is one record per
 * sample, a set that groups a run of samples with an optional marked correct position, and a root
 * that holds every saved set. XmlSerializer writes the tagged public properties and skips the two
 * marked XmlIgnore, so duration and minimum distance are not persisted.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("CrosshairMovementData")]
public class CrosshairMovementData
{
    [XmlElement("Pr_Position")]
    public Vector3 Pr_Position { get; set; }

    [XmlElement("Pr_Direction")]
    public Vector3 Pr_Direction { get; set; }

    [XmlElement("Pr_DirectionChangedSign")]
    public bool Pr_DirectionChangedSign { get; set; }
	
    [XmlElement("Pr_DirectionBeforeChangedCount")]
    public int Pr_DirectionBeforeChangedCount { get; set; }

    [XmlElement("Pr_DotProduct")]
    public float Pr_DotProduct { get; set; }

    [XmlElement("Pr_Time")]
    public float Pr_Time { get; set; }

    [XmlIgnore]
    public float Pr_TimeDuration { get; set; }

    [XmlIgnore]
    public float Pr_MinDistance { get; set; }
}

[XmlRoot("CrosshairMovementDataSet")]
public class CrosshairMovementDataSet
{
    public CrosshairMovementDataSet()
    {
        Pr_Data = new List<CrosshairMovementData>();
    }

    /// <summary>
    /// XmlArray names the wrapping element and XmlArrayItem names each entry, so both levels use
    /// the same element name.
    /// </summary>
    [XmlArray("CrosshairMovementData"), XmlArrayItem("CrosshairMovementData", typeof(CrosshairMovementData))]
    public List<CrosshairMovementData> Pr_Data { get; set; }

    /// <summary>
    /// Nullable, so a set with no marked correct position can be told apart from one marked at the
    /// origin.
    /// </summary>
    [XmlElement("Pr_CorrectPosition")]
    public Vector3? Pr_CorrectPosition { get; set; }
}

[XmlRoot("CrosshairMovementDataSaved")]
public class CrosshairMovementDataSaved
{
    public CrosshairMovementDataSaved()
    {
        Pr_Data = new List<CrosshairMovementDataSet>();
    }

    [XmlArray("CrosshairMovementDataSet"), XmlArrayItem("CrosshairMovementDataSet", typeof(CrosshairMovementDataSet))]
    public List<CrosshairMovementDataSet> Pr_Data { get; set; }
}
