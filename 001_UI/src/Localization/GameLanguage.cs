/*
 * Two language choices; PL has value 0, so default(GameLanguage) is PL.
 */
namespace Localization
{
    public enum GameLanguage
    {
        PL,
        ENG
    }
}
