/*
 * Builds the group-stage matches for a tournament along one of two paths. The random path shuffles
 * a copy of the teams and makes a round-robin per group. The official path keeps the tournament's
 * team order and takes each pairing from the schedule. Both paths cut the teams into consecutive
 * blocks of TeamsPerGroup, label the groups with letters from A, store each team's group through
 * SetParticipants, and return the matches sorted. MakeNextStageMatches or LoadState must fill
 * Matches before IsFinished, UpdateMatch or SaveState read it.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Collections;
using TeamsAndContenders.Single;
using UI;

namespace Tournament
{
    public class GroupPhase : ITournamentPhase
    {
        public List<TournamentMatch> Matches { get; private set; }
        private ITournament _tournament;
        string[] _groups;
        bool _randomTournament;

        public GroupPhase(ITournament tournament, bool randomTournament = false)
        {
            _tournament = tournament;
            _groups = GetGroupNames(tournament.GroupsCount);
            _randomTournament = randomTournament;
        }

        /// <summary>
        /// Labels are consecutive Unicode letters from 'A': a count of 3 gives "A", "B", "C". The
        /// constructor and GetDirectPromoTeams both call this, so their labels match the groupId
        /// values stored on participants.
        /// </summary>
        public static string[] GetGroupNames(int groupCount)
        {
            string[] names = new string[groupCount];

            for (int i = 0; i < groupCount; i++)
            {
                names[i] = char.ConvertFromUtf32(65 + i);
            }
            return names;
        }

        public static List<Team> GetDirectPromoTeams(ITournament tournament)
        {
            List<Team> teams = tournament.Teams;
            string[] groupNames = GetGroupNames(tournament.GroupsCount);

            List<Team> directPromoTeams = new List<Team>(tournament.GroupsCount);
            List<TournamentParticipant> tournamentParticipants = tournament.Participants;

            // For each group, this sorts its participants by their own comparison and takes the
            // first. A group with no participants throws at the index, and a team id missing from
            // Teams adds null.
            foreach (string groupName in groupNames)
            {
                List<TournamentParticipant> temp = TournamentParticipant.GetTournamentParticipantForGroupId(tournamentParticipants, groupName);
                temp.Sort();
                int teamId = temp[0].TeamId;

                directPromoTeams.Add(teams.Find(x => x.TeamId == teamId));
            }
            return directPromoTeams;
        }

        public List<TournamentMatch> MakeRandomGroup()
        {
            List<TournamentParticipant> teamsToParticipants = new List<TournamentParticipant>();
            List<TournamentMatch> tournamentMatches = new List<TournamentMatch>();
            int groupCount = _tournament.GroupsCount;
            int teamsOnGroup = _tournament.TeamsPerGroup;

            // The copy is shuffled, so the order of _tournament.Teams is left as it is.
            List<Team> teams = new List<Team>(_tournament.Teams);
            teams.Shuffle();

            string groupId = string.Empty;
            // Only GroupsCount * TeamsPerGroup teams are placed, and any extra teams are ignored.
            // With 4 groups of 4, i = 0 gives group A teams 0-3 and i = 4 gives group B teams 4-7.
            // GetRange throws if there are fewer teams than that.
            for (int i = 0; i < (groupCount * teamsOnGroup); i++)
            {
                // At the start of each block the group label changes and that group's matches are
                // made once. The later iterations in the block reuse groupId to tag their
                // participants.
                if (i % teamsOnGroup == 0)
                {
                    int group = i / teamsOnGroup;
                    groupId = _groups[group];

                    List<Team> teamsOnThisGroup = teams.GetRange(i, teamsOnGroup);
                    tournamentMatches.AddRange(CreateRandomMatchesForGroup(teamsOnThisGroup, groupId));
                }
                teamsToParticipants.Add(new TournamentParticipant(teams[i].TeamId, groupId));
            }

            tournamentMatches.Sort();
            // Participants are handed over only after every group has been assigned.
            _tournament.SetParticipants(teamsToParticipants);
            return tournamentMatches;
        }

        public List<TournamentMatch> MakeOfficialGroup()
        {
            List<TournamentParticipant> teamsToParticipants = new List<TournamentParticipant>();
            List<TournamentMatch> tournamentMatches = new List<TournamentMatch>();
            int groupCount = _tournament.GroupsCount;
            int teamsOnGroup = _tournament.TeamsPerGroup;
            int teamsInGroupPhaseCount = groupCount * teamsOnGroup;

            // No shuffle here: the order of the tournament's team list alone decides which group
            // each team lands in.
            List<Team> teamsAll = _tournament.Teams;

            string groupId = string.Empty;
            for (int i = 0; i < teamsInGroupPhaseCount; i++)
            {
                if (i % teamsOnGroup == 0)
                {
                    int group = i / teamsOnGroup;
                    groupId = _groups[group];

                    List<Team> teamsOnThisGroup = teamsAll.GetRange(i, teamsOnGroup);
                    tournamentMatches.AddRange(CreateOfficialMatchesOnGroup(teamsOnThisGroup, groupId));
                }

                var team = teamsAll[i];
                teamsToParticipants.Add(new TournamentParticipant(team.TeamId, groupId));
            }

            tournamentMatches.Sort();
            _tournament.SetParticipants(teamsToParticipants);
            return tournamentMatches;
        }

        /// <summary>
        /// Circle-method round-robin: teamsOnGroup[0] stays fixed while halfTeams rotates by one
        /// slot per day. With 4 teams, halfTeams is [t2, t3, t1]. Day 0 gives t2-t0 and t3-t1, day
        /// 1 gives t3-t0 and t1-t2, and day 2 gives t1-t0 and t2-t3, so every pair meets once. This
        /// trace uses an even team count.
        /// </summary>
        private List<TournamentMatch> CreateRandomMatchesForGroup(List<Team> teamsOnGroup, string groupId)
        {
            List<TournamentMatch> matches = new List<TournamentMatch>();

            int matchesInDay = teamsOnGroup.Count - 1;
            int matchesInHalfDay = teamsOnGroup.Count / 2;

            List<Team> halfTeams = new List<Team>();
            halfTeams.AddRange(teamsOnGroup.Skip(matchesInHalfDay).Take(matchesInHalfDay));
            halfTeams.AddRange(teamsOnGroup.Skip(1).Take(matchesInHalfDay - 1).ToArray().Reverse());

            int halfTeamCount = halfTeams.Count;

            for (int day = 0; day < matchesInDay; day++)
            {
                int iT = day % halfTeamCount;

                // The schedule supplies one MatchDay per group and day. Slot j on that day gives
                // the id, city, stadium, time and opening flag for the j-th pairing, and slot 0
                // always holds the fixed team's match.
                MatchDay matchDay = _tournament.Schedule.GetMatchDay(groupId, day, TournamentPhase.Group);

                int matchId = matchDay.GetMatchId(0);
                string city = matchDay.GetCity(0);
                int stadiumId = matchDay.GetStadiumId(0);
                bool openMatch = matchDay.IsOpenMatch(0);

                matches.Add(CreateMatch(halfTeams[iT], teamsOnGroup[0], matchId,
                matchDay.GetMatchDateTime(0), city, openMatch, stadiumId));

                for (int j = 1; j < matchesInHalfDay; j++)
                {
                    // prev and next walk outward in opposite directions from iT, so each day the
                    // remaining rotated teams pair off symmetrically.
                    int prev = (day + j) % halfTeamCount;
                    int next = (day + halfTeamCount - j) % halfTeamCount;

                    matchId = matchDay.GetMatchId(j);
                    city = matchDay.GetCity(j);
                    stadiumId = matchDay.GetStadiumId(j);
                    openMatch = matchDay.IsOpenMatch(j);

                    matches.Add(CreateMatch(halfTeams[prev], halfTeams[next], matchId,
                            matchDay.GetMatchDateTime(j), city, openMatch, stadiumId));
                }
            }
            return matches;
        }

        /// <summary>
        /// Pairings come from the schedule, not from the team order. Each scheduled team id is
        /// looked up only inside this group's block, so an id from another group yields a null
        /// team.
        /// </summary>
        private List<TournamentMatch> CreateOfficialMatchesOnGroup(List<Team> teamsOnGroup, string groupId)
        {
            List<TournamentMatch> matches = new List<TournamentMatch>();

            int matchesInDay = teamsOnGroup.Count - 1;
            int matchesInHalfDay = teamsOnGroup.Count / 2;

            for (int day = 0; day < matchesInDay; day++)
            {
                for (int j = 0; j < matchesInHalfDay; j++)
                {
                    // The same MatchDay comes back on every inner iteration, and j selects the
                    // slot within it.
                    MatchDay matchDay = _tournament.Schedule.GetMatchDay(groupId, day, TournamentPhase.Group);

                    matchDay.GetMatchParticipants(_tournament, j, out int teamAId, out int teamBId, out int matchId);
                    string city = matchDay.GetCity(j);
                    bool openMatch = matchDay.IsOpenMatch(j);
                    int stadiumId = matchDay.GetStadiumId(j);

                    Team teamA = teamsOnGroup.Find(t => t.TeamId == teamAId);
                    Team teamB = teamsOnGroup.Find(t => t.TeamId == teamBId);

                    matches.Add(CreateMatch(teamA, teamB, matchId,
                        matchDay.GetMatchDateTime(j), city, openMatch, stadiumId));
                }
            }
            return matches;
        }

        private TournamentMatch CreateMatch(Team teamA, Team teamB, int matchId,
            System.DateTime matchDate, string city, bool openMatch, int stadiumId)
        {
            return new TournamentMatch()
            {
                TeamA = teamA,
                TeamB = teamB,
                MatchId = matchId,
                MatchDate = matchDate,
                City = city,
				OpeningMatch=openMatch,
                StadiumId = stadiumId
            };
        }

        /// <summary>
        /// An empty list counts as finished.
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

        /// <summary>
        /// Uses the constructor flag, or the flag that LoadState restored.
        /// </summary>
        public void MakeNextStageMatches()
        {
            Matches = _randomTournament ? MakeRandomGroup() : MakeOfficialGroup();
        }

        /// <summary>
        /// Restores the matches and the mode without regenerating anything or touching the
        /// tournament's participants.
        /// </summary>
        public void LoadState(TournamentState state)
        {
            Matches = state.Matches;
            _randomTournament = state.RandomTournament;
        }

        /// <summary>
        /// The state receives this phase's list object itself, so later UpdateMatch calls show up
        /// in it.
        /// </summary>
        public void SaveState(ref TournamentState state)
        {
            state.Matches = Matches;
            state.RandomTournament = _randomTournament;
        }
        /// <summary>
        /// Replaces the first match with the same MatchId. An unknown id is ignored.
        /// </summary>
        public void UpdateMatch(TournamentMatch match)
        {
            TournamentMatch currentMatch = Matches.Find(x => x.MatchId == match.MatchId);
            if (currentMatch != null)
            {
                int index = Matches.IndexOf(currentMatch);
                Matches[index] = match;
            }
        }
    }
}
