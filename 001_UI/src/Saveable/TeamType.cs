/*
 * Two team kinds; International is 0, and therefore the default value.
 */
namespace Saveable
{
    public enum TeamType
    {
        International,
        Club
    }
}
