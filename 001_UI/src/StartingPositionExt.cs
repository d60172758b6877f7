/*
 * Extensions that sort starting positions into groups: the two NONE values, the court spots plus
 * BD, and the five R slots. Any value outside a group's list gives false for that group.
 */
using UnityEngine;

public static class StartingPositionExt {
    public static bool IsNone(this En_StartingPosition vrpPosition) {
        if (vrpPosition == En_StartingPosition.NONE1 || vrpPosition == En_StartingPosition.NONE2) {
            return true;
        }
        return false;
    }

    public static bool IsStadiumPosition(this En_StartingPosition vrpPosition) {
        switch (vrpPosition) {
            case En_StartingPosition.FL:
            case En_StartingPosition.FC:
            case En_StartingPosition.FR:
            case En_StartingPosition.BL:
            case En_StartingPosition.BC:
            case En_StartingPosition.BR:
            // BD counts as a stadium position together with the six front and back spots.
            case En_StartingPosition.BD:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Only R1 to R5 count here, one fewer than the reserve slots in PositionOnMatchExt.
    /// </summary>
    public static bool IsBullpenPosition(this En_StartingPosition vrpPosition) {
        switch (vrpPosition) {
            case En_StartingPosition.R1:
            case En_StartingPosition.R2:
            case En_StartingPosition.R3:
            case En_StartingPosition.R4:
            case En_StartingPosition.R5:
                return true;
        }
        return false;
    }
}
