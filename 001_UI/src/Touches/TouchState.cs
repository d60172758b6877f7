namespace Touches
{
    /// <summary>
    /// Input state sent in MouseTouchRequest.InputState; MouseManager reads 0 as down, 1 as up and
    /// anything else as a click without dragging, so the order must stay.
    /// </summary>
    public enum TouchState : byte
    {
        OnMouseDown,
        OnMouseUp,
        NonDraggingMouseUp
    }
}
