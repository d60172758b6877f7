/*
 * Kinds of block: supposed or imitated.
 */
namespace Legacy.TeamsAndContenders
{
    public enum BlockType
    {
        Supposed,
        Imitated
    }
}
