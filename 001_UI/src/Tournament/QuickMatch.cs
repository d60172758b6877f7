/*
 * Presents a single match between two teams through the tournament interface. It is either built
 * fresh from two team ids and match settings or restored from a saved state. In both cases the two
 * teams are reloaded from the team data with the player's team first. A fresh build creates one
 * match with id 0 between Teams[0] and Teams[1], dated now. The schedule, last phase and
 * participants are null, and SetParticipants ignores its input.
 */
using System;
using System.Collections.Generic;
using Match;
using TeamsAndContenders.Single;
using UI;
using UI.Stats;

namespace Tournament
{
    public class QuickMatch : ITournament
    {
        private int _otherTeamId;

        public QuickMatch(TournamentState tournamentState)
        {
            // LoadTournament must run first because it sets PlayerTeamId and _otherTeamId, which
            // LoadTeams reads. The matches come from the state rather than being regenerated.
            LoadTournament(tournamentState);
            LoadTeams(PlayerTeamId, _otherTeamId);

        }

        public QuickMatch(int playerTeamId, int otherTeamId,
            int setLength, int tieBreakLength, DifficultyLevel difficulty)
        {
            PlayerTeamId = playerTeamId;
            _otherTeamId = otherTeamId;
            // Teams must be loaded before GenerateDataForPhase, which reads Teams[0] and Teams[1].
            LoadTeams(playerTeamId, otherTeamId);
            SetLength = setLength;
            TieBreakLength = tieBreakLength;
            DifficultyLevel = difficulty;

            GenerateDataForPhase();
        }

        private void GenerateDataForPhase()
        {
            List<TournamentMatch> tournamentMatches = new List<TournamentMatch>();
            tournamentMatches.Add(new TournamentMatch() { TeamA = Teams[0], TeamB = Teams[1], MatchDate = DateTime.Now, MatchId = 0 });

            Matches = tournamentMatches;
        }

        /// <summary>
        /// The list always gets two entries, in player-then-opponent order. An id not found in the
        /// data leaves a null in its place.
        /// </summary>
        private void LoadTeams(int playerTeamId, int otherTeamId)
        {
            List<Team> teams = TeamDataLoader.LoadTeamsDataFromXML();
            TeamPlayersLoader.LoadPlayerNames(ref teams);
            Teams = new List<Team>(2);
            Teams.Add(teams.Find(t => t.TeamId == playerTeamId));
            Teams.Add(teams.Find(t => t.TeamId == otherTeamId));
        }

        public bool IsPlayerTeamUp => false;

        /// <summary>
        /// Only the single first match decides whether the phase is over.
        /// </summary>
        public bool IsPhaseFinished => Matches[0].IsMatchEnded;

        public int PlayerTeamId { get; private set; }
        public int GroupsCount => 1;
        public int TeamsPerGroup => 2;
        public int SetLength { get; private set; }
        public int TieBreakLength { get; private set; }
        public TournamentPhase Phase => TournamentPhase.QuickMatch;
        public MatchType MatchType => MatchType.QuickMatch;
        public DifficultyLevel DifficultyLevel { get; private set; }

        public ITournamentSchedule Schedule => null;

        public ITournamentPhase LastPhaseLogic => null;

        public List<Team> Teams { get; private set; }
        public List<TournamentMatch> Matches { get; private set; }
        public List<TournamentParticipant> Participants => null;

        /// <summary>
        /// Replaces the first match with the same MatchId. An unknown id is ignored.
        /// </summary>
        public void UpdateMatch(TournamentMatch match)
        {
            TournamentMatch currentMatch = Matches.Find(m => m.MatchId == match.MatchId);
            if (currentMatch != null)
            {
                int index = Matches.IndexOf(currentMatch);
                Matches[index] = match;
            }
        }

        public void SetParticipants(List<TournamentParticipant> participants)
        {
        }

        /// <summary>
        /// The opponent id is saved under OpponentTeamId, which LoadTournament reads back into
        /// _otherTeamId.
        /// </summary>
        public void Save(ref TournamentState tournamentState)
        {
            tournamentState.SetLength = SetLength;
            tournamentState.TieBreakLength = TieBreakLength;
            tournamentState.DifficultyLevel = DifficultyLevel;
            tournamentState.MatchType = MatchType;
            tournamentState.Matches = Matches;
            tournamentState.PlayerTeamId = PlayerTeamId;
            tournamentState.OpponentTeamId = _otherTeamId;
        }

        private void LoadTournament(TournamentState stateData)
        {
            SetLength = stateData.SetLength;
            DifficultyLevel = stateData.DifficultyLevel;
            TieBreakLength = stateData.TieBreakLength;
            Matches = stateData.Matches;
            PlayerTeamId = stateData.PlayerTeamId;
            _otherTeamId = stateData.OpponentTeamId;
        }
    }
}
