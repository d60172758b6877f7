/*
 * Holds inspector-set colors for the timetable, from which TimeTableMatchRowManager picks by match
 * state, player team and row parity.
 */
using UnityEngine;

public class TimeTableColorSet : MonoBehaviour {

    public Color LightBackgroundColor;
    public Color DarkBackgroundColor;
    public Color PlayerBackgroundColor;
    public Color PlayerTeamTextColor;
    public Color OtherTeamTextColor;
    public Color MatchEndedWinTextColor;
    public Color MatchEndedLostTextColor;
    public Color MatchEndedBackgroundColor;
}
