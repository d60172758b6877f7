/*
 * Builds the knockout rounds one at a time from the tournament's current phase. Each step replaces
 * Matches with a new list whose teams come, by position, from the winners (or, for third place,
 * the losers) of the previous list. The round order Playoffs, Quarterfinals, Semifinals, Final
 * therefore depends on the previous round's list still being in Matches. Every match takes its
 * time, city, stadium and id from slot i of day 0 of that phase in the schedule.
 */
using System.Collections.Generic;
using TeamsAndContenders.Single;

namespace Tournament
{
    public class PlayoffsPhase : ITournamentPhase
    {
        public List<TournamentMatch> Matches { get; set; }
        private const string PLAYOFFS_IDS = "playOffsIds";

        private readonly ITournament _tournament;

        public PlayoffsPhase(ITournament tournament)
        {
            _tournament = tournament;
            Matches = new List<TournamentMatch>();
        }

        /// <summary>
        /// An empty list counts as finished, and Matches starts empty.
        /// </summary>
        public bool IsFinished()
        {
            foreach (TournamentMatch match in Matches)
            {
                if (!match.IsMatchEnded)
                {
                    return false;
                }
            }
            return true;
        }

        public void MakeNextStageMatches()
        {
            // Any other phase leaves Matches unchanged.
            switch (_tournament.Phase)
            {
                case TournamentPhase.Playoffs:
                    MakePlayoffsMatches();
                    break;
                case TournamentPhase.Quarterfinals:
                    MakeQuarterFinalsMatches();
                    break;
                case TournamentPhase.Semifinals:
                    MakeSemiFinalMatches();
                    break;
                case TournamentPhase.Final:
                    MakeFinalMatches();
                    break;
            }
        }

        /// <summary>
        /// Needs at least two previous matches. Slot 0 becomes the third-place match between their
        /// losers, and slot 1 becomes the final between their winners.
        /// </summary>
        private void MakeFinalMatches()
        {
            List<TournamentMatch> lastMatches = Matches;
            Matches = new List<TournamentMatch>();

            MatchDay matchDay = _tournament.Schedule.GetMatchDay("", 0, TournamentPhase.Final);
            System.DateTime matchTime = matchDay.GetMatchDateTime(0);
            string city = matchDay.GetCity(0);
            int stadiumId = matchDay.GetStadiumId(0);

            // Called here only for the match id; the team ids it gives are replaced by the
            // previous results just below.
            matchDay.GetMatchParticipants(_tournament, 0,
                out int teamAId, out int teamBId, out int matchId);

            teamAId = lastMatches[0].GetLostTeamId();
            teamBId = lastMatches[1].GetLostTeamId();

            Team teamA = _tournament.Teams.Find(t => t.TeamId == teamAId);
            Team teamB = _tournament.Teams.Find(t => t.TeamId == teamBId);

            TournamentMatch match3rdPlace = CreateMatch(teamA, teamB, matchId, matchTime, city, stadiumId);
            Matches.Add(match3rdPlace);

            matchTime = matchDay.GetMatchDateTime(1);
            city = matchDay.GetCity(1);
            stadiumId = matchDay.GetStadiumId(1);
            matchDay.GetMatchParticipants(_tournament, 1, out teamAId, out teamBId, out matchId);

            teamAId = lastMatches[0].GetWinTeamId();
            teamBId = lastMatches[1].GetWinTeamId();

            teamA = _tournament.Teams.Find(t => t.TeamId == teamAId);
            teamB = _tournament.Teams.Find(t => t.TeamId == teamBId);

            TournamentMatch finalMatch= CreateMatch(teamA, teamB, matchId, matchTime, city, stadiumId);
            Matches.Add(finalMatch);
        }

        private void MakeSemiFinalMatches()
        {
            List<TournamentMatch> lastMatches = Matches;
            Matches = new List<TournamentMatch>();

            // Winners of consecutive previous matches meet. Four quarterfinals give two
            // semifinals: winner 0 against winner 1, and winner 2 against winner 3.
            int semiFinalsCount = lastMatches.Count / 2;
            for (int i = 0; i < semiFinalsCount; i++)
            {
                MatchDay matchDay = _tournament.Schedule.GetMatchDay("", 0, TournamentPhase.Semifinals);
                System.DateTime matchTime = matchDay.GetMatchDateTime(i);
                string city = matchDay.GetCity(i);
                int stadiumId = matchDay.GetStadiumId(i);

                matchDay.GetMatchParticipants(_tournament, i, out int teamAId, out int teamBId, out int matchId);

                teamAId = lastMatches[2 * i].GetWinTeamId();
                teamBId = lastMatches[2 * i + 1].GetWinTeamId();

                Team teamA = _tournament.Teams.Find(t => t.TeamId == teamAId);
                Team teamB = _tournament.Teams.Find(t => t.TeamId == teamBId);

                TournamentMatch match = CreateMatch(teamA, teamB, matchId, matchTime, city, stadiumId);
                Matches.Add(match);
            }
        }

        /// <summary>
        /// Team A comes from the schedule slot. Team B is the winner of a previous match chosen by
        /// a fixed map: 0 takes 2, 1 takes 3, 2 takes 0 and 3 takes 1. For example, quarterfinal 1
        /// takes the winner of previous match 3.
        /// </summary>
        private void MakeQuarterFinalsMatches()
        {
            List<TournamentMatch> lastMatches = Matches;
            Matches = new List<TournamentMatch>();

            int quarterFinalCount = _tournament.GroupsCount;
            int skip = 0;
            
            for (int i = 0; i < quarterFinalCount; i++)
            {
                MatchDay matchDay = _tournament.Schedule.GetMatchDay(
                    "", 0, TournamentPhase.Quarterfinals);
                System.DateTime matchTime = matchDay.GetMatchDateTime(i);
                string city = matchDay.GetCity(i);
                int stadiumId = matchDay.GetStadiumId(i);

                matchDay.GetMatchParticipants(_tournament, i,
                    out int teamAId, out int teamBId, out int matchId);

                switch (i)
                {
                    case 0:
                        skip = 2;
                        break;
                    case 2:
                        skip = 0;
                        break;
                    case 1:
                        skip = 3;
                        break;
                    case 3:
                        skip = 1;
                        break;
                }

                teamBId = lastMatches[skip].GetWinTeamId();

                Team teamA = _tournament.Teams.Find(t => t.TeamId == teamAId);
                Team teamB = _tournament.Teams.Find(t => t.TeamId == teamBId);

                 TournamentMatch match =
                     CreateMatch(teamA, teamB, matchId, matchTime, city, stadiumId);
                Matches.Add(match);
            }
        }

        /// <summary>
        /// The first knockout round: both teams come only from the schedule, one match per group.
        /// </summary>
        private void MakePlayoffsMatches()
        {
            Matches = new List<TournamentMatch>();
            int playoffsCount = _tournament.GroupsCount;
            for (int i = 0; i < playoffsCount; i++)
            {
                MatchDay matchDay = _tournament.Schedule.GetMatchDay(
                    "", 0, TournamentPhase.Playoffs);
                System.DateTime matchTime = matchDay.GetMatchDateTime(i);
                string city = matchDay.GetCity(i);
                int stadiumId = matchDay.GetStadiumId(i);

                matchDay.GetMatchParticipants(_tournament, i, out int teamAId, out int teamBId, out int matchId);
                Team teamA = _tournament.Teams.Find(t => t.TeamId == teamAId);
                Team teamB = _tournament.Teams.Find(t => t.TeamId == teamBId);
                TournamentMatch match = CreateMatch(teamA, teamB, matchId, matchTime, city, stadiumId);
                Matches.Add(match);
            }
        }

        private TournamentMatch CreateMatch(Team teamA, Team teamB, int matchId,
            System.DateTime matchDate, string city, int stadiumId)
        {
            return new TournamentMatch()
            {
                TeamA = teamA,
                TeamB = teamB,
                MatchId = matchId,
                MatchDate = matchDate,
                City = city,
                StadiumId = stadiumId
            };
        }

        /// <summary>
        /// Stores this phase's list object itself, so later updates to it are visible through the
        /// state.
        /// </summary>
        public void SaveState(ref TournamentState state)
        {
            state.Matches = Matches;
        }

        /// <summary>
        /// Replaces the first match with the same MatchId. An unknown id is ignored.
        /// </summary>
        public void UpdateMatch(TournamentMatch match)
        {
            TournamentMatch currentMatch = Matches.Find(m => m.MatchId == match.MatchId);
            if(currentMatch != null)
            {
                int index = Matches.IndexOf(currentMatch);
                Matches[index] = match;
            }
        }
    }
}
