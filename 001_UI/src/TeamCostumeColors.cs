/*
 * Turns the hex color strings of a regular kit and a libero kit into Unity colors, and caches each
 * one on first read. The constructor sets all six cached colors to Color.clear, which marks them
 * as not parsed yet. GetLiberoColors builds a second instance whose regular colors are this
 * instance's libero colors.
 */
using UnityEngine;

public class TeamCostumeColors {
    private Color vrcShirtColor;
    private Color vrcArmsColor;
    private Color vrcPantsColor;
    private Color vrcLiberoShirtColor;
    private Color vrcLiberoArmsColor;
    private Color vrcLiberoPantsColor;

    public TeamCostumeColors() {
        vrcArmsColor = Color.clear;
        vrcPantsColor = Color.clear;
        vrcShirtColor = Color.clear;
        vrcLiberoArmsColor = Color.clear;
        vrcLiberoPantsColor = Color.clear;
        vrcLiberoShirtColor = Color.clear;
    }
    
    public string Pr_ShirtHexColor { get; set; }
    public string Pr_PantsHexColor { get; set; }
    public string Pr_ArmsHexColor { get; set; }
    public string Pr_LiberoShirtHexColor { get; set; }
    public string Pr_LiberoPantsHexColor { get; set; }
    public string Pr_LiberoArmsHexColor { get; set; }

    /// <summary>
    /// Parses only while the cache still equals Color.clear, so a result equal to clear is parsed
    /// again on every read. A hex string set after a successful read is never picked up, because
    /// nothing resets the cache.
    /// </summary>
    public Color Pr_LiberoShirtColor {
        get {
            if (vrcLiberoShirtColor == Color.clear) {


                ColorUtility.TryParseHtmlString(Pr_LiberoShirtHexColor, out Color lrcColor);
                vrcLiberoShirtColor = lrcColor;
            }

            return vrcLiberoShirtColor;
        }
    }
    public Color Pr_LiberoPantsColor {
        get {
            if (vrcLiberoPantsColor == Color.clear) {


                ColorUtility.TryParseHtmlString(Pr_LiberoPantsHexColor, out Color lrcColor);
                vrcLiberoPantsColor = lrcColor;
            }

            return vrcLiberoPantsColor;
        }
    }
    public Color Pr_LiberoArmsColor {
        get {
            if (vrcLiberoArmsColor == Color.clear) {


                ColorUtility.TryParseHtmlString(Pr_LiberoArmsHexColor,out Color lrcArmsColor);
                vrcLiberoArmsColor = lrcArmsColor;
            }

            return vrcLiberoArmsColor;
        }
    }
    public Color Pr_ShirtColor {
        get {
            if (vrcShirtColor == Color.clear) {

                ColorUtility.TryParseHtmlString(Pr_ShirtHexColor, out Color lrcColor);
                vrcShirtColor = lrcColor;
            }

            return vrcShirtColor;
        }
    }

    public Color Pr_PantsColor {
        get {
            if (vrcPantsColor == Color.clear) {

                ColorUtility.TryParseHtmlString(Pr_PantsHexColor, out Color lrcColor);

                vrcPantsColor = lrcColor;
            }

            return vrcPantsColor;
        }
    }

    public Color Pr_ArmsColor {
        get {
            if (vrcArmsColor == Color.clear) {
                ColorUtility.TryParseHtmlString(Pr_ArmsHexColor, out Color lrcColor);
                vrcArmsColor = lrcColor;
            }

            return vrcArmsColor;
        }
    }

    /// <summary>
    /// Reading the libero getters here parses them if needed, and the results go straight into the
    /// new instance's private fields. The new instance's hex strings are unset, so if one of these
    /// colors is Color.clear, reading it later parses the new instance's own empty string instead.
    /// </summary>
    public TeamCostumeColors GetLiberoColors() {
        var lrcToReturn = new TeamCostumeColors();
        lrcToReturn.vrcShirtColor = Pr_LiberoShirtColor;
        lrcToReturn.vrcArmsColor = Pr_LiberoArmsColor;
        lrcToReturn.vrcPantsColor = Pr_LiberoPantsColor;
        return lrcToReturn;
    }
}
