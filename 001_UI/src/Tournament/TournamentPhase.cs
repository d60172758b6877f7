/*
 * Phase values are explicit; OneSixteenth through RoundThird (6 to 10) are numbered after Final
 * (5).
 */
namespace Tournament
{
    public enum TournamentPhase
    {
        QuickMatch = 0,
        Group = 1,
        Playoffs = 2,
        Quarterfinals = 3,
        Semifinals = 4,
        Final = 5,
        OneSixteenth = 6,
        OneEight = 7,
        RoundFirst = 8,
        RoundSecond = 9,
        RoundThird = 10,
    }
}
