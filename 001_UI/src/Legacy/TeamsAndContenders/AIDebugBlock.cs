/*
 * Debug switch for AI blocking, either NONE or NO_BLOCK.
 */
namespace Legacy.TeamsAndContenders
{
    public enum AIDebugBlock
    {
        NONE,
        NO_BLOCK
    }
}
