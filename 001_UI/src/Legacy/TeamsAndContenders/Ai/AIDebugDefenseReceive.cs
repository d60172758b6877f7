/*
 * Debug overrides for how the AI receives in defense, ranging from not receiving at all to random,
 * perfect or aimed receives.
 */
namespace Legacy.TeamsAndContenders.Ai
{
    public enum AIDebugDefenseReceive
    {
        NONE,
        NO_RECEIVE,
        RECEIVE_IN_RANDOM_DIRECTION_NO_SECOND_RECEIVE,
        RANDOM_FULL_FIELD,
        RANDOM_OWN_FIELD,
        PERFECT,
        TO_OPPOSITION_CENTER,
        TO_OPPOSITION_OUTSIDE_LINE,
        ON_NET
    }
}
