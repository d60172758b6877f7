/*
 * XML-serialized metadata for one save: its file name, creation time stored as a long, competition
 * type, slot number and an init flag.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("GameSaveInfo")]
public class GameSaveInfo
{
	[XmlElement("FileName")]
	public string Pr_FileName {get;set;}
	[XmlElement("DateCreated")]
	public long Pr_DateCreated {get;set;}
	[XmlElement("CompetitionType")]
    public En_TeamCompetitionType Pr_CompetitionType;
	[XmlElement("Slot")]
	public int Pr_Slot {get;set;}
	[XmlElement("DontRequireInit")]
	public bool Pr_DontRequireInit {get;set;}
}
