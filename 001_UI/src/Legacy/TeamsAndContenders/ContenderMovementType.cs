/*
 * Why a contender moves: normal play, a contender change or a block.
 */
namespace Legacy.TeamsAndContenders
{
    public enum ContenderMovementType
    {
        Normal,
        ContenderChange,
        Block
    }
}
