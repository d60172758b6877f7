/*
 * An extension that returns true only for the six reserve slots R1 to R6 of an in-match position;
 * every other value gives false.
 */
using UnityEngine;

public static class PositionOnMatchExt {
    public static bool IsReservePosition(this En_PositionInMatch vrpPosition) {
        switch (vrpPosition) {
            case En_PositionInMatch.R1:
            case En_PositionInMatch.R2:
            case En_PositionInMatch.R3:
            case En_PositionInMatch.R4:
            case En_PositionInMatch.R5:
            case En_PositionInMatch.R6:
                return true;
        }
        return false;
    }
}
