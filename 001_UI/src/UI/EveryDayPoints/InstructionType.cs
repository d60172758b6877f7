/*
 * Instruction kinds numbered 0 to 10; None is 0, so an unset field reads None.
 */
namespace UI.EveryDayPoints
{
    public enum InstructionType
    {
        None = 0,
        EveryDayPoints = 1,
        SelectTeam = 2,
        SelectTournament = 3,
        BeforeMatch = 4,
        GameChangeInstruction = 5,
        CoachTime = 6,
        Change = 7,
        Achievement = 8,
        Training = 9,
        StartingLineup = 10,
    }
}
