/*
 * Three AI debug selectors, each starting at NONE = 0, so a field left at its default reads NONE.
 * Values are set explicitly, so any integer stored for these options, such as a Unity-serialized
 * field, keeps its meaning only while the numbers stay unchanged.
 */
using UnityEngine;

namespace Legacy.TeamsAndContenders.Ai
{
    public enum AiDebugPassReceive
    {
        NONE = 0,
        SWIPE_STRIKE = 1,
        STRIKE = 2,
        PASS_TO_ENEMY = 3,
        PASS_OUTSIDE_ANTENA = 4,
        PASS_TO_BROKEN_STRIKE = 5,
        SWIPE_STRIKE_BROKEN = 6,
    }
    public enum AiDebugServe
    {
        NONE = 0,
        WEAK_SERV = 1,
        OUTSIDE_ANTENA = 2,
        OUTSIDE_ARENA = 3,
        POWERFULL_STRIKE = 4,
        NEVER_SERVE = 5,
    }
    public enum AiDebugStrike
    {
        NONE = 0,
        OUTSIDE_ANTENA = 1,
        LINE = 2,
        OUTSIDE_ARENA = 3,
        WEAK_STRIKE = 4,
        POWERFULL_STRIKE = 5,
        PRECISION_STRIKE = 6,
        PRECISION_LINE_STRIKE = 7,
        PRECISION_POWERFULL_STRIKE = 8,
    }
}
