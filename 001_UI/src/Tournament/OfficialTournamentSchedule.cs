/*
 * Answers schedule lookups from one list of match days. A group-phase request keeps the days for
 * that group, and any other phase keeps the days of that phase with groupId ignored. The day
 * argument then indexes the filtered days in their stored order, so list order defines day
 * numbering. An index past the end throws ArgumentOutOfRangeException.
 */
using System.Collections.Generic;

namespace Tournament
{
    public class OfficialTournamentSchedule : ITournamentSchedule
    {
        private readonly List<MatchDay> _matchDays;

        public OfficialTournamentSchedule(List<MatchDay> matchDays)
        {
            _matchDays = matchDays;
        }

        public MatchDay GetMatchDay(string groupId, int day, TournamentPhase tournamentPhase)
        {
            return tournamentPhase == TournamentPhase.Group
                ? GetMatchDayForGroup(groupId, day)
                : GetMatchDayForPlayoffs(tournamentPhase, day);
        }

        private MatchDay GetMatchDayForPlayoffs(TournamentPhase phase, int day)
        {
            List<MatchDay> matchDays = _matchDays.FindAll(m => m.Phase == phase);
            return matchDays[day];
        }

        private MatchDay GetMatchDayForGroup(string groupId, int day)
        {
            List<MatchDay> matchDays = _matchDays.FindAll(m => m.Phase == TournamentPhase.Group
                                                                             && m.GroupId.Equals(groupId));
            return matchDays[day];
        }
    }
}
