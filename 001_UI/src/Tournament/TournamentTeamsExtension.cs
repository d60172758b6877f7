/*
 * Builds the saved state of one tournament stage and fills it with team ids. Each fill call
 * creates a TournamentStageSaved from the stage definition, appends it to the tournament's saved
 * stages, fills either groups or knockout matches, then marks it filled. Candidate teams are the
 * manager's teams matching the tournament's team type and the competition. The first stage takes
 * teams from official starting data or, for a friendly, from a shuffled list, and forces the
 * player's team in if it is absent. Later stages read their teams from the saved groups and
 * results of earlier stages, so stages must be filled in order.
 */
using Core.Collections;
using Rules;
using Saveable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tournament
{
    public static class TournamentTeamsExtension
    {
        /// <summary>
        /// Fills the current tournament stage teams.
        /// </summary>
        /// <param name="tournamentSaved">Saved data</param>
        /// <param name="teamsManager">TeamsManager that contains all the completedTeams</param>
        public static void FillStartedTournamentStageWithTeams(this TournamentSaved tournamentSaved, TeamsDataManager teamsManager, bool official, CompetitionType competitionType, int playerTeamId)
        {
            // Only stage 0 is handled here, and the caller's official flag chooses between
            // official placement and random placement.
            TournamentStageSaved currentSavedStage = new TournamentStageSaved();
            TournamentStage firstStage = tournamentSaved.Tournament.GetStageById(0);
            firstStage.FillSave(currentSavedStage);
            // The stage is appended before filling, so the groups or matches added to it below go
            // into the object already held by the tournament.
            tournamentSaved.Stages.Add(currentSavedStage);
            if (firstStage.ContainsGroups)
            {
                FillStageWithGroups(tournamentSaved, firstStage, currentSavedStage, teamsManager, competitionType, playerTeamId, official);
            }
            else
            {
                FillStageWithMatches(tournamentSaved, firstStage, currentSavedStage, teamsManager, competitionType, playerTeamId, official);
            }
            // The flag is set only after filling returns; if filling throws, for example because
            // the player's team is not a candidate, the stage stays in Stages without the flag.
            currentSavedStage.StageFilled = true;
        }
        /// <summary>
        /// Fills a tournament stage teams. It can be called when all the stage earlier of stageNumber have been filled.
        /// </summary>
        /// <param name="tournamentSaved">Saved data</param>
        /// <param name="teamsManager">TeamsManager that contains all the completedTeams</param>
        /// <param name="stageNumber">Number of the stage to fill</param>
        public static void FillTournamentStageWithTeams(this TournamentSaved tournamentSaved, TeamsDataManager teamsDataManager, CompetitionType competitionType, int playerTeamId, int stageNumber)
        {
            // Used for any stage after the first; the official flag is left at its default of
            // true, so the random friendly placement is never used here.
            TournamentStageSaved currentSavedStage = new TournamentStageSaved();
            TournamentStage stage = tournamentSaved.Tournament.GetStageById(stageNumber);
            stage.FillSave(currentSavedStage);
            tournamentSaved.Stages.Add(currentSavedStage);
            // Groups
            if (stage.ContainsGroups)
            {
                FillStageWithGroups(tournamentSaved, stage, currentSavedStage, teamsDataManager, competitionType, playerTeamId);
                // Points are copied only after the new groups and their matches exist, because the
                // copy writes into the matches and team entries created by FillStageWithGroups.
                CheckShouldCopyPointsFromEarlierStage(tournamentSaved, currentSavedStage, stage, stageNumber);
            }
            // Matches
            else
            {
                FillStageWithMatches(tournamentSaved, stage, currentSavedStage, teamsDataManager, competitionType, playerTeamId);
            }
            currentSavedStage.StageFilled = true;
        }

        /// <summary>
        /// Copy the point from the earlier stage (stageNumber-1) to the stage for each match if the specifed team are in the same group
        /// </summary>
        /// <param name="tournamentSaved">Save tournament data</param>
        /// <param name="tournamentStageSaved">Save data for the current stage</param>
        /// <param name="tournamentStage">Tournament data for the current stage</param>
        /// <param name="stageNumber">Number of the current stage</param>
        private static void CheckShouldCopyPointsFromEarlierStage(TournamentSaved tournamentSaved, TournamentStageSaved tournamentStageSaved, TournamentStage tournamentStage, int stageNumber)
        {
            // Nothing is copied for stage 0, for a stage without saved groups, or when the stage
            // definition says DontCopy.
            if (stageNumber > 0 && tournamentStageSaved.Groups != null && tournamentStageSaved.Groups.Count > 0
                && tournamentStage.CopyPointsFromEarlierStage != TournamentCopyPoints.DontCopy)
            {
                TournamentStageSaved earlierStageSaved = tournamentSaved.GetStageById(stageNumber - 1);
                if(earlierStageSaved != null && earlierStageSaved.ContainsGroups)
                {
                    // For every pair of teams now in the same group, the earlier match result is
                    // reused only if both teams also shared a group in the earlier stage.
                    if(tournamentStage.CopyPointsFromEarlierStage == TournamentCopyPoints.CopyForSameTeams)
                    {
                        foreach (TournamentGroupSaved groupStageSaved in tournamentStageSaved.Groups)
                        {
                            //Get Teams combinations
                            foreach (IEnumerable<int> comb in GetKCombs(groupStageSaved.TeamsInfo.Select(t => t.TeamId), 2))
                            {
                                int firstTeamIdInTheGroup = comb.First();
                                int secondTeamIdInTheGroup = comb.Last();
                                //Get Group of Both teams
                                TournamentGroupSaved firstTeamEarlierGroupSaved = earlierStageSaved.GetGroupContainsTeam(firstTeamIdInTheGroup);
                                TournamentGroupSaved secondTeamEarlierGroupSaved = earlierStageSaved.GetGroupContainsTeam(secondTeamIdInTheGroup);
                                //Check if they are in the same group. Only then can we copy the result from the earlier stage
                                if(firstTeamEarlierGroupSaved.GroupId == secondTeamEarlierGroupSaved.GroupId)
                                {
                                    TournamentMatchDaySaved earlierMatchDaySaved = firstTeamEarlierGroupSaved.GetMatchByParticipants(firstTeamIdInTheGroup, secondTeamIdInTheGroup);
                                    TournamentMatchDaySaved currentMatchDaySaved = groupStageSaved.GetMatchByParticipants(firstTeamIdInTheGroup, secondTeamIdInTheGroup);
                                    // The current match is overwritten with the data of the
                                    // matching earlier match, so that fixture carries its earlier
                                    // result into the new stage.
                                    currentMatchDaySaved.FillWithOtherMatchDaySaved(earlierMatchDaySaved);
                                }
                            }
                        }
                    }
                    else if(tournamentStage.CopyPointsFromEarlierStage == TournamentCopyPoints.CopyOnlyPoints)
                    {
                        // Copies each team's own group entry from its earlier group into its
                        // current group entry, without looking at which teams it played.
                        foreach (TournamentGroupSaved groupStageSaved in tournamentStageSaved.Groups)
                        {
                            foreach(int teamId in groupStageSaved.TeamsInfo.Select(t => t.TeamId))
                            {
                                TournamentGroupSaved previousTeamGroupSaved = earlierStageSaved.GetGroupContainsTeam(teamId);
                                TournamentGroupTeamInfo previousTeamGroupTeamInfo = previousTeamGroupSaved.GetGroupTeamInfoByTeamId(teamId);
                                TournamentGroupTeamInfo currentGroupTeamInfo = groupStageSaved.GetGroupTeamInfoByTeamId(teamId);
                                currentGroupTeamInfo.CopyFrom(previousTeamGroupTeamInfo);
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Return a k comb for list
        /// </summary>
        /// <typeparam name="T">Return type of the list</typeparam>
        /// <param name="list">List to get the comb from</param>
        /// <param name="length">Length of the comb in the list</param>
        private static IEnumerable<IEnumerable<T>> GetKCombs<T>(IEnumerable<T> list, int length) where T : IComparable
        {
            // With length 1 each element is returned as its own combination.
            if (length == 1) return list.Select(t => new T[] { t });
            // The input is materialised once, so each recursion level scans the same elements
            // instead of enumerating the source again.
            var arr = list as T[] ?? list.ToArray();
            // Each shorter combination is extended only by elements that compare greater than its
            // last element. This keeps every combination in ascending order and yields it once.
            // For {5, 2, 8} with length 2 the result is (5,8), (2,5) and (2,8). Equal values never
            // pair with each other.
            return GetKCombs(arr, length - 1).SelectMany(t => arr.Where(o => o.CompareTo(t.Last()) > 0), (t1, t2) => t1.Concat(new T[] { t2 }));
        }
        /// <summary>
        /// Fills a knockout stage. Stage 0 takes teams from starting positions or from a shuffled
        /// list. Later stages take teams from earlier groups or earlier match results.
        /// </summary>
        private static void FillStageWithMatches(TournamentSaved tournamentSaved, TournamentStage tournamentStage, TournamentStageSaved currentStageSaved, TeamsDataManager teamsManager, CompetitionType competitionType, int playerTeamId, bool official = true)
        {
            List<TournamentMatchDaySaved> matchesDaysForStage = new List<TournamentMatchDaySaved>();
            bool teamOfTheUserExist = false;
            // The candidate list is needed in every branch, because placing the player's team
            // below also checks it.
            List<TeamInfo> possibleTeamsInfo = FindTeamsForCompetitions(teamsManager, competitionType, tournamentSaved.Tournament.TeamType);
            // Case of a stage with specific starting position
            if (tournamentStage.StageId == 0)
            {
                if (official) // Teams are the same as the official stage : set the good teams with there positions
                {
                    foreach (TournamentMatchDay vrlMatchDay in tournamentStage.Matches)
                    {
                        TournamentMatchTeam firstTeamInfo = vrlMatchDay.Teams.Find(vrlTeamInfo => vrlTeamInfo.FirstTeam);
                        TournamentMatchTeam secondTeamInfo = vrlMatchDay.Teams.Find(vrlTeamInfo => !vrlTeamInfo.FirstTeam);
                        // Each slot gets the candidate whose competition data puts it at the
                        // slot's starting position.
                        TeamInfo team1SaveInfo = possibleTeamsInfo.Find(x => x.IsAtStartingPosition(competitionType, firstTeamInfo.TeamPosition));
                        TeamInfo team2Save = possibleTeamsInfo.Find(x => x.IsAtStartingPosition(competitionType, secondTeamInfo.TeamPosition));
                        TournamentMatchDaySaved vrlMatchDaySaved = new TournamentMatchDaySaved();
                        vrlMatchDaySaved.MatchId = vrlMatchDay.MatchId;
                        vrlMatchDaySaved.FirstTeamId = team1SaveInfo.Id;
                        vrlMatchDaySaved.SecondTeamId = team2Save.Id;
                        matchesDaysForStage.Add(vrlMatchDaySaved);
                        if (playerTeamId == vrlMatchDaySaved.FirstTeamId || playerTeamId == vrlMatchDaySaved.SecondTeamId)
                        {
                            teamOfTheUserExist = true;
                        }
                    }
                }
                else // Change the teams, it's a friendly tournament
                {
                    // In a friendly, the shuffled list is dealt two teams per match, in order. The
                    // list must hold at least twice as many teams as the stage has matches.
                    possibleTeamsInfo.Shuffle();
                    int incrementalIter = 0;
                    foreach (TournamentMatchDay vrlMatchDay in tournamentStage.Matches)
                    {
                        TournamentMatchDaySaved vrlMatchDaySaved = new TournamentMatchDaySaved();
                        vrlMatchDaySaved.MatchId = vrlMatchDay.MatchId;
                        vrlMatchDaySaved.FirstTeamId = possibleTeamsInfo[incrementalIter].Id;
                        vrlMatchDaySaved.SecondTeamId = possibleTeamsInfo[incrementalIter + 1].Id;
                        incrementalIter = incrementalIter + 2;
                        if (playerTeamId == vrlMatchDaySaved.FirstTeamId || playerTeamId == vrlMatchDaySaved.SecondTeamId)
                        {
                            teamOfTheUserExist = true;
                        }
                        matchesDaysForStage.Add(vrlMatchDaySaved);
                    }
                }
            }
            else // Other stages (not the first one)
            {
                foreach (TournamentMatchDay vrlMatchDay in tournamentStage.Matches)
                {
                    TournamentMatchDaySaved vrlMatchDaySaved = new TournamentMatchDaySaved();
                    vrlMatchDaySaved.MatchId = vrlMatchDay.MatchId;
                    TournamentMatchTeam firstTeamInfo = vrlMatchDay.Teams.Find(vrlTeamInfo => vrlTeamInfo.FirstTeam);
                    TournamentMatchTeam secondTeamInfo = vrlMatchDay.Teams.Find(vrlTeamInfo => !vrlTeamInfo.FirstTeam);
                    // Later-stage ids can be -1 when the source match has not been completed yet,
                    // or when no team holds the required group position.
                    vrlMatchDaySaved.FirstTeamId = GetTeamIdFromTournamentMatchTeam(tournamentSaved, firstTeamInfo);
                    vrlMatchDaySaved.SecondTeamId = GetTeamIdFromTournamentMatchTeam(tournamentSaved, secondTeamInfo);
                    if (playerTeamId == vrlMatchDaySaved.FirstTeamId || playerTeamId == vrlMatchDaySaved.SecondTeamId)
                    {
                        teamOfTheUserExist = true;
                    }
                    matchesDaysForStage.Add(vrlMatchDaySaved);
                }
            }
            // Forcing the player's team in applies only to the first stage. Later stages just
            // carry whichever teams advanced.
            if (currentStageSaved.StageId == 0 && !teamOfTheUserExist)
            {
                // Runs before the matches are added to the saved stage, so the swap edits the same
                // match objects that are then stored.
                AddPlayerTeamToMatch(possibleTeamsInfo, matchesDaysForStage, playerTeamId);
            }
            currentStageSaved.Matches.AddRange(matchesDaysForStage);
        }

        /// <summary>
        /// Places the player's team into the first stage by taking over the first-team slot of a
        /// randomly chosen match.
        /// </summary>
        private static void AddPlayerTeamToMatch(List<TeamInfo> possibleTeams, List<TournamentMatchDaySaved> matches, int playerTeamId)
        {
            if (possibleTeams.Find(t => t.Id == playerTeamId) == null)
            {
                // The player's team must be among the competition's candidates. Otherwise the
                // whole stage fill is aborted with this exception.
                throw new Exception("Player's team doesn't involved in this tournament!");
            }
            int chosenMatchId = CollectionsExtension.Random.Range(0,matches.Count);
            TournamentMatchDaySaved chosenMatch = matches[chosenMatchId];
            int oldTeamId = chosenMatch.FirstTeamId;
            // Every match involving the replaced team is updated, so a team that appears in
            // several matches is swapped everywhere, not only in the chosen match.
            var findMatches = matches.FindAll(m => m.IsTeamInvolved(oldTeamId));
            foreach (var vrlTheChosenMatch in findMatches)
            {
                if (vrlTheChosenMatch.FirstTeamId == oldTeamId)
                {
                    vrlTheChosenMatch.FirstTeamId = playerTeamId;
                }
                else
                {
                    vrlTheChosenMatch.SecondTeamId = playerTeamId;
                }
            }
        }

        /// <summary>
        /// Picks which earlier-stage group supplies the team for a slot, choosing among the slot's
        /// candidate groups minus the excluded ones.
        /// </summary>
        private static int GetLastGroupId(TournamentMatchTeam matchTeam, List<int> excludedGroups, TournamentStageSaved stageOfInterest, IComparer<TournamentGroupTeamInfo> comparer)
        {
            // The candidate ids are copied because the helpers remove excluded ids from the list
            // they receive, and this keeps the stage definition unchanged.
            List<int> possibleIds = new List<int>(matchTeam.GroupIdLast);
            bool fromBestTeams = matchTeam.FromBestTeams;
            // The first candidate id is read before any exclusion, because the best-team lookup
            // uses it as the index offset into the earlier stage's groups.
            int firstGroupId = matchTeam.GroupIdLast[0];
            int position = matchTeam.TeamPositionLast;
            if (!fromBestTeams)
            {
                return GetLastGroupIdRandom(possibleIds, excludedGroups);
            }
            else
            {
                return GetLastGroupIdBest(possibleIds, excludedGroups, stageOfInterest, comparer, position, firstGroupId);
            }
        }

        private static int GetLastGroupIdBest(List<int> possibleIds, List<int> excludedGroups, TournamentStageSaved stageOfInterest, IComparer<TournamentGroupTeamInfo> comparer, int position, int firstGroupId)
        {
            // Removes the groups that already supplied this kind of slot, so the same earlier
            // group is not chosen twice for it.
            if (excludedGroups != null)
            {
                foreach (var excluded in excludedGroups)
                {
                    possibleIds.Remove(excluded);
                }
            }
            SortedDictionary<int, TournamentGroupTeamInfo> pairChoicePosition = new SortedDictionary<int, TournamentGroupTeamInfo>();
            foreach (int id in possibleIds)
            {
                //Teams are ordered the same way in the savedata...
                TournamentGroupTeamInfo aux = stageOfInterest.Groups[id - firstGroupId].TeamsInfo[position];
                pairChoicePosition.Add(id, aux);
            }
            // The SortedDictionary yields entries by ascending group id, and OrderBy keeps that
            // order for ties. So when the comparer sees two entries as equal, the lower group id
            // wins.
            var test = pairChoicePosition.OrderBy(x => x.Value, comparer).Select(x => new { item = x.Value, groupId = x.Key }).ToList();
            // Returns the group whose team at the given position the WorldChampionship2018Comparer
            // places first.
            return test[0].groupId;
        }

        private static int GetLastGroupIdRandom(List<int> possibleIds, List<int> excludedGroups)
        {
            // With a single candidate it is returned at once, and the exclusions are not applied.
            if (possibleIds.Count < 2)
            {
                return possibleIds[0];
            }
            //fill possibilities and remove the excluded
            if (excludedGroups != null)
            {
                foreach (var excluded in excludedGroups)
                {
                    possibleIds.Remove(excluded);
                }
            }
            //ponderated random choice
            double percentagePerId = 100d / possibleIds.Count;
            double acumulator = 0;
            List<double> acumulatedPercentage = new List<double>();
            foreach (int id in possibleIds)
            {
                acumulator = acumulator + percentagePerId;
                acumulatedPercentage.Add(acumulator);
            }
            float aleatory = CollectionsExtension.Random.Range(0f, 100f);
            int i = 0;
            foreach (var accumulated in acumulatedPercentage)
            {
                if (aleatory <= accumulated)
                {
                    return possibleIds[i];
                }
                i++;
            }
            //if the chance of aleatory was ridiculously little
            return possibleIds[possibleIds.Count - 1];
        }

        /// <summary>
        /// Builds a lookup key from the ids and the position, each preceded by an underscore. For
        /// example, ids {1, 2} and position 0 give "_1_2_0", and the separators keep {12} apart
        /// from {1, 2}.
        /// </summary>
        private static string GenerateKey(List<int> possibleIds, int teamPosition)
        {
            String aux = "";
            foreach (int id in possibleIds)
            {
                aux = aux + "_" + id;
            }
            aux = aux + "_" + teamPosition;
            return aux;
        }

        /// <summary>
        /// Records a chosen group under a key, without duplicates, so later slots with the same
        /// candidate groups and position skip it.
        /// </summary>
        private static void ExcludeGroupForKey(string key, int id, Dictionary<string, List<int>> previousDictionary)
        {
            if (previousDictionary.ContainsKey(key))
            {
                if (!previousDictionary[key].Contains(id))
                {
                    previousDictionary[key].Add(id);
                }
            }
            else
            {
                previousDictionary.Add(key, new List<int> { id });
            }
        }

        /// <summary>
        /// Stores the group chosen for a new-group position key. The caller checks this dictionary
        /// first, so the slot reuses that group.
        /// </summary>
        private static void AddTeamKeyGroup(string key, int id, Dictionary<string, int> previousDictionary)
        {
            previousDictionary.AddIfNotExists(key, id);
        }

        /// <summary>
        /// Distribute the teams of earlier stage in their new groups for the next stage with groups.
        /// </summary>
        /// <param name="competitionType">Type of the competition</param>
        /// <param name="currentStage">Current stage</param>
        /// <param name="vrpDataSaved">Saved data</param>
        /// <returns>A list of all the groups of the current stage with filled TeamInfo</returns>
        private static List<TournamentGroupSaved> PrepareTeamsForExtraGroupStage(CompetitionType competitionType, TournamentStage currentStage, TournamentSaved vrpDataSaved)
        {
            // Collects one saved group per new group id as teams are placed.
            Dictionary<int, TournamentGroupSaved> vrpResult = new Dictionary<int, TournamentGroupSaved>();
            // Stays null unless at least one team is placed, and the caller treats null as a
            // request to use its own placement.
            List<TournamentGroupSaved> vrlResult = null;
            // Maps a candidate-groups-and-position key to the earlier groups already used for it,
            // so parallel new groups draw from different earlier groups.
            Dictionary<string, List<int>> excludedGroups = new Dictionary<string, List<int>>();
            // Maps a new-group-and-position key to its chosen earlier group, because one slot
            // appears in several matches of the group and must resolve the same way each time.
            Dictionary<string, int> specificTeamGroups = new Dictionary<string, int>();
            IComparer<TournamentGroupTeamInfo> comparer = new WorldChampionship2018Comparer();
            // Only the World Championship 2018 distributes the teams of the earlier stage in new groups
            if (currentStage.StageId > 0 && competitionType == CompetitionType.WorldChampionship2018)
            {
                // Reads the previous stage by list index, which assumes saved stages were appended
                // in stage-id order.
                TournamentStageSaved stageOfInterest = vrpDataSaved.Stages[currentStage.StageId - 1];
                foreach (TournamentGroup group in currentStage.Groups)
                {
                    TournamentGroup currentGroup = currentStage.GetGroupById(group.GroupId);
                    foreach (TournamentMatchDay matchDay in group.Matches)
                    {
                        foreach (TournamentMatchTeam matchTeam in matchDay.Teams)
                        {
                            string keyExcluded = GenerateKey(matchTeam.GroupIdLast, matchTeam.TeamPosition);
                            string keySpecific = GenerateKey(new List<int> { matchTeam.GroupId }, matchTeam.TeamPosition);
                            TournamentGroupTeamInfo vrlGroupTeamInfo = new TournamentGroupTeamInfo();
                            //Check if team of "keySpecificTeam" is elected, if not elect other teams
                            int groupId = specificTeamGroups.ContainsKey(keySpecific) ? specificTeamGroups[keySpecific] : GetLastGroupId(matchTeam, excludedGroups.ContainsKey(keyExcluded) ? excludedGroups[keyExcluded] : null, stageOfInterest, comparer);
                            ExcludeGroupForKey(keyExcluded, groupId, excludedGroups);
                            AddTeamKeyGroup(keySpecific, groupId, specificTeamGroups);
                            // The team taken is the one at the slot's earlier-stage position
                            // inside the chosen earlier group.
                            int teamId = stageOfInterest.Groups.Find(x => x.GroupId == groupId).TeamsInfo[matchTeam.TeamPositionLast].TeamId;
                            TournamentGroupSaved teamAddedSaved = null;
                            if (vrpResult.ContainsKey(group.GroupId))
                            {
                                teamAddedSaved = vrpResult[group.GroupId];
                            }
                            else
                            {
                                teamAddedSaved = new TournamentGroupSaved();
                                currentGroup.FillSave(teamAddedSaved);
                                vrpResult.Add(group.GroupId, teamAddedSaved);
                            }
                            //Check if is already there before adding
                            if (teamAddedSaved.TeamsInfo.Find(t => t.TeamId == teamId) == null)
                            {
                                vrlGroupTeamInfo.TeamId = teamId;
                                vrlGroupTeamInfo.PosStarting = matchTeam.TeamPosition;
                                vrlGroupTeamInfo.PosEnding = matchTeam.TeamPosition;
                                teamAddedSaved.TeamsInfo.Add(vrlGroupTeamInfo);
                                // The result list is rebuilt after each addition, so it always
                                // holds every group created so far.
                                vrlResult = new List<TournamentGroupSaved>(vrpResult.Values);
                            }
                        }
                    }
                }
            }
            return vrlResult;
        }

        /// <summary>
        /// Fill the teams for the current stage, which contain groups.
        /// </summary>
        /// <param name="savedTournament">Tournament Saved Data</param>
        /// <param name="currentStage">Stage that is currently being filled</param>
        /// <param name="currentStageSaved">Stage data that is currently being filled</param>       
        /// <param name="teamsDataManager">TeamsManager that contains all the completedTeams</param>
        private static void FillStageWithGroups(TournamentSaved savedTournament, TournamentStage currentStage, TournamentStageSaved currentStageSaved, TeamsDataManager teamsDataManager, CompetitionType competitionType, int playerTeamId, bool official = true)
        {
            // Stays false when groups come from PrepareTeamsForExtraGroupStage, which is harmless
            // because that path returns groups only after stage 0.
            bool teamOfUserExist = false;
            List<TeamInfo> possibleTeamsInfo = FindTeamsForCompetitions(teamsDataManager, competitionType, savedTournament.Tournament.TeamType);
            // Only the World Championship 2018 case after the first stage returns groups here;
            // null means placement is done below.
            List<TournamentGroupSaved> groupsOnStage = PrepareTeamsForExtraGroupStage(competitionType, currentStage, savedTournament);
            if (groupsOnStage == null)
            {
                // Later stages use the competition data path too, because they are always called
                // with official left true.
                if (official || currentStage.StageId != 0)
                {
                    // Finely change the corresponding team
                    Dictionary<int, TournamentGroupSaved> vrlResult = new Dictionary<int, TournamentGroupSaved>();
                    foreach (TeamInfo singleTeam in possibleTeamsInfo)
                    {
                        TeamCompetition singleTeamCompetition = singleTeam.GetCompetitionForType(competitionType);
                        // The team's competition data gives its group as an integer id and its
                        // position inside that group.
                        int groupId = singleTeamCompetition.CompetitionGroupName;
                        int vrlPosition = singleTeamCompetition.PositionGroup;
                        TournamentGroupTeamInfo groupTeamInfo = new TournamentGroupTeamInfo();
                        TournamentGroup currentGroup = currentStage.GetGroupById(groupId);
                        TournamentGroupSaved teamAddedSaved = null;
                        if (vrlResult.ContainsKey(groupId))
                        {
                            teamAddedSaved = vrlResult[groupId];
                        }
                        else
                        {
                            teamAddedSaved = new TournamentGroupSaved();
                            // A saved group is created from its definition the first time one of
                            // its teams is seen, and later teams reuse it.
                            currentGroup.FillSave(teamAddedSaved);
                            vrlResult.Add(groupId, teamAddedSaved);
                        }
                        groupTeamInfo.TeamId = singleTeam.Id;
                        groupTeamInfo.PosStarting = vrlPosition;
                        groupTeamInfo.PosEnding = vrlPosition;
                        teamAddedSaved.TeamsInfo.Add(groupTeamInfo);
                        if (playerTeamId == singleTeam.Id)
                        {
                            teamOfUserExist = true;
                        }
                    }
                    groupsOnStage = new List<TournamentGroupSaved>(vrlResult.Values);
                }
                else
                {
                    groupsOnStage = new List<TournamentGroupSaved>();
                    // Change teams random
                    possibleTeamsInfo.Shuffle();
                    int incrementedPosition = 0;
                    int singlePosition = 0;
                    foreach (TournamentGroup singleGroup in currentStage.Groups)
                    {
                        TournamentGroupSaved currentGroupStage = new TournamentGroupSaved();
                        singleGroup.FillSave(currentGroupStage);
                        singlePosition = 0;
                        int groupTeamCount = singleGroup.TeamsCount;
                        for (int i = incrementedPosition; i < incrementedPosition + groupTeamCount; ++i)
                        {
                            TeamInfo vrlTeam = possibleTeamsInfo[i];
                            TournamentGroupTeamInfo vrlTournamentGroupTeamInfo = new TournamentGroupTeamInfo(vrlTeam.Id, singlePosition, singlePosition);
                            currentGroupStage.TeamsInfo.Add(vrlTournamentGroupTeamInfo);
                            singlePosition++;
                            if (playerTeamId == vrlTeam.Id)
                            {
                                teamOfUserExist = true;
                            }
                        }
                        groupsOnStage.Add(currentGroupStage);
                        incrementedPosition += groupTeamCount;
                    }
                }
            }
            // Verify if the teams of the player is in this tournament. If not we must add, because is the Official Tournament to play and of course
            // user team must be the in the data.
            if (!teamOfUserExist && currentStage.StageId == 0)
            {
                // The player's team replaces a random existing entry in a random group, because
                // official first-stage data must include the player.
                AddPlayerTeamToGroup(possibleTeamsInfo, currentStage, groupsOnStage, playerTeamId);
            }
            // Setting group in the stage
            currentStageSaved.Groups.AddRange(groupsOnStage);
            FillMatchesOnGroup(savedTournament, currentStage, groupsOnStage);
        }

        /// <summary>
        /// Puts the player's team into a random group position of the first stage. The team at that
        /// position is dropped from the stage.
        /// </summary>
        private static void AddPlayerTeamToGroup(List<TeamInfo> possibleTeams, TournamentStage currentStage, List<TournamentGroupSaved> savedGroups, int playerTeamId)
        {
            TeamInfo playerTeamInfo = possibleTeams.Find(t => t.Id == playerTeamId);
            if (playerTeamInfo == null)
            {
                throw new Exception("Player's team doesn't involved in this tournament!");
            }

            // The group is picked by index using the definition's group count, so the saved group
            // list is expected to have the same number of groups.
            int chosenStageId = CollectionsExtension.Random.Range(0,currentStage.GroupCount);

            TournamentGroupSaved theSavedGroup = savedGroups[chosenStageId];

            int teamsOnGroupCount = theSavedGroup.TeamsInfo.Count;


            int chosenPosition = CollectionsExtension.Random.Range(0, teamsOnGroupCount);

            // Only the team id is overwritten; the displaced entry's starting and ending positions
            // stay as they were.
            theSavedGroup.TeamsInfo[chosenPosition].TeamId = playerTeamInfo.Id;
        }

        /// <summary>
        /// Fill the matches with teams in groups. It must be called after Group's been filled
        /// </summary>
        /// <param name="vrpDataSaved">Saved data</param>
        /// <param name="vrpCurrentStage">Stage that is currently being filled</param>
        /// <param name="vrpGroupsSaved">Groups already filled, waiting to the matches be filled</param>
        public static void FillMatchesOnGroup(this TournamentSaved vrpDataSaved, TournamentStage vrpCurrentStage, List<TournamentGroupSaved> vrpGroupsSaved)
        {
            // For each saved group, every match in that group's definition gets both slots
            // resolved from the group's team positions. The groups must already hold their teams.
            foreach (TournamentGroupSaved vrpGroupSaved in vrpGroupsSaved)
            {
                int groupId = vrpGroupSaved.GroupId;
                foreach (TournamentMatchDay vrlMatchDay in vrpCurrentStage.GetGroupById(groupId).Matches)
                {
                    TournamentMatchTeam firstTeamInfo = vrlMatchDay.Teams.Find(vrlTeamInfo => vrlTeamInfo.FirstTeam);
                    TournamentMatchTeam secondTeamInfo = vrlMatchDay.Teams.Find(vrlTeamInfo => !vrlTeamInfo.FirstTeam);
                    TournamentMatchDaySaved vrlMatchDaySaved = new TournamentMatchDaySaved();
                    vrlMatchDaySaved.MatchId = vrlMatchDay.MatchId;
                    vrlMatchDaySaved.FirstTeamId = GetTeamIdFromTournamentMatchTeam(vrpDataSaved, firstTeamInfo);
                    vrlMatchDaySaved.SecondTeamId = GetTeamIdFromTournamentMatchTeam(vrpDataSaved, secondTeamInfo);
                    vrpGroupSaved.Matches.Add(vrlMatchDaySaved);
                }
            }
        }

        /// <summary>
        /// Get TeamId for a type of team. It can be from a match or from a group
        /// </summary>
        /// <param name="dataSaved">Saved data</param>
        /// <param name="matchTeam">Definition of the match</param>
        /// <returns>Team Id if group or matchTeam is found. -1 if not</returns>
        public static int GetTeamIdFromTournamentMatchTeam(this TournamentSaved dataSaved, TournamentMatchTeam matchTeam)
        {
            // Defaults to -1 when no group entry holds the required position.
            int vrlResult = -1;
            if (matchTeam.FromGroup)
            {
                List<TournamentGroupTeamInfo> currentGroupTeams = dataSaved.FindGroupById(matchTeam.GroupId).TeamsInfo;
                // Group-sourced slots match either on the starting position or on the ending
                // position, depending on the match definition.
                if (matchTeam.TeamStartingPosition)
                {
                    TournamentGroupTeamInfo teamInfo = currentGroupTeams.Find(t => t.PosStarting == matchTeam.TeamPosition);
                    if (teamInfo != null)
                    {
                        vrlResult = teamInfo.TeamId;
                    }
                }
                else
                {
                    TournamentGroupTeamInfo teamInfo = currentGroupTeams.Find(t => t.PosEnding == matchTeam.TeamPosition);
                    if (teamInfo != null)
                    {
                        vrlResult = teamInfo.TeamId;
                    }
                }
            }
            else
            {
                int vrlMatchId = matchTeam.MatchId;
                TournamentMatchDaySaved vrlMatchSaved = dataSaved.FindMatchById(vrlMatchId);
                // A knockout slot cannot be resolved until its source match exists and is
                // completed, so it stays -1 until then.
                if(vrlMatchSaved == null || !vrlMatchSaved.MatchCompleted)
                {
                    return -1;
                }
                if (matchTeam.WinningTeam)
                {
                    // The winner or the loser is chosen from the FirstTeamWon flag. For example,
                    // with first id 10, second id 20 and FirstTeamWon false, the winner is 20 and
                    // the loser is 10.
                    vrlResult = vrlMatchSaved.FirstTeamWon ? vrlMatchSaved.FirstTeamId : vrlMatchSaved.SecondTeamId;
                }
                else
                {
                    vrlResult = vrlMatchSaved.FirstTeamWon ? vrlMatchSaved.SecondTeamId : vrlMatchSaved.FirstTeamId;
                }
            }
            return vrlResult;
        }

        /// <summary>
        /// Returns every managed team that matches both the tournament's team type and the
        /// competition, in the manager's order.
        /// </summary>
        private static List<TeamInfo> FindTeamsForCompetitions(TeamsDataManager teamsDataManager, CompetitionType competitionType, TeamType teamType)
        {
            return teamsDataManager.AllTeams.FindAll(t => t.IsTeamOfTypeAndForCompetition(teamType, competitionType));
        }
    }
}
