/*
 * Numbering starts at 1, so default(RewardDay) is 0, which names no member.
 */
namespace UI.EveryDayPoints
{
    public enum RewardDay
    {
        Day1 = 1,
        Day2 = 2,
        Day3 = 3,
        Day4 = 4,
        Day5 = 5,
    }
}
