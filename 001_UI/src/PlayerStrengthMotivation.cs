/*
 * Holds a player's motivation state in a form that can be serialized to XML, with the element
 * names set by the attributes. Convert builds one from an older PlayerStateData record by copying
 * its three matching fields.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

[XmlRoot("PlayerStrengthMotivation")]
public class PlayerStrengthMotivation {
    [XmlElement("IsMotivated")]
    public bool Pr_IsMotivated { get; set; }
    [XmlElement("PointsSumWhenMotivationCanceled")]
    public int Pr_PointsSumMotivatedIsCanceled { get; set; }
    [XmlElement("DontResetAfterSetChange")]
    public bool Pr_DontResetAfterSetChanged { get; set; }

    public static PlayerStrengthMotivation Convert(PlayerStateData vrpOld) {
        PlayerStrengthMotivation vrlNewData = new PlayerStrengthMotivation();
        vrlNewData.Pr_IsMotivated = vrpOld.Pr_Strength_IsMotivated;
        vrlNewData.Pr_PointsSumMotivatedIsCanceled = vrpOld.Pr_Strength_PointsSumMotivatedIsCanceled;
        vrlNewData.Pr_DontResetAfterSetChanged = vrpOld.Pr_Strength_DontResetAfterSetChanged;

        return vrlNewData;
    }
}
