/*
 * Kinds of contender collider: worst, defense down, block, strike, or none.
 */
namespace Legacy.TeamsAndContenders
{
    public enum ContenderColliderType
    {
        Worst,
        DefenseDown,
        Block,
        Strike,
        None
    }
}
