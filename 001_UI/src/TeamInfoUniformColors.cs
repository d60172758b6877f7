/*
 * Reads a team's regular and libero uniform colors as hex strings from XML, and InitColors
 * converts them to Unity Color values. The six Color properties are ignored by the serializer, so
 * they stay at their defaults until InitColors is called.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;

[XmlRootAttribute("uniform")]
public class TeamInfoUniformColors {

    public TeamInfoUniformColors() {

    }

    #region  Methods 

    public void InitColors() {
        Color xColor;
        // The success flag returned by TryParseHtmlString is not checked. xColor is reused for all
        // six parses, and each call overwrites it before it is assigned.
        ColorUtility.TryParseHtmlString(Pr_HexShirt, out xColor);
        Pr_Shirt = xColor;

        ColorUtility.TryParseHtmlString(Pr_HexPants, out xColor);
        Pr_Pants = xColor;

        ColorUtility.TryParseHtmlString(Pr_HexArms, out xColor);
        Pr_Arms = xColor;

        ColorUtility.TryParseHtmlString(Pr_LiberoHexArms, out xColor);
        Pr_LiberoArms = xColor;

        ColorUtility.TryParseHtmlString(Pr_LiberoHexPants, out xColor);
        Pr_LiberoPants = xColor;

        ColorUtility.TryParseHtmlString(Pr_LiberoHexShirt, out xColor);
        Pr_LiberoShirt = xColor;
    }

    #endregion

    #region  Properties 

    /// <summary>
    /// The string is passed to ColorUtility.TryParseHtmlString, so forms such as #RRGGBB are
    /// accepted.
    /// </summary>
    [XmlElement("shirt")]
    public string Pr_HexShirt { get; set; }

    [XmlElement("pants")]
    public string Pr_HexPants { get; set; }

    [XmlElement("arms")]
    public string Pr_HexArms { get; set; }



    [XmlElement("libero_shirt")]
    public string Pr_LiberoHexShirt { get; set; }

    [XmlElement("libero_pants")]
    public string Pr_LiberoHexPants { get; set; }

    [XmlElement("libero_arms")]
    public string Pr_LiberoHexArms { get; set; }



    /// <summary>
    /// Set only by InitColors.
    /// </summary>
    [XmlIgnore]
    public Color Pr_Shirt { get; set; }

    [XmlIgnore]
    public Color Pr_Pants { get; set; }

    [XmlIgnore]
    public Color Pr_Arms { get; set; }



    [XmlIgnore]
    public Color Pr_LiberoShirt { get; set; }

    [XmlIgnore]
    public Color Pr_LiberoPants { get; set; }

    [XmlIgnore]
    public Color Pr_LiberoArms { get; set; }

    #endregion
}
