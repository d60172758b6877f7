/*
 * Looks up a MatchDay by group id, day number and tournament phase.
 */
namespace Tournament
{
    public interface ITournamentSchedule
    {
        MatchDay GetMatchDay(string groupId, int day, TournamentPhase tournamentPhase);
    }
}
