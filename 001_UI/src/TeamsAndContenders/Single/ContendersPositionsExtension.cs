using Legacy.TeamsAndContenders;
using Saveable;
using UnityEngine;

namespace TeamsAndContenders.Single
{
    static class ContendersPositionsExtension
    {

        public static bool IsNone(this ContenderStartingPosition position)
        {
            return position == ContenderStartingPosition.NONE1 || position == ContenderStartingPosition.NONE2;
        }

        public static bool IsStadiumPosition(this ContenderStartingPosition position)
        {
            // Counts every value from 0 to BD as a stadium position, so the enum order must
            // keep these values together.
            return position >= 0 && position <= ContenderStartingPosition.BD;
        }

        public static bool IsBullpenPosition(this ContenderStartingPosition position)
        {
            // Relies on R1 to R5 being consecutive in the enum.
            return position >= ContenderStartingPosition.R1 && position <= ContenderStartingPosition.R5;
        }

        public static bool IsMatchPositionOnFiled(this PositionInMatch position)
        {
            // Every value up to BR counts as on court and every later value counts as a
            // reserve, so new enum members must be added after the reserve range.
            return position <= PositionInMatch.BR;
        }

        public static bool IsReservePosition(this PositionInMatch position)
        {
            return !position.IsMatchPositionOnFiled();
        }

        /// <summary>
        /// Liberos wear separate colours. Every other position uses the team's main kit.
        /// </summary>
        public static Color GetContenderShirtColor(this TeamInfo info, ContenderPositionName positionName)
        {
            return positionName == ContenderPositionName.LIBERO ? info.Colors.LiberoShirt : info.Colors.Shirt;
        }

        public static Color GetContenderPantsColor(this TeamInfo info, ContenderPositionName positionName)
        {
            return positionName == ContenderPositionName.LIBERO ? info.Colors.LiberoPants : info.Colors.Pants;
        }

        public static Color GetContenderArmsColor(this TeamInfo info, ContenderPositionName positionName)
        {
            return positionName == ContenderPositionName.LIBERO ? info.Colors.LiberoArms : info.Colors.Arms;
        }
    }
}
