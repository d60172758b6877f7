/*
 * Three explicit values; CEV is 0, so it is the default.
 */
namespace Saveable
{
    public enum GroupComparator
    {
        CEV = 0,
        New= 1,
        WORLD_CHAMPIONSHIP_2018 = 2,
    }
}
