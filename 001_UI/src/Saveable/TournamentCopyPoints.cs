/*
 * Three implicit values; DontCopy is 0, which makes it the default choice.
 */
namespace Saveable
{
    public enum TournamentCopyPoints
    {
        DontCopy,
        CopyForSameTeams,
        CopyOnlyPoints
    }
}
