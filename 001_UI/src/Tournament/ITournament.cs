/*
 * Tournament contract. It exposes setup values such as group count, teams per group, set and
 * tie-break lengths and difficulty. It also exposes the current phase and its logic, the schedule,
 * and lists of teams, matches and participants. Matches change through UpdateMatch, the
 * participant list is replaced through SetParticipants, and Save writes into a TournamentState
 * passed by ref.
 */
using System.Collections.Generic;
using Match;
using TeamsAndContenders.Single;
using UI;

namespace Tournament
{
    public interface ITournament
    {
        bool IsPlayerTeamUp { get; }

        bool IsPhaseFinished { get; }

        int PlayerTeamId { get; }

        int GroupsCount { get; }

        int TeamsPerGroup { get; }

        int SetLength { get; }

        int TieBreakLength { get; }

        TournamentPhase Phase { get; }

        MatchType MatchType { get; }

        DifficultyLevel DifficultyLevel { get; }

        ITournamentSchedule Schedule { get; }

        ITournamentPhase LastPhaseLogic { get; }

        List<Team> Teams { get; }

        List<TournamentMatch> Matches { get; }

        List<TournamentParticipant> Participants { get; }

        void UpdateMatch(TournamentMatch match);

        void SetParticipants(List<TournamentParticipant> participants);

        void Save(ref TournamentState tournamentState);
    }
}
