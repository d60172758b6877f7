/*
 * Two match kinds with explicit values; QuickMatch is 0, the default.
 */
namespace Match
{
    public enum MatchType
    {
        QuickMatch = 0,
        Tournament = 1,
    }
}
