/*
 * Describes a match: GetMatchParticipant returns both team ids and the match id through out
 * parameters.
 */
using Tournament;

namespace Match
{
    public interface IMatchPhase
    {
        void GetMatchParticipant(ITournament tournament, out int teamAId, out int teamBId, out int matchId);

        int MatchId { get; }

        int StadiumId { get; }

        string City { get; }

        bool IsOpenMatch { get; }
    }
}
