/*
 * Holds one day of the schedule: its group, phase and base date, plus parallel lists of kick-off
 * times and match definitions. The getters take a slot index that reads both lists at the same
 * position, so the i-th AddMatchDateTime pairs with the i-th AddMatch only through call order. An
 * index past either list throws.
 */
using System;
using System.Collections.Generic;
using Match;

namespace Tournament
{
    public class MatchDay
    {
        public string GroupId { get; set; }
        public TournamentPhase Phase { get; set; }
        public DateTime Date { internal get; set; }
        /// <summary>
        /// Each entry is Date plus an offset, fixed at the moment it is added.
        /// </summary>
        private readonly List<DateTime> _matchesDates;
        private readonly List<IMatchPhase> _matchesOnDay;


        public MatchDay()
        {
            GroupId = "";
            _matchesDates = new List<DateTime>();
            _matchesOnDay = new List<IMatchPhase>();
        }

        /// <summary>
        /// Date must be set before this call, because a later change to Date does not move times
        /// already added. Example: Date at midnight with 18 and 30 gives 18:30 that day.
        /// </summary>
        public void AddMatchDateTime(int hours, int minutes)
        {
            DateTime tmp = Date;
            tmp = tmp.AddHours(hours);
            tmp = tmp.AddMinutes(minutes);
            _matchesDates.Add(tmp);
        }

        public void AddMatch(IMatchPhase match)
        {
            _matchesOnDay.Add(match);
        }

        /// <summary>
        /// Which teams play is decided by the stored match definition, which receives the
        /// tournament to resolve them.
        /// </summary>
        public void GetMatchParticipants(ITournament tournament, int matchNumberOnDay,
            out int teamAId, out int teamBId, out int matchId)
        {
            _matchesOnDay[matchNumberOnDay].GetMatchParticipant(tournament, out teamAId, out teamBId, out matchId);
        }

        public int GetMatchId(int matchNumberOnDay)
        {
            return _matchesOnDay[matchNumberOnDay].MatchId;
        }

        public string GetCity(int matchNumberOnDay)
        {
            return _matchesOnDay[matchNumberOnDay].City;
        }

        public int GetStadiumId(int matchNumberOnDay)
        {
            return _matchesOnDay[matchNumberOnDay].StadiumId;
        }

        public bool IsOpenMatch(int matchNumberOnDay)
        {
            return _matchesOnDay[matchNumberOnDay].IsOpenMatch;
        }

        public DateTime GetMatchDateTime(int matchNumberOnDay)
        {
            return _matchesDates[matchNumberOnDay];
        }

        public static List<MatchDay> FindMatchDayByPhase(List<MatchDay> dayMatches, TournamentPhase phase)
        {
            return dayMatches.FindAll(x => x.Phase == phase);
        }

        public static List<MatchDay> FindMatchDayByGroupId(List<MatchDay> dayMatches, string groupId)
        {
            // Only group-phase days match, even when a playoff day carries the same GroupId.
            return dayMatches.FindAll(x => x.GroupId.Equals(groupId) && x.Phase == TournamentPhase.Group);
        }
    }
}
