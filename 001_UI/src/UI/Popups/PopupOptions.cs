/*
 * Popup button sets, popup results and popup sizes. PopupOptions and PopupSize use explicit
 * values, and PopupResultType numbers implicitly from Positive at 0.
 */
namespace UI.Popups
{
    public enum PopupOptions
    {
        Positive = 0,
        PositiveNegative = 1,
        PositiveNegativeCancel = 2,
        PositiveCancel = 3,
    }

    public enum PopupResultType
    {
        Positive,
        Negative,
        Cancel
    }

    public enum PopupSize
    {
        W800H600 = 0,
        W800H400 = 1,
        W600H400 = 2,
        W400H400 = 3,
    }
}
