/*
 * Converts an old CEV tournament state into a TournamentSaved built on the new tournament
 * definition, which is either the random or the CEV one. ConvertOldTournament first copies the
 * group standings and group results. It then walks forward to the old phase, creating each later
 * stage from the bracket and marking every earlier stage completed. The current stage is seeded
 * from the old in-progress match list when the bracket gives no pairings. Finished results are
 * found by team pair in the participants' played-match history, current matches by converting old
 * match ids, and set histories are made up from set counts.
 */
using System;
using Core.Collections;
using Rules;
using Tournament;

namespace Saveable
{
    public static class GameSaveConverterTournamentCev
    {
        /// <summary>
        /// Match counts per stage, used to offset knockout match ids after the 24 group matches;
        /// with these values playoffs start at 24, quarterfinals at 28, semifinals at 32 and finals
        /// at 34.
        /// </summary>
        private const int MATCHES_COUNT_ON_GROUP = 24;
        private const int MATCHES_COUNT_ON_PLAYOFFS = 4;
        private const int MATHCES_COUNT_ON_QUARTER_FINALS = 4;
        private const int MATCHES_COUNT_ON_SEMI_FINALS = 2;
        private const int MATCHES_COUNT_ON_FINALS = 2;

        /// <summary>
        /// Maps an old group-phase match index to the new match id, e.g. old 2 becomes 12 and old 4
        /// becomes 6; only keys 0 to 23 exist, and any other key makes the dictionary indexer throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<int, int> _matchesGroupsIds = new System.Collections.Generic.Dictionary<int, int>
        {
            {0,0}, {1,1},    {2,12}, {3,13},

            {4,6}, {5,7},    {6,18}, {7,19},

            {8,2}, {9,3},    {10,14}, {11,15},
            {12,8}, {13,9},  {14,20}, {15,21},

            {16,4}, {17,5},  {18,10}, {19,11},
            {20,16}, {21,17},{22,22}, {23,23},
        };

        /// <summary>
        /// Stages are added in order 0, 1, 2…, so Stages[n] matches stage id n. For example, with
        /// the old phase at Quarterfinals, stage 0 and stage 1 are created and marked completed,
        /// stage 2 is created, and then stage 2 is seeded from the current matches if the bracket
        /// gave it none.
        /// </summary>
        public static TournamentSaved ConvertOldTournament(TeamsDataManager teamsDataManager, TournamentManager tournamentManager, TournamentState oldGame)
        {
            var savedTournament = new TournamentSaved();
            savedTournament.IsConverted = true;
            savedTournament.IsConvertedRandom = oldGame.RandomTournament;
            savedTournament.Tournament = savedTournament.IsConvertedRandom ? tournamentManager.LoadTournamentRandom() : tournamentManager.LoadTournamentOfType(CompetitionType.CEV);
            // Group standings must exist before results are applied, because group results are
            // looked up by the team pairs these steps create.
            FillStage0WithTeams(savedTournament, oldGame);
            FillStageWithMatchesPlayedData(savedTournament, tournamentManager, savedTournament.Stages[0], oldGame);
            if (oldGame.Phase != TournamentPhase.Group)
            {
                savedTournament.Stages[0].StageCompleted = true;
                CreateAndFillStageWithTeamsAndMatches(savedTournament, tournamentManager, 1, oldGame);
                if (oldGame.Phase != TournamentPhase.Playoffs)
                {
                    savedTournament.Stages[1].StageCompleted = true;
                    CreateAndFillStageWithTeamsAndMatches(savedTournament, tournamentManager, 2, oldGame);
                    if (oldGame.Phase != TournamentPhase.Quarterfinals)
                    {
                        savedTournament.Stages[2].StageCompleted = true;
                        CreateAndFillStageWithTeamsAndMatches(savedTournament, tournamentManager, 3, oldGame);
                        if (oldGame.Phase != TournamentPhase.Semifinals)
                        {
                            savedTournament.Stages[3].StageCompleted = true;
                            CreateAndFillStageWithTeamsAndMatches(savedTournament, tournamentManager, 4, oldGame);
                            TryToFillStageWithTeamsFromCurrentMatchData(savedTournament, 4, oldGame);
                        }
                        else
                        {
                            TryToFillStageWithTeamsFromCurrentMatchData(savedTournament, 3, oldGame);
                        }
                    }
                    else
                    {
                        TryToFillStageWithTeamsFromCurrentMatchData(savedTournament, 2, oldGame);
                    }
                }
                else
                {
                    TryToFillStageWithTeamsFromCurrentMatchData(savedTournament, 1, oldGame);
                }
            }

            // Runs after all stages exist so that the current-phase matches can be found by their
            // converted ids; the MatchCompleted guard inside keeps a second pass from adding sets
            // twice.
            FillAllKnownMatches(savedTournament, oldGame);

            return savedTournament;
        }

        /// <summary>
        /// Sorts a copy so the stage's own match order is left untouched; returns the index-th
        /// match by ascending MatchId and throws if the index is past the end.
        /// </summary>
        private static TournamentMatchDay FindMatchDayWithIndex(TournamentStage stage, int index)
        {
            var copyList = new System.Collections.Generic.List<TournamentMatchDay>(stage.Matches);
            copyList.Sort((x, y) => x.MatchId.CompareTo(y.MatchId));
            return copyList[index];
        }

        /// <summary>
        /// Creates the stage if it is missing; the stage is filled from the old in-progress matches
        /// only when it has no pairings yet.
        /// </summary>
        private static void TryToFillStageWithTeamsFromCurrentMatchData(TournamentSaved savedTournament, int stageNumber, TournamentState oldGame)
        {
            var tournamentSaved = savedTournament.Stages.Find((s) => s.StageId == stageNumber);

            var finalStage = savedTournament.Tournament.GetStageById(stageNumber);
            if (tournamentSaved == null)
            {
                tournamentSaved = new TournamentStageSaved();
                finalStage.FillSave(tournamentSaved);
                savedTournament.Stages.Add(tournamentSaved);
            }

            if (tournamentSaved.Matches.Count == 0)
            {
                var matchesDaySaved = new System.Collections.Generic.List<TournamentMatchDaySaved>();
                var matchIndex = 0;
                foreach (var match in oldGame.Matches)
                {
                    var matchSaved = new TournamentMatchDaySaved();
                    // Old matches are paired with new match days by position, the n-th old match
                    // taking the n-th lowest new MatchId.
                    var matchDay = FindMatchDayWithIndex(finalStage, matchIndex++);
                    matchSaved.MatchId = matchDay.MatchId;
                    matchSaved.FirstTeamId = match.TeamA.TeamId;
                    matchSaved.SecondTeamId = match.TeamB.TeamId;
                    matchesDaySaved.Add(matchSaved);
                }
                tournamentSaved.StageFilled = true;
                tournamentSaved.Matches.AddRange(matchesDaySaved);
                // Runs now so completion can be checked on this stage with the finished current
                // matches already marked.
                FillAllKnownMatches(savedTournament, oldGame);
                tournamentSaved.CheckIfStageCompleted();
            }
        }

        /// <summary>
        /// Order matters: the stage is added before teams are resolved, then results are applied,
        /// and only then is completion checked.
        /// </summary>
        private static void CreateAndFillStageWithTeamsAndMatches(TournamentSaved savedTournament, TournamentManager tournamentManager, int stageNumber, TournamentState oldGame)
        {
            var tournamentSaved = new TournamentStageSaved();
            var finalStage = savedTournament.Tournament.GetStageById(stageNumber);
            finalStage.FillSave(tournamentSaved);
            savedTournament.Stages.Add(tournamentSaved);
            FillStageWithTeams(savedTournament, tournamentSaved, finalStage);
            FillStageWithMatchesPlayedData(savedTournament, tournamentManager, tournamentSaved, oldGame);
            tournamentSaved.CheckIfStageCompleted();
        }

        /// <summary>
        /// Builds pairings from the bracket's first and second team slots; a match is kept only if
        /// both slots exist and both resolve to an id other than -1, so a stage whose teams are not
        /// yet known stays empty.
        /// </summary>
        private static void FillStageWithTeams(TournamentSaved savedTournament, TournamentStageSaved currentSavedStage, TournamentStage currentStage)
        {
            var matches = new System.Collections.Generic.List<TournamentMatchDaySaved>();
            foreach (var matchDay in currentStage.Matches)
            {
                var tournamentMatchDay = new TournamentMatchDaySaved();
                tournamentMatchDay.MatchId = matchDay.MatchId;
                var firstTeam = matchDay.Teams.Find((vrlTeamInfo) => vrlTeamInfo.FirstTeam);
                var secondTeam = matchDay.Teams.Find((vrlTeamInfo) => !vrlTeamInfo.FirstTeam);

                if (firstTeam != null && secondTeam != null)
                {
                    tournamentMatchDay.FirstTeamId = savedTournament.GetTeamIdFromTournamentMatchTeam(firstTeam);
                    tournamentMatchDay.SecondTeamId = savedTournament.GetTeamIdFromTournamentMatchTeam(secondTeam);

                    if (tournamentMatchDay.FirstTeamId != -1 && tournamentMatchDay.SecondTeamId != -1)
                    {
                        matches.Add(tournamentMatchDay);
                    }
                }
            }
            // Set even when no match was kept, which is what lets the empty-Matches check seed the
            // current stage afterwards.
            currentSavedStage.StageFilled = true;
            currentSavedStage.Matches.AddRange(matches);
        }

        /// <summary>
        /// Every old match is converted with the current phase, so the old match list is taken to
        /// belong to that phase; an id that can't be converted throws.
        /// </summary>
        private static void FillAllKnownMatches(TournamentSaved savedTournament, TournamentState oldGame)
        {
            var currentTournamentPhase = oldGame.Phase;
            foreach (var match in oldGame.Matches)
            {
                var newMatchId = CovertOldMatchIdToNewMatchId(match.MatchId, currentTournamentPhase);
                var matchSaved = savedTournament.FindMatchById(newMatchId);
                if (matchSaved != null)
                {
                    // Skips matches already completed by the team-pair pass, so their sets are not
                    // added twice.
                    if (match.IsMatchEnded && matchSaved.MatchCompleted == false)
                    {
                        matchSaved.MatchCompleted = true;
                        matchSaved.FirstTeamWon = matchSaved.FirstTeamId == match.GetWinTeamId();
                        SimulateMatchResults(matchSaved, match.TeamASetsWon, match.TeamBSetsWon, match.TeamA.TeamId, match.TeamB.TeamId);
                    }
                }
            }
        }

        /// <summary>
        /// Knockout stages hold matches directly and look for a second meeting of the two teams;
        /// group stages look for the first meeting and re-sort each group's standings after its
        /// results are applied.
        /// </summary>
        private static void FillStageWithMatchesPlayedData(TournamentSaved savedTournament, TournamentManager tournamentManager, TournamentStageSaved currentStage, TournamentState oldGame)
        {
            if (currentStage.ContainsMatches)
            {
                foreach (var matchData in currentStage.Matches)
                {
                    // Passing false picks the knockout meeting rather than the group meeting of
                    // the same pair.
                    var playedMatch = FindMatchBetweenTeams(matchData.FirstTeamId, matchData.SecondTeamId, oldGame, false);
                    if (playedMatch != null)
                    {
                        matchData.MatchCompleted = true;

                        if (playedMatch.TeamAId == matchData.FirstTeamId)
                        {
                            matchData.FirstTeamWon = playedMatch.TeamAScore > playedMatch.TeamBScore;
                        }
                        else
                        {
                            matchData.FirstTeamWon = playedMatch.TeamBScore > playedMatch.TeamAScore;
                        }
                        SimulateMatchResults(matchData, playedMatch.TeamAScore, playedMatch.TeamBScore, playedMatch.TeamAId, playedMatch.TeamBId);
                    }
                }
            }
            else if (currentStage.ContainsGroups)
            {
                foreach (var group in currentStage.Groups)
                {
                    foreach (var matchData in group.Matches)
                    {
                        var playedMatch = FindMatchBetweenTeams(matchData.FirstTeamId, matchData.SecondTeamId, oldGame, true);
                        if (playedMatch != null)
                        {
                            matchData.MatchCompleted = true;

                            if (playedMatch.TeamAId == matchData.FirstTeamId)
                            {
                                matchData.FirstTeamWon = playedMatch.TeamAScore > playedMatch.TeamBScore;
                            }
                            else
                            {
                                matchData.FirstTeamWon = playedMatch.TeamBScore > playedMatch.TeamAScore;
                            }
                            SimulateMatchResults(matchData, playedMatch.TeamAScore, playedMatch.TeamBScore, playedMatch.TeamAId, playedMatch.TeamBId);
                        }
                    }
                    // Sorting runs after each group's results, since the stored standings order
                    // depends on them.
                    tournamentManager.SortTeamsOnGroup(savedTournament.Tournament, group);
                }
            }
        }

        /// <summary>
        /// Adds the loser's sets first and then the winner's, each scored 25 against a random value
        /// from Random.Range(10, 22), with a running counter starting at 0. For example, A=3 and
        /// B=1 gives one set for B, then three for A.
        /// </summary>
        private static void SimulateMatchResults(TournamentMatchDaySaved match, int teamAScore, int teamBScore, int teamAId, int teamBId)
        {
            var matchId = 0;
            if (teamBScore < teamAScore)
            {
                for (var i = 0; i < teamBScore; i++)
                {
                    match.Sets.Add(new GameRulesSetHistoryEntry(matchId++, 25, CollectionsExtension.Random.Range(10, 22), teamBId));
                }
            }
            else
            {
                for (var i = 0; i < teamAScore; i++)
                {
                    match.Sets.Add(new GameRulesSetHistoryEntry(matchId++, 25, CollectionsExtension.Random.Range(10, 22), teamAId));
                }
            }

            if (teamBScore > teamAScore)
            {
                for (var i = 0; i < teamBScore; i++)
                {
                    match.Sets.Add(new GameRulesSetHistoryEntry(matchId++, 25, CollectionsExtension.Random.Range(10, 22), teamBId));
                }
            }
            else
            {
                for (var i = 0; i < teamAScore; i++)
                {
                    match.Sets.Add(new GameRulesSetHistoryEntry(matchId++, 25, CollectionsExtension.Random.Range(10, 22), teamAId));
                }
            }
        }

        /// <summary>
        /// Searches the history of the first team and, if nothing is found there, the history of
        /// the second team.
        /// </summary>
        private static Match.MatchPlayed FindMatchBetweenTeams(int teamAId, int teamBId, TournamentState oldGame, bool first)
        {
            return FindMatchBetweenTeamsForce(teamAId, teamBId, true, oldGame, first) ?? FindMatchBetweenTeamsForce(teamAId, teamBId, false, oldGame, first);
        }


        /// <summary>
        /// Looks in one team's PlayedMatches for meetings with the other team. With first set, the
        /// earliest meeting is returned. Otherwise a second meeting is taken as the knockout match,
        /// while a single meeting counts as knockout only when the teams are in different groups.
        /// </summary>
        private static Match.MatchPlayed FindMatchBetweenTeamsForce(int teamAId, int teamBId, bool forceFirst, TournamentState oldGame, bool first)
        {
            int teamA = forceFirst ? teamAId : teamBId;
            var matches = oldGame.Participants.Find((vrlTeamFind) => vrlTeamFind.TeamId == teamA).PlayedMatches.FindAll((m) => m.FindMatch(teamAId, teamBId));

            if (matches.Count == 0)
            {
                return null;
            }
            else if (first)
            {
                return matches[0];
            }
            else if (matches.Count == 1)
            {
                // A single meeting of two teams from the same group is their group match.
                return AreTeamsInSameGroup(teamAId, teamBId, oldGame) ? null : matches[0];
            }
            else
            {
                return matches[1];
            }
        }

        /// <summary>
        /// Stages[0] is taken to be the stage just added, so this must run while the stage list is
        /// still empty. Each team's starting and ending positions are its index in the old group
        /// list.
        /// </summary>
        private static void FillStage0WithTeams(TournamentSaved savedTournament, TournamentState oldGame)
        {
            var tournamentSavedGroupStage = new TournamentStageSaved();
            var groupStage = savedTournament.Tournament.GetStageById(0);
            groupStage.FillSave(tournamentSavedGroupStage);
            savedTournament.Stages.Add(tournamentSavedGroupStage);
            var stageZero = savedTournament.Stages[0];
            var groups = new System.Collections.Generic.List<TournamentGroupSaved>();
            foreach (var groupInfo in groupStage.Groups)
            {
                var tournamentGroupSaved = new TournamentGroupSaved();
                groupInfo.FillSave(tournamentGroupSaved);
                var teams = GetTeamsForGroupId(tournamentGroupSaved.GroupId, oldGame);
                for (var i = 0; i < teams.Count; i++)
                {
                    var team = teams[i];
                    var teamInfoSaved = new TournamentGroupTeamInfo();
                    teamInfoSaved.TeamId = team.TeamId;

                    teamInfoSaved.PosStarting = i;
                    teamInfoSaved.PosEnding = i;

                    teamInfoSaved.Points = team.Points;
                    teamInfoSaved.SetsWon = team.SetsWon;
                    teamInfoSaved.SetsLost = team.SetsLost;
                    teamInfoSaved.MatchesWon = team.MatchesWon;
                    teamInfoSaved.MatchesLost = team.MatchesLost;
                    teamInfoSaved.SmallPointsScored = team.SmallPointsScored;
                    teamInfoSaved.SmallPointsLost = team.SmallPointsLost;

                    teamInfoSaved.MatchesWon32 = team.MatchesWon3To2;
                    teamInfoSaved.MatchesLost23 = team.MatchesLost2To3;
                    tournamentGroupSaved.TeamsInfo.Add(teamInfoSaved);
                }
                groups.Add(tournamentGroupSaved);
            }
            stageZero.Groups.AddRange(groups);
            // Group matches are created after all groups hold their teams.
            savedTournament.FillMatchesOnGroup(groupStage, groups);
        }

        /// <summary>
        /// Checks group ids 0 to 3, the four groups A to D.
        /// </summary>
        private static bool AreTeamsInSameGroup(int teamAId, int teamBId, TournamentState oldGame)
        {
            for (var id = 0; id < 4; id++)
            {
                var teams = GetTeamsForGroupId(id, oldGame);
                if (teams.Exists((t) => t.TeamId == teamAId) && teams.Exists((t) => t.TeamId == teamBId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ids 0 to 3 map to groups A to D; any other id falls back to group A.
        /// </summary>
        private static System.Collections.Generic.List<TournamentParticipant> GetTeamsForGroupId(int id, TournamentState oldGame)
        {
            var groupName = "A";
            switch (id)
            {
                case 0:
                    groupName = "A";
                    break;
                case 1:
                    groupName = "B";
                    break;
                case 2:
                    groupName = "C";
                    break;
                case 3:
                    groupName = "D";
                    break;
            }
            return TournamentParticipant.GetTournamentParticipantForGroupId(oldGame.Participants, groupName);
        }

        /// <summary>
        /// The group phase uses the lookup table and other phases use offsets; a result of -1
        /// throws with the old id in the message.
        /// </summary>
        public static int CovertOldMatchIdToNewMatchId(int oldMatchId, TournamentPhase phase)
        {
            var newId = -1;
            if (phase == TournamentPhase.Group)
            {
                newId = ConvertOldMatchIdToNewMatchIdForGroupPhase(oldMatchId);
            }
            else
            {
                newId = ConvertOldMatchIdTonewMatchForOtherPhase(oldMatchId, phase);
            }

            if (newId == -1)
            {
                throw new Exception("NIEPOPRAWNY NOWY ID ! - stary id meczu : " + oldMatchId);
            }

            return newId;
        }

        /// <summary>
        /// Offsets the old index by the match counts of all earlier stages, e.g. old semifinal 1
        /// becomes 24 + 4 + 4 + 1 = 33; any phase not listed returns -1.
        /// </summary>
        private static int ConvertOldMatchIdTonewMatchForOtherPhase(int vrpOldMatchId, TournamentPhase vrpPhase)
        {
            switch (vrpPhase)
            {
                case TournamentPhase.Playoffs:
                    return MATCHES_COUNT_ON_GROUP + vrpOldMatchId;
                case TournamentPhase.Quarterfinals:
                    return MATCHES_COUNT_ON_GROUP + MATCHES_COUNT_ON_PLAYOFFS + vrpOldMatchId;
                case TournamentPhase.Semifinals:
                    return MATCHES_COUNT_ON_GROUP + MATHCES_COUNT_ON_QUARTER_FINALS + MATCHES_COUNT_ON_PLAYOFFS + vrpOldMatchId;
                case TournamentPhase.Final:
                    return MATCHES_COUNT_ON_GROUP + MATHCES_COUNT_ON_QUARTER_FINALS + MATCHES_COUNT_ON_PLAYOFFS + MATCHES_COUNT_ON_SEMI_FINALS + vrpOldMatchId;
            }

            return -1;
        }

        private static int ConvertOldMatchIdToNewMatchIdForGroupPhase(int oldMatchId)
        {
            return _matchesGroupsIds[oldMatchId];
        }
    }
}
