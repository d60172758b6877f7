/*
 * Holds one achievement's saved progress. The id, unlock flag and per-difficulty counters are XML
 * attributes, and the per-difficulty completion flags are elements.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlRoot("AchievementUserData")]
public class AchievementUserData {

	[XmlAttribute("id")]
	public long Pr_Id {get;set;}

	[XmlElement("completed_easy")]
	public bool Pr_CompletedEasy {get;set;}

    [XmlElement("completed_normal")]
    public bool Pr_CompletedNormal {get;set;}

    [XmlElement("completed_hard")]
	public bool Pr_CompletedHard {get;set;}

	[XmlAttribute("unlocked")]
	public bool Pr_Unlocked {get;set;}

	/// <summary>
	/// AchievementInfoPanel shows these counters against the target value while hard is not
	/// completed.
	/// </summary>
	[XmlAttribute("value_easy")]
	public int Pr_CurrentValueEasy {get;set;}

    [XmlAttribute("value_normal")]
    public int Pr_CurrentValueNormal { get; set; }

    [XmlAttribute("value_hard")]
	public int Pr_CurrentValueHard {get;set;}
}
