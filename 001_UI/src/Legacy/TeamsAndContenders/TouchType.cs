/*
 * Touch input kinds: dragging, or touching an item.
 */
namespace Legacy.TeamsAndContenders.Types
{
    public enum TouchType
    {
        DRAG,
        TOUCH_ITEM
    }
}
