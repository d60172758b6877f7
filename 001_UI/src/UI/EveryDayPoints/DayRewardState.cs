/*
 * Explicit reward states; NonActive is 0, and therefore the default.
 */
namespace UI.EveryDayPoints
{
    public enum DayRewardState
    {
        NonActive = 0,
        Active = 1,
        PickedUp = 2,
    }
}
