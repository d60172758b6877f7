/*
 * Holds the XML-serializable team position state: whether positions were already changed, which
 * position set is current, and its index, which starts at 0.
 */
using UnityEngine;
using MatchOperation;
using System.Xml.Serialization;

[XmlRoot("TeamPositionControllerInfo")]
public class TeamPositionControllerInfo
{
	public TeamPositionControllerInfo ()
	{
		Pr_CurrentPositionIndex = 0;
	}

	[XmlElement("AlreadyChangedPositions")]
	public bool Pr_AlreadyChangedPositions{ get; set; }

	[XmlElement("CurrentPositions")]
	public En_TeamPosition Pr_CurrentPosition{ get; set; }
	[XmlElement("CurrentPositionIndex")]
	public int Pr_CurrentPositionIndex{ get; set; }

}
