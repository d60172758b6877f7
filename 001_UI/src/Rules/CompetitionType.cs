
/*
 * Competition kinds with explicit values 0 to 7; CEV is 0, and therefore the default.
 */
namespace Rules
{
    public enum CompetitionType
    {
        CEV = 0,
        QuickMatch = 1,
        PlusLiga = 2,
        NationsCup = 3,
        WorldChampionship2018 = 4,
        NationsCupWomen = 5,
        CEVWomen = 6,
        QuickMatchMultiplayer = 7,
    }
}
