/*
 * Phases of a drag gesture: started, dragging, ended, or none.
 */
namespace Legacy.TeamsAndContenders
{
    public enum DragState
    {
        Started,
        Dragging,
        Ended,
        None
    }
}
