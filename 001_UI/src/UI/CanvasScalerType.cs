/*
 * Four explicit options: three MatchWidthOrHeight variants, and NotDependent at value 3.
 */
namespace UI
{
    public enum CanvasScalerType
    {
        MatchWidthOrHeight0 = 0,
        MatchWidthOrHeight1 = 1,
        MatchWidthOrHeight07 = 2,
        NotDependent = 3,
    }
}
