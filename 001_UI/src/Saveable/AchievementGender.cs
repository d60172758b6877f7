/*
 * Four implicit values: MEN 0, WOMEN 1, BOTH 2, BOTH_SEPARATELY 3.
 */
namespace Saveable
{
    public enum AchievementGender
    {
        MEN,
        WOMEN,
        BOTH,
        BOTH_SEPARATELY
    }
}
