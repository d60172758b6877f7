using System.Xml.Serialization;
using UnityEngine;


/// <summary>
/// Must save list of Points, because two rounds before is different than that round...
/// </summary>
[XmlRootAttribute("MotivationTalkPointInfo")]
public class MotivationTalkPointInfo
{

    /// <summary>
    /// A parameterless constructor is needed for XmlSerializer.
    /// </summary>
    public MotivationTalkPointInfo()
    {

    }



    public MotivationTalkPointInfo(int vrpPoint, bool vrpShowed)
    {
        Pr_Point = vrpPoint;
        Pr_MotivationTalkPopupShowed = vrpShowed;
    }

    [XmlElement("Point")]
    public int Pr_Point { get; set; }


    [XmlElement("MotivationTalkPopupShowed")]
    public bool Pr_MotivationTalkPopupShowed { get; set; }


}
