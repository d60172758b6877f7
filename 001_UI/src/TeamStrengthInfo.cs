/*
 * Holds a team's four strength ratings from XML and condenses them into a single percentage
 * weight.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;


[XmlRootAttribute("TeamStrengthInfo")]
public class TeamStrengthInfo {

    public TeamStrengthInfo() {

    }

    public TeamStrengthInfo(TeamStrengthInfo vrpCopy) {
        CopyFrom(vrpCopy);
    }

    public void CopyFrom(TeamStrengthInfo vrpCopy) {
        Pr_Defence = vrpCopy.Pr_Defence;
        Pr_Attack = vrpCopy.Pr_Attack;
        Pr_Block = vrpCopy.Pr_Block;
        Pr_Serve = vrpCopy.Pr_Serve;
    }

    /// <summary>
    /// Divides the summed ratings by 24 and truncates. For example, 3+4+5+6 = 18 gives 18/24 =
    /// 0.75, or 75; a sum of 5 gives 20.8, which becomes 20.
    /// </summary>
    public int GetTeamWeight() {
        float xSum = Pr_Defence + Pr_Attack + Pr_Block + Pr_Serve;
        float xPossibleMax = (4 * 6);
        int xWeight = (int)((xSum / xPossibleMax) * 100);
        return xWeight;
    }

    [XmlElement("defence")]
    public int Pr_Defence { get; set; }

    [XmlElement("attack")]
    public int Pr_Attack { get; set; }

    [XmlElement("block")]
    public int Pr_Block { get; set; }

    [XmlElement("serve")]
    public int Pr_Serve { get; set; }
}
