/*
 * Holds a player's team id, name and nominal position string, with helpers that turn the position
 * into an enum value and a short localization tag.
 */
using UnityEngine;

public class Player {
    #region VARIABLES
    public int Pr_TeamId { get; set; }
    public string Pr_Name { get; set; }
    public string Pr_NominalPosition { get; set; }
    #endregion
    #region METHODS
    public override string ToString() {
        return "Name : " + Pr_Name + " NominalPosition " + Pr_NominalPosition ;
    }
    public En_PlayerPositionName GetPlayerPosition() {
        // Matching is exact and case-sensitive through CompareTo, so an empty, null, lowercase or
        // unknown position all end up as HITTER.
        if (string.IsNullOrEmpty(Pr_NominalPosition)) {
            return En_PlayerPositionName.HITTER;
        }
        if (Pr_NominalPosition.CompareTo("ATTACKER") == 0) {
            return En_PlayerPositionName.ATTACKER;
        }
        if (Pr_NominalPosition.CompareTo("SETTER") == 0) {
            return En_PlayerPositionName.SETTER;
        }
        if (Pr_NominalPosition.CompareTo("LIBERO") == 0) {
            return En_PlayerPositionName.LIBERO;
        }
        if (Pr_NominalPosition.CompareTo("HITTER") == 0) {
            return En_PlayerPositionName.HITTER;
        }
        if (Pr_NominalPosition.CompareTo("MIDDLE") == 0) {
            return En_PlayerPositionName.MIDDLE;
        }
        return En_PlayerPositionName.HITTER;
    }

    public string GetDisplayShortPositionTag() {
        if (string.IsNullOrEmpty(Pr_NominalPosition)) {
            return "POS_HITTER";
        }
        // Upper-cases the position, so "setter" gives "POS_SETTER" even though GetPlayerPosition
        // would read it as HITTER.
        return "POS_" + Pr_NominalPosition.ToUpper();
    }
    #endregion
}
