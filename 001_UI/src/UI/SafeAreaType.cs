/*
 * Safe-area layouts with explicit values 0 to 5. SaveAreaValue names the top, bottom, left and
 * right edges and the top and bottom margins, numbered implicitly.
 */
namespace UI
{
    public enum SafeAreaType
    {
        FullScreen = 0,
        TopAndTopBottomMargins = 1,
        BottomAndTopBottomMargins = 2,
        BottomAndBottomMargins = 3,
        TopAndTopMargins = 4,
        BottomAndBottomRightLeftMargins = 5,
    }

    public enum SaveAreaValue
    {
        Top,
        TopMargin,
        Bottom,
        BottomMargin,
        Left,
        Right,
    }
}
