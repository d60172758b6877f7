/*
 * Touch kinds; None comes last, so its value is 4, not 0.
 */
namespace Touches
{
    public enum TouchType
    {
        Serve,
        Pass,
        Strike,
        Block,
        None
    }
}
