/*
 * Five entries with implicit values 0 to 4, in declared order.
 */
namespace UI.MoreGames
{
    public enum MoreGames
    {
        Defense39,
        AnotherDream,
        DocumentScanner,
        Bomber,
        TappingDots,
    }
}
