/*
 * Directions an arrow can be drawn in: top, bottom, left or right.
 */
namespace Legacy.TeamsAndContenders
{
    public enum ArrowDrawType
    {
        ToTop,
        ToBottom,
        ToLeft,
        ToRight
    }
}
