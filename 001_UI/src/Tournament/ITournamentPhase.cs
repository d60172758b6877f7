/*
 * Phase logic: it holds its matches, reports when it is finished, applies match updates and builds
 * next-stage matches.
 */
using System.Collections.Generic;

namespace Tournament
{
    public interface ITournamentPhase
    {
        List<TournamentMatch> Matches { get; }

        bool IsFinished();

        void MakeNextStageMatches();

        void UpdateMatch(TournamentMatch match);
    }
}
