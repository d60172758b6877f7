/*
 * A serializable set of eight Colors for a timetable: light, dark and player backgrounds,
 * player-team and other-team text, and win, loss and background colors for ended matches. Its
 * public fields are serialized by Unity.
 */
using UnityEngine;

namespace UI.TimeTable
{
    [System.Serializable]
    public struct TimeTableColorSet
    {
        public Color LightBackgroundColor;

        public Color DarkBackgroundColor;

        public Color PlayerBackgroundColor;

        public Color PlayerTeamTextColor;

        public Color OtherTeamTextColor;

        public Color MatchEndedWinTextColor;

        public Color MatchEndedLostTextColor;

        public Color MatchEndedBackgroundColor;
    }
}
