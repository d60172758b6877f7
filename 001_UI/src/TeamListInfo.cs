/*
 * Holds one team's XML file name, read from the fileName attribute.
 */
using System.Xml;
using System.Xml.Serialization;


[XmlRootAttribute("team")]
public class TeamListInfo {
	
	public TeamListInfo() {
		
	}
	
#region Propeties
	
	[XmlAttribute("fileName")]
	public string Pr_FileName { get; set; }
	
#endregion
	
}
