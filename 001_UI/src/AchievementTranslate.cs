/*
 * Maps one language's achievement title and description to XML.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlRoot("Translate")]
public class AchievementTranslate {

	[XmlAttribute("lang")]
	public En_GameLanguage Pr_LangId {get;set;}

	[XmlElement("descr")]
	public string Pr_Description {get;set;}

    [XmlElement("title")]
    public string Pr_Title { get; set; }

}
