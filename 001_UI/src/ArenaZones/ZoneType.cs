/*
 * Names the kinds of arena zone: block, attack, defend and normal.
 */
namespace ArenaZones
{
    public enum ZoneType
    {
        Block,
        Attack,
        Defend,
        Normal
    }
}
