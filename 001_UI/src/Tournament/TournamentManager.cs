/*
 * Loads tournament definitions from XML text assets under Resources and pairs them with the
 * current competition's saved progress, which it reaches through GameSaveManager. Two views of the
 * same tournament run side by side: TournamentData holds the fixed schedule (stages, match dates,
 * group comparator types), while TournamentSaved holds results and group tables, and most methods
 * look up a match in one and its counterpart in the other by StageId or MatchId. SetMatchResult is
 * the central step: it tallies sets and points, updates group standings and re-sorts the group,
 * and the simulation methods call it to resolve non-player matches in schedule order.
 * InitForTournamentBasicData must have filled TournamentSaved and TournamentData first, since most
 * other methods dereference them without null checks.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Rules;
using Saveable;
using UI;
using UnityEngine;
using Core.Attributes;
using Development.Logging;
using Core.Collections;
using Core.DI;

namespace Tournament {
    /// <summary>
    /// Zarządza obsługą systemu turniejowego.
    /// </summary>
    [CoreRegister()]
    public class TournamentManager {
        
        #region PRIVATE CONSTANTS
        
        /// <summary>
        /// Resource file names under "XML/Tournaments/"; this one is chosen only when the saved
        /// tournament is flagged IsConvertedRandom or through LoadTournamentRandom, never by
        /// GetTournamentFileNameByType.
        /// </summary>
        private const string TOURNAMENT_CEV_OLD_RANDOM_FILE_NAME = "TournamentLEVP2017random";
        private const string TOURNAMENT_CEV_FILE_NAME = "TournamentLEVP2017";
        private const string TOURNAMENT_NATIONS_CUP_FILE_NAME = "TournamentNationsCup";
        private const string TOURNAMENT_WORLD_CHAMPIONSHIP_2018 = "TournamentWorldChampionship2018";
        
        /// <summary>
        /// Public file names that GetTournamentFileNameByType returns for NationsCupWomen and
        /// CEVWomen.
        /// </summary>
        public const string TOURNAMENT_NATIONS_CUP_WOMEN = "TournamentNationsCupWomen";
        public const string TOURNAMENT_ME_2019_W = "TournamentME2019W";
        
        #endregion
        #region PRIVATE FIELDS
        
        /// <summary>
        /// Backing field that the getter fills lazily; methods that receive a GameSaveManager
        /// parameter overwrite it.
        /// </summary>
        private GameSaveManager _gameSaveManager;
        
        #endregion
        #region PROPERTIES
        
        /// <summary>
        /// Gets or sets the data manager that's connected to this tournament.
        /// </summary>
        public TeamsDataManager TeamsDataManager {
            // Set by the constructor; used for team lookups when filling stages, recording
            // statistics and resolving match results.
            get;
            set;
        }

        private GameSaveManager GameSaveManager {
            // The result is cached only when non-null, so a null from God.PrayFor is looked up
            // again on the next access.
            get { return _gameSaveManager ?? (_gameSaveManager = God.PrayFor<GameSaveManager>()); }
            set { _gameSaveManager = value; }
        }

        public GameSaveCompetitionInfo CompetitionInfo {
            // Null when there is no manager or no current competition; TournamentSaved and
            // TournamentData chain on from here with the same null propagation.
            get { return GameSaveManager?.CurrentCompetition?.Value; }
        }

        public TournamentSaved TournamentSaved {
            get { return CompetitionInfo?.Tournament; }
        }

        public TournamentData TournamentData {
            get { return TournamentSaved?.Tournament; }
        }

        #endregion

        /// <summary>
        ///     Constructor.
        /// </summary>
        public TournamentManager(TeamsDataManager teamsDataManager) {
            try {
                TeamsDataManager = teamsDataManager;
            } catch ( Exception e ) {
                CoreLogger.Log(this, "_tournamentManager constructor exception occur: " + e, LogLevel.Error);
            }
        }
        
        #region PUBLIC METHODS

        /// <summary>
        /// Makes sure the current competition has a TournamentSaved with its TournamentData loaded;
        /// CompetitionInfo must not be null, because it is dereferenced when creating the saved
        /// object. Definitions are loaded only while the saved Tournament is null, so repeated
        /// calls keep what is already attached.
        /// </summary>
        public void InitForTournamentBasicData(GameSaveManager gameSaveManager) {
            GameSaveManager = gameSaveManager;
            if( TournamentSaved == null ) {
                CompetitionInfo.Tournament = new TournamentSaved();
            }
            
            if( TournamentSaved?.Tournament == null ) {
                if( TournamentSaved != null && TournamentSaved.IsConvertedRandom ) {
                    TournamentSaved.Tournament = LoadTournamentInternal(TOURNAMENT_CEV_OLD_RANDOM_FILE_NAME);
                } else {
                    // A competition type with no mapping yields a null file name, which the string
                    // concatenation in LoadTournamentInternal turns into an empty name.
                    TournamentSaved.Tournament = LoadTournamentInternal(GetTournamentFileNameByType(CompetitionInfo.CompetitionType));
                }
            }
        }
        
        /// <summary>
        /// Fills the started stage for the player's competition type, passing the official flag
        /// through, then persists the competition at once through CurrentCompetition.Save.
        /// </summary>
        public void FillWithTeams ( bool official, int stageNumber, GameSaveManager gameSaveManager) {
            GameSaveManager = gameSaveManager;
            
            TournamentSaved.FillStartedTournamentStageWithTeams(TeamsDataManager, official, CompetitionInfo.CompetitionType, CompetitionInfo.PlayerTeamId);
            GameSaveManager.CurrentCompetition.Save();
        }
        
        /// <summary>
        /// Fills the stage given by stageNumber; unlike FillWithTeams, it does not call Save.
        /// </summary>
        public void FillWithTeamsForNextStage ( int stageNumber ) {
            TournamentSaved.FillTournamentStageWithTeams(TeamsDataManager, CompetitionInfo.CompetitionType, CompetitionInfo.PlayerTeamId, stageNumber);
        }
        
        private TournamentData LoadTournamentInternal(string fileName) 
        {
            // The "as" cast yields null when the resource is missing or is not a TextAsset, and
            // the record wraps whatever it receives.
            var record = new GameSaver.SaveRecord<TournamentData>(UnityEngine.Resources.Load("XML/Tournaments/" + fileName, typeof(TextAsset)) as TextAsset);
            
            // The explicit cast converts the loaded record into its TournamentData.
            var tournament = (TournamentData)record;
            
            return tournament;
        }
        
        /// <summary>
        /// Maps each supported competition type to its resource file; PlusLiga and any other type
        /// fall through to null.
        /// </summary>
        private string GetTournamentFileNameByType( CompetitionType competitionType ) {
            switch( competitionType ) {
                case CompetitionType.CEV:
                    return TOURNAMENT_CEV_FILE_NAME;
                case CompetitionType.NationsCup:
                    return TOURNAMENT_NATIONS_CUP_FILE_NAME;
                case CompetitionType.WorldChampionship2018:
                    return TOURNAMENT_WORLD_CHAMPIONSHIP_2018;
                case CompetitionType.NationsCupWomen:
                    return TOURNAMENT_NATIONS_CUP_WOMEN;
                case CompetitionType.CEVWomen:
                    return TOURNAMENT_ME_2019_W;
            }

            return null;
        }
        
        /// <summary>
        /// CEV and New share one tie-break order (LEVP2017Comparer). Any other comparator type returns null,
        /// and OrderBy then falls back to the default comparer for TournamentGroupTeamInfo.
        /// </summary>
        private IComparer<TournamentGroupTeamInfo> GetGroupComparerByType( GroupComparator comparatorType, TournamentGroupSaved savedGroup ) {
            switch( comparatorType ) {
                case GroupComparator.CEV:
                case GroupComparator.New:
                    return new LEVP2017Comparer(savedGroup);
                case GroupComparator.WORLD_CHAMPIONSHIP_2018:
                    return new WorldChampionship2018Comparer(savedGroup);
            }
            
            return null;
        }

        /// <summary>
        /// Records statistics only for the player's team: it gathers that team's contender entries
        /// from the match day and returns early when the competition keeps no statistics object. If
        /// the player's team did not take part, nothing is recorded.
        /// </summary>
        public void SetTournamentStatistics(TournamentMatchDaySaved savedMatchDay, GameSaveCompetitionInfo competitionInfo) {
            if( competitionInfo.TournamentSavedStatistics == null ) {
                return;
            }
            
            // get all sets of particular match
            var statisticsCollection = new List<GameSaveContenderInfo>();
            foreach( var contendersInfo in savedMatchDay.ContendersInfo ) {
                if( contendersInfo.TeamId == competitionInfo.PlayerTeamId ) {
                    statisticsCollection.Add(contendersInfo);
                }
            }

            if( statisticsCollection.Count > 0 ) {
                // The filter ensures every collected entry has the player's TeamId, so the first
                // one is enough for the flag lookup.
                var flagFileName = TeamsDataManager.GetTeam(statisticsCollection[0].TeamId).FlagFileName;
                competitionInfo.TournamentSavedStatistics.SetStatistics(statisticsCollection, flagFileName);
            }
        }

        /// <summary>
        /// Resolves one match and updates its group. Completed matches are skipped, so a repeat
        /// call changes nothing. With random=true the sets are generated and replace
        /// savedMatchDay.Sets; otherwise the existing Sets must already hold the played result.
        /// Example: sets 25-20 and 22-25, then 25-18 and 25-23 for the first team give 3:1 in sets,
        /// 97 to 86 in small points, and GetPoints awards 3 and 0 points.
        /// </summary>
        public void SetMatchResult(TournamentMatchDaySaved savedMatchDay, bool random) {
            if(savedMatchDay.MatchCompleted) {
                return;
            }

            var firstTeamId = savedMatchDay.FirstTeamId;
            var secondTeamId = savedMatchDay.SecondTeamId;
            
            var firstTSaved = TeamsDataManager.GetTeam(firstTeamId);
            var secondTSaved = TeamsDataManager.GetTeam(secondTeamId);

            // number of sets won by specific team
            int firstTeamSetsWon = 0;
            int secondTeamSetsWon = 0;
            // number of points won by specific team
            int firstTeamSmallPointsScored = 0;
            int secondTeamSmallPointsScored = 0;
            
            // A null group means the match is outside any group, such as a knockout match; wins
            // then come from the whole tournament and no standings are updated.
            var group = TournamentSaved.FindGroupByMatchId(savedMatchDay.MatchId);
            // Wins so far are counted before this match is marked complete and serve as a strength
            // bonus for random results.
            var firstTeamMatchesWonInTournament = group?.GetMatchesWonByTeam(firstTeamId) ?? TournamentSaved.GetMatchesWonByTeam(firstTeamId);
            var secondTeamMatchesWonInTournament = group?.GetMatchesWonByTeam(secondTeamId) ?? TournamentSaved.GetMatchesWonByTeam(secondTeamId);

            if( random ) {
                // determine winner (higher team strength means it is more likely to win)
                List<GameRulesSetHistoryEntry> wwSets;
                GenerateRandomMatchResult(savedMatchDay.MatchId, firstTSaved, secondTSaved, firstTeamMatchesWonInTournament, secondTeamMatchesWonInTournament, out wwSets);
                savedMatchDay.Sets = wwSets;
            }
            
            // A set whose winner id is not the first team is credited to the second team, and each
            // side adds the winner's points for sets it took and the loser's points for the
            // others.
            foreach( var set in savedMatchDay.Sets ) {
                if( set.TeamIdWonSet == firstTeamId ) {
                    firstTeamSetsWon += 1;
                } else {
                    secondTeamSetsWon += 1;
                }
                
                firstTeamSmallPointsScored += set.TeamIdWonSet == firstTeamId ? set.PointsTeamWon : set.PointsTeamLose;
                secondTeamSmallPointsScored += set.TeamIdWonSet == secondTeamId ? set.PointsTeamWon : set.PointsTeamLose;
            }
            
            // Equal set counts, including zero sets, are recorded as a win for the second team.
            var firstWon = firstTeamSetsWon > secondTeamSetsWon;
            
            // update
            savedMatchDay.MatchCompleted = true; 
            savedMatchDay.FirstTeamWon = firstWon;

            // update group standings
            if( group != null ) {
                var firstTeamGroupInfo = group.GetGroupTeamInfoByTeamId(firstTeamId);
                var secondTeamGroupInfo = group.GetGroupTeamInfoByTeamId(secondTeamId);
                
                firstTeamGroupInfo.MatchesWon += firstWon ? 1 : 0;
                firstTeamGroupInfo.MatchesLost += firstWon ? 0 : 1;
                firstTeamGroupInfo.SetsWon += firstTeamSetsWon;
                firstTeamGroupInfo.SetsLost += secondTeamSetsWon;
                firstTeamGroupInfo.SmallPointsScored += firstTeamSmallPointsScored;
                firstTeamGroupInfo.SmallPointsLost += secondTeamSmallPointsScored;
                // GetPoints throws unless one side has exactly three sets, so results entering a
                // group must be best-of-five outcomes.
                firstTeamGroupInfo.Points += GetPoints(firstTeamSetsWon, secondTeamSetsWon);
                
                secondTeamGroupInfo.MatchesWon += firstWon ? 0 : 1;
                secondTeamGroupInfo.MatchesLost += firstWon ? 1 : 0;
                secondTeamGroupInfo.SetsWon += secondTeamSetsWon;
                secondTeamGroupInfo.SetsLost += firstTeamSetsWon;
                secondTeamGroupInfo.SmallPointsScored += secondTeamSmallPointsScored;
                secondTeamGroupInfo.SmallPointsLost += firstTeamSmallPointsScored;
                secondTeamGroupInfo.Points += GetPoints(secondTeamSetsWon, firstTeamSetsWon);

                // 3:2 and 2:3 outcomes are counted separately from the plain win and loss totals.
                if(firstTeamSetsWon == 3 && secondTeamSetsWon == 2) {
                    firstTeamGroupInfo.MatchesWon32++;
                    secondTeamGroupInfo.MatchesLost23++;
                } else if(secondTeamSetsWon == 3 && firstTeamSetsWon == 2) {
                    secondTeamGroupInfo.MatchesWon32++;
                    firstTeamGroupInfo.MatchesLost23++;
                }
                
                // sort teams on group
                SortTeamsOnGroup(TournamentData, group);
            }
        }

        /// <summary>
        /// Point table by sets: 3:0 or 3:1 gives 3, 3:2 gives 2, 2:3 gives 1, and 0:3 or 1:3 gives
        /// 0. If neither count is 3 it throws; a 3:3 count takes the first branch and returns 0.
        /// </summary>
        private int GetPoints(int firstTeamSetsWon, int secondTeamSetsWon) {
            if( firstTeamSetsWon == 3 ) {
                if( secondTeamSetsWon == 0 || secondTeamSetsWon == 1 ) {
                    return 3;
                }
                else if( secondTeamSetsWon == 2) {
                    return 2;
                }
            } else if( secondTeamSetsWon == 3 ) {
                if( firstTeamSetsWon == 2 ) {
                    return 1;
                }
            } else {
                throw new Exception("Invalid match result.");
            }
            
            return 0;
        }
        
        /// <summary>
        /// Picks the winner by a weighted roll over team strengths (TeamWeight plus matches already
        /// won), then draws the loser's set count and builds the set list from it.
        /// </summary>
        private void GenerateRandomMatchResult(int matchId, TeamInfo firstTeam, TeamInfo secondTeam, int firstTeamMatchesWon, int secondTeamMatchesWon, out List<GameRulesSetHistoryEntry> setsHistory ) {
            // determine winner (higher team strength means it is more likely to win)
            var winner = 0;
            var teamsStrength = new int[] {firstTeam.Strength.TeamWeight + firstTeamMatchesWon, secondTeam.Strength.TeamWeight + secondTeamMatchesWon};
            
            // break a tie in strength
            if( teamsStrength[ 0 ] == teamsStrength[ 1 ] ) {
                // Coin flip on the parity of the roll; the chosen side gets a 10% boost truncated
                // to int, e.g. 50 becomes 55. Below 10 the boost truncates to 0 (5 stays 5), the
                // tie remains, and the else branch below then favours the second team.
                if( CollectionsExtension.Random.Range(0, 100) % 2 == 0 ) {
                    teamsStrength[ 0 ] += ( int ) (0.1f * teamsStrength[ 0 ]);
                } else {
                    teamsStrength[ 1 ] += ( int ) (0.1f * teamsStrength[ 1 ]);
                }
            }
            
            // give the stronger team an additional advantage
            if(teamsStrength[0] > teamsStrength[1]) {
                teamsStrength[0] += 40;
                teamsStrength[1] -= 10;
            } else {
                teamsStrength[1] += 40;
                teamsStrength[0] -= 10;
            }
            
            var strength = teamsStrength[0] + teamsStrength[1];
            var randStrenght = CollectionsExtension.Random.Range(0, strength);

            // Walks the two ranges in turn, subtracting each range as it passes; winner stays 0 if
            // the roll lands in neither.
            for( var i = 0 ; i < 2 ; i++ ) {
                if( randStrenght < teamsStrength[ i ] ) {
                    winner = i;
                    break;
                }

                randStrenght -= teamsStrength[ i ];
            }
            
            // The loser's set count comes from Range(0, 3), and the winner always gets 3.
            var wonSets = CollectionsExtension.Random.Range(0, 3);
            var firstTeamSetsWon = 0;
            var secondTeamSetsWon = 0;
            
            // update result
            if( winner == 0 ) {
                firstTeamSetsWon = 3;
                secondTeamSetsWon = wonSets;
            } else {
                firstTeamSetsWon = wonSets;
                secondTeamSetsWon = 3;
            }

            setsHistory = GenerateRandomSetHistoryList(firstTeamSetsWon, secondTeamSetsWon, firstTeam.Id, secondTeam.Id );
        }

        /// <summary>
        /// Builds one entry per set from the final set counts. While both sides still have sets
        /// left, each set is a coin flip; once one side runs out, the rest go to the other.
        /// Example: 3:1 might come out as first, second, first, first.
        /// </summary>
        private List<GameRulesSetHistoryEntry> GenerateRandomSetHistoryList(int firstTeamSetsWon, int secondTeamSetsWon, int firsTeamId, int secondTeamId) {
            var setsHistory = new List<GameRulesSetHistoryEntry>();
            var setLength = CompetitionInfo.SetLength;
            
            for(int i = 0, setsTotal = firstTeamSetsWon + secondTeamSetsWon ; i < setsTotal ; ++i ) {
                var firstTeamWonSet = false;
                if( firstTeamSetsWon != 0 && secondTeamSetsWon != 0 ) {
                    firstTeamWonSet = CollectionsExtension.Random.Range(0f, 1f) > 0.5f;
                } else {
                    firstTeamWonSet = firstTeamSetsWon != 0;
                }

                firstTeamSetsWon -= firstTeamWonSet ? 1 : 0;
                secondTeamSetsWon -= firstTeamWonSet ? 0 : 1;

                // The fifth set, at index 4, uses the tie-break length instead of the normal set
                // length.
                setLength = (i == 4) ? CompetitionInfo.TieBreakLength : setLength;
                var randomPoints = CollectionsExtension.Random.Range(2, 5);
                // pointsScored is always the set winner's total. At exactly setLength the loser
                // gets 2 to 4 fewer (e.g. 25 becomes 22); above it the set was extended and the
                // loser is two behind (e.g. 28 to 26).
                var pointsScored = CollectionsExtension.Random.Range(setLength, setLength + 6);
                var pointsLost = (pointsScored == setLength) ? pointsScored - randomPoints : pointsScored - 2;
                
                var set = new GameRulesSetHistoryEntry(i, pointsScored, pointsLost, firstTeamWonSet ? firsTeamId : secondTeamId);
                
                setsHistory.Add(set);
            }

            return setsHistory;
        }

        /// <summary>
        /// Looks up the static group to pick a comparator, sorts the saved teams with a stable
        /// OrderBy, writes the list back and sets zero-based PosEnding, so index 0 is first place.
        /// Any exception is logged and swallowed, which leaves the group in its previous order.
        /// </summary>
        public void SortTeamsOnGroup(TournamentData data, TournamentGroupSaved savedGroup) {
            try {
                var group = data.GetGroupById(savedGroup.GroupId);
                IComparer<TournamentGroupTeamInfo> comparator = GetGroupComparerByType(group.Comparator, savedGroup);
                
                List<TournamentGroupTeamInfo> sortedTeams = savedGroup.TeamsInfo;
                // When the comparator is null, OrderBy uses the default comparer for
                // TournamentGroupTeamInfo.
                sortedTeams = sortedTeams.OrderBy(x => x, comparator).ToList();
                savedGroup.TeamsInfo = sortedTeams;

                for( int i = 0; i < savedGroup.TeamsInfo.Count; i++ ) {
                    sortedTeams[ i ].PosEnding = i;
                }
            } catch( Exception e ) {
                CoreLogger.Log(this, "Exception occur during sorting teams on group: " + e, LogLevel.Error);
            }
        }
        
        /// <summary>
        /// Simulates the matches played alongside the player's next one: it reads that match's
        /// DateTime from the static schedule and gives a random result to every other match in the
        /// stage at the same time. Matches involving the player's team are left alone, and
        /// SetMatchResult skips those already completed.
        /// </summary>
        public void PlayOtherMatchInTheSameTime() {
            var teamId = CompetitionInfo.PlayerTeamId;
            var firstUnplayedMatchForPlayerTeam = GetFirstUnplayedMatch(teamId);
            if(firstUnplayedMatchForPlayerTeam == null) {
                return;
            }

            var currentStage = TournamentSaved.GetCurrentStage();
            var currentVrpStage = TournamentData.GetStageById(currentStage.StageId);
            var playerNextMatch = currentVrpStage.GetMatchById(firstUnplayedMatchForPlayerTeam.MatchId);
            
            // find all matches in stage with the same date, get first team and get saved match of this team, set random result
            var firstUnplayedMatchDateTime = playerNextMatch.DateTime;
            var allMatchesAtTheSameTime = currentVrpStage.GetAllMatchesInStage().FindAll(vrlM => vrlM.DateTime == firstUnplayedMatchDateTime);
            foreach(var match in allMatchesAtTheSameTime) {
                var savedMatch = currentStage.GetMatchById(match.MatchId);
                if(!savedMatch.IsTeamInvolved(teamId)) {
                    SetMatchResult(savedMatch, true);
                }
            }
        }

        /// <summary>
        /// True when the earliest unplayed match in the stage is the player's own, or is scheduled
        /// at the same DateTime as the player's next match. False when the stage has no unplayed
        /// match or the player's team has none left; earlier matches must then be simulated first,
        /// as ProceedToClosestPlayerMatch does.
        /// </summary>
        public bool IsReadyToPlay() {
            var earliestUnplayedMatch = GetFirstUnplayedMatch();
            if(earliestUnplayedMatch == null) {
                // tournament is over
                return false;
            } else {
                var playerPlayedAtThisTime = IsPlayerTeamParticipantInMatch(earliestUnplayedMatch.MatchId);
                if(!playerPlayedAtThisTime) {
                    var playerTeamId = CompetitionInfo.PlayerTeamId;
                    var firstUnplayedMatchForPlayerTeam = GetFirstUnplayedMatch(playerTeamId);
                    if(firstUnplayedMatchForPlayerTeam == null) {
                        // tournament is over
                        return false;
                    }
                    
                    var playerUnplayedMatchInVrp = TournamentData.GetMatchById(firstUnplayedMatchForPlayerTeam.MatchId);
                    playerPlayedAtThisTime = TournamentData.GetMatchById(earliestUnplayedMatch.MatchId).DateTime == playerUnplayedMatchInVrp.DateTime;
                }
                
                return playerPlayedAtThisTime;
            }
        }
        
        /// <summary>
        /// A teamId of -1 means any team; order comes from the static schedule, sorted by date and
        /// then match id.
        /// </summary>
        public TournamentMatchDaySaved GetFirstUnplayedMatch(int teamId = -1) {
            var currentStage = TournamentSaved.GetCurrentStage();
            var currentVrpStage = TournamentData.GetStageById(currentStage.StageId);
            var matches = currentVrpStage.MatchesSortedByDateAndMatchId;
            
            return GetFirstUnplayedMatch(matches, teamId);
        }

        public TournamentMatchDaySaved GetFirstUnplayedMatch(List<TournamentMatchDay> matchesSortedByDateAndId, int teamId = -1) {
            if(matchesSortedByDateAndId == null || matchesSortedByDateAndId.Count == 0) {
                return null;
            }

            var currentStage = TournamentSaved.GetCurrentStage();
            var stageMatches = currentStage.GetAllMatchesInStage();
            // LINQ Join keeps the schedule's order while swapping each scheduled match for its
            // saved counterpart; scheduled matches with no saved entry drop out.
            var matchesOrdered = matchesSortedByDateAndId.Join(stageMatches, f => f.MatchId, x => x.MatchId, (f, x) => x);
            
            TournamentMatchDaySaved nextMatch;
            if(teamId != -1) {
                nextMatch = matchesOrdered.FirstOrDefault(m => !m.MatchCompleted && m.IsTeamInvolved(teamId));
            } else {
                nextMatch = matchesOrdered.FirstOrDefault(m => !m.MatchCompleted);
            }

            return nextMatch;
        }

        /// <summary>
        /// Returns the scheduled matches from the first unplayed one to the end of the stage,
        /// including any later ones already completed, so callers still check MatchCompleted. The
        /// stage must contain an unplayed match, because firstNotPlayedMatch is dereferenced
        /// directly.
        /// </summary>
        private List<TournamentMatchDay> GetNotPlayedMatchesInCurrentStage() {
            var allNotPlayedMatchesInCurrentStage = new List<TournamentMatchDay>();

            var currentStageSaved = TournamentSaved.GetCurrentStage();
            var currentStage = TournamentData.GetStageById(currentStageSaved.StageId);

            var allMatches = currentStage.MatchesSortedByDateAndMatchId;
            var firstNotPlayedMatch = GetFirstUnplayedMatch(allMatches);
            var matchIndex = allMatches.FindIndex(m => m.MatchId == firstNotPlayedMatch.MatchId);
            allNotPlayedMatchesInCurrentStage.AddRange(allMatches.Skip(matchIndex).ToList());
            
            return allNotPlayedMatchesInCurrentStage;
        }

        private bool IsAnyMatchNotFinishedInCurrentStageSaved() {
            var matches = TournamentSaved.GetCurrentStage().GetAllMatchesInStage();
            return matches.Find(m => !m.MatchCompleted) != null;
        }
        
        /// <summary>
        /// Used by GetNextSceneName to show the round summary until the first match of a round has
        /// been completed.
        /// </summary>
        private bool IsAnyMatchFinishedInCurrentStageSaved() {
            var matches = TournamentSaved.GetCurrentStage().GetAllMatchesInStage();
            return matches.Find(m => m.MatchCompleted) != null;
        }
        
        /// <summary>
        /// Advances the stage up to the player's next match. If one exists, every unplayed match
        /// scheduled strictly earlier is given a random result; otherwise every remaining match in
        /// the stage is. Returns the matches that were simulated.
        /// </summary>
        public List<TournamentMatchDaySaved> ProceedToClosestPlayerMatch() {
            var currentStage = TournamentSaved.GetCurrentStage();
            var currentVrpStage = TournamentData.GetStageById(currentStage.StageId);
            var allMatchesPlayedInSimulation = new List<TournamentMatchDaySaved>();

            var allNotPlayedMatchesInCurrentStage = GetNotPlayedMatchesInCurrentStage();
            var playerTeamId = CompetitionInfo.PlayerTeamId;
            var allMatches = currentVrpStage.MatchesSortedByDateAndMatchId;
            var closestPlayerMatchSaved = GetFirstUnplayedMatch(allMatches, playerTeamId);
            if(closestPlayerMatchSaved != null ) {
                var closestPlayerMatch = currentVrpStage.GetMatchById(closestPlayerMatchSaved.MatchId);
                // The strict less-than leaves matches at the same time as the player's untouched;
                // PlayOtherMatchInTheSameTime resolves those.
                var allMatchesBeforeClosestPlayerMatch = allNotPlayedMatchesInCurrentStage.FindAll(m => m.DateTime < closestPlayerMatch.DateTime && m.MatchId != closestPlayerMatch.MatchId);
                foreach(var matchToSimulate in allMatchesBeforeClosestPlayerMatch) {
                    var savedMatchBefore = currentStage.GetMatchById(matchToSimulate.MatchId);

                    if(savedMatchBefore == null || savedMatchBefore.MatchCompleted) {
                        continue;
                    }

                    SetMatchResult(savedMatchBefore, true);
                    allMatchesPlayedInSimulation.Add(savedMatchBefore);
                }
            } else {
                // The player's team has nothing left in this stage, so the whole remaining stage
                // is simulated.
                var allMatchesToPlayInSimulation = currentStage.GetAllMatchesInStage().FindAll(m => !m.MatchCompleted);
                foreach (var match in allMatchesToPlayInSimulation) {
                    SetMatchResult(match, true);
                }
                
                allMatchesPlayedInSimulation.AddRange(allMatchesToPlayInSimulation);
            }

            return allMatchesPlayedInSimulation;
        }
        
        /// <summary>
        /// Looks the match up across the whole saved tournament, so matchId must exist there.
        /// </summary>
        public bool IsPlayerTeamParticipantInMatch(int matchId) {
            var playerTeamId = CompetitionInfo.PlayerTeamId;
            var tournamentMatch = TournamentSaved.GetMatchById(matchId);
            var isPlayerTeamParticipant = tournamentMatch.IsTeamInvolved(playerTeamId);
            return isPlayerTeamParticipant;
        }
        
        /// <summary>
        /// CEV and CEVWomen add a playoff qualification check on top of the default rule.
        /// </summary>
        public bool IsGameOver() {
            var currentStage = TournamentSaved.GetCurrentStage();
            var currentVrpStage = TournamentData.GetStageById(currentStage.StageId);
            var playerTeamId = CompetitionInfo.PlayerTeamId;

            switch(CompetitionInfo.CompetitionType) {
                case CompetitionType.CEV:
                case CompetitionType.CEVWomen:
                    return IsGameOverCEV(currentVrpStage, currentStage, playerTeamId);
                default:
                    return IsGameOverDefault(currentVrpStage, currentStage, playerTeamId);
            }
        }

        /// <summary>
        /// Counts every match involving the player's team, completed or not, so it returns true
        /// only when that team has no match at all in the current stage.
        /// </summary>
        private bool IsGameOverDefault(TournamentStage currentStage, TournamentStageSaved currentStageSaved, int playerTeamId) {
            var currentStageMatches = currentStageSaved.GetAllMatchesInStage();
            var allNotPlayedMatchesWithPlayerParticipation = currentStageMatches.FindAll(m => m.IsTeamInvolved(playerTeamId));
            return allNotPlayedMatchesWithPlayerParticipation.Count == 0;
        }

        /// <summary>
        /// In the playoffs, an otherwise over game stays open while the player's team appears among
        /// the teams that the previous stage's GetAllTeamsFromPosition(0, true) returns.
        /// </summary>
        private bool IsGameOverCEV(TournamentStage currentStage, TournamentStageSaved currentStageSaved, int playerTeamId){
            var tPhase = currentStage.Phase;
            var isOver = IsGameOverDefault(currentStage, currentStageSaved, playerTeamId);
            if(isOver && tPhase == TournamentPhase.Playoffs) {
                var previousStage = TournamentSaved.GetPreviousStage();
                var teamsComingFromCompetition = previousStage.GetAllTeamsFromPosition(0, true);
                var playerTeamInfo = teamsComingFromCompetition.Find(t => t.TeamId == playerTeamId);
                isOver = playerTeamInfo == null;
            }
            
            return isOver;
        }
        
        public TournamentMatchDaySaved ThirdPlaceMatch {
            get { return GetThirdPlaceMatch(TournamentSaved.FinalStage); }
        }
        
        /// <summary>
        /// Relies on the final stage's id order: the second-to-last match is the third-place match
        /// and the last is the final. With four matches these are indices 2 and 3; with fewer than
        /// two matches both getters return null.
        /// </summary>
        public TournamentMatchDaySaved GetThirdPlaceMatch(TournamentStageSaved finalStage) {
            var allMatches = finalStage.MatchesSortedById;
            var matchesCount = allMatches.Count;
            if(matchesCount >= 2) {
                return allMatches[matchesCount - 2];
            } else {
                return null;
            }
        }
        
        public TournamentMatchDaySaved FinalMatch {
            get { return GetFinalMatch(TournamentSaved.FinalStage); }
        }
        
        public TournamentMatchDaySaved GetFinalMatch(TournamentStageSaved finalStage) {
            var allMatches = finalStage.MatchesSortedById;
            var matchesCount = allMatches.Count;
            if(matchesCount >= 2) {
                return allMatches[matchesCount - 1];
            } else {
                return null;
            }
        }
        
        /// <summary>
        /// Null-safe: false when the final stage has no third-place match.
        /// </summary>
        public bool IsThirdPlaceMatch(int matchId) {
            TournamentMatchDaySaved m3rd = ThirdPlaceMatch;
            return m3rd != null && m3rd.MatchId == matchId;
        }
        
        public bool IsFinalMatch(int vrpMatchId) {
            TournamentMatchDaySaved mFinal = FinalMatch;
            return mFinal != null && mFinal.MatchId == vrpMatchId;
        }

        /// <summary>
        /// Picks the translated top-bar title: WorldChampionship2018 round phases get "ROUND_COUNT"
        /// formatted with the round number, and every other case, including a missing stage, falls
        /// back to "GROUP_PHASE".
        /// </summary>
        public string GetTopBarGroupPhaseTitleTag(GameTranslator gameTranslator) {
            var stage = TournamentSaved.GetCurrentStage();
            if(stage == null) {
                return gameTranslator.Translate("GROUP_PHASE");
            }

            var stageInfo = TournamentData.GetStageById(stage.StageId);
            if(stageInfo == null) {
                return gameTranslator.Translate("GROUP_PHASE");
            }

            switch(CompetitionInfo.CompetitionType) {
                case CompetitionType.WorldChampionship2018:
                    switch(stageInfo.Phase) {
                        case TournamentPhase.RoundFirst:
                            return string.Format(gameTranslator.Translate("ROUND_COUNT"), 1);
                        case TournamentPhase.RoundSecond:
                            return string.Format(gameTranslator.Translate("ROUND_COUNT"), 2);
                        case TournamentPhase.RoundThird:
                            return string.Format(gameTranslator.Translate("ROUND_COUNT"), 3);
                    }
                    break;
            }

            return gameTranslator.Translate("GROUP_PHASE");
        }

        /// <summary>
        /// Chooses the next scene from the competition type and current phase. It re-runs
        /// initialisation first, which does nothing when the data is already loaded. PlusLiga
        /// always goes to Table, and any type or phase not listed throws.
        /// </summary>
        public SceneName GetNextSceneName() {
            this.InitForTournamentBasicData(GameSaveManager);

            var current = TournamentSaved.GetCurrentStage();
            if(current == null) {
                return SceneName.MainMenu;
            }

            var competitionType = TournamentData.CompetitionType;
            switch(competitionType) {
                case CompetitionType.PlusLiga:
                    return SceneName.Table;
            }

            var currentVrpStage = TournamentData.GetStageById(current.StageId);
            switch( competitionType ) {
                case CompetitionType.CEV:
                case CompetitionType.CEVWomen:
                    switch(currentVrpStage.Phase) {
                        case TournamentPhase.Group:
                            return SceneName.Table;
                        case TournamentPhase.Playoffs:
                            if( competitionType == CompetitionType.CEV ) {
                                return SceneName.Playoffs;
                            }

                            return SceneName.WomenPlayoffs;
                        case TournamentPhase.Quarterfinals:
                            return SceneName.MatchList;
                        case TournamentPhase.Semifinals:
                            return SceneName.SemiFinal;
                        case TournamentPhase.Final:
                            // Final phase: a player win leads to the victory scene, a completed
                            // loss to the main menu, and a pending final to the final scene.
                            var finalMatch = FinalMatch;
                            var playerTeamId = this.CompetitionInfo.PlayerTeamId;
                            if(finalMatch.IsTheWinner(playerTeamId)) {
                                return SceneName.FinalVictory;
                            } else if(finalMatch.MatchCompleted) {
                                return SceneName.MainMenu;
                            } else {
                                return SceneName.Final;
                            }
                    }
                    break;
                case CompetitionType.NationsCup:
                case CompetitionType.NationsCupWomen:
                    switch( currentVrpStage.Phase ) {
                        case TournamentPhase.Quarterfinals:
                        case TournamentPhase.Semifinals:
                        case TournamentPhase.OneSixteenth:
                        case TournamentPhase.OneEight:
                            return SceneName.TournamentBracket;
                        case TournamentPhase.Final:
                            var finalMatch = FinalMatch;
                            var playerTeamId = this.CompetitionInfo.PlayerTeamId;
                            if(finalMatch.IsTheWinner(playerTeamId)) {
                                return SceneName.FinalVictory;
                            } else if(finalMatch.MatchCompleted) {
                                return SceneName.MainMenu;
                            } else {
                                // Nations Cup keeps a pending final inside the bracket view rather
                                // than a separate final scene.
                                return SceneName.TournamentBracket;
                            }
                    }
                    break;
                case CompetitionType.WorldChampionship2018:
                    switch(currentVrpStage.Phase) {
                        case TournamentPhase.RoundFirst:
                            return SceneName.Table;
                        case TournamentPhase.RoundSecond:
                        case TournamentPhase.RoundThird:
                            // Later rounds open with a summary until their first match has been
                            // completed.
                            if(!IsAnyMatchFinishedInCurrentStageSaved()) {
                                return SceneName.RoundSummary;
                            } else {
                                return SceneName.Table;
                            }
                        case TournamentPhase.Semifinals:
                            return SceneName.SemiFinal;
                        case TournamentPhase.Final:
                            var finalMatch = FinalMatch;
                            var playerTeamId = this.CompetitionInfo.PlayerTeamId;
                            if(finalMatch.IsTheWinner(playerTeamId)) {
                                return SceneName.FinalVictory;
                            } else if(finalMatch.MatchCompleted) {
                                return SceneName.MainMenu;
                            } else {
                                return SceneName.Final;
                            }
                    }
                    break;
            }

            throw new Exception("Unknown tournament state.");
        }
        
        /// <summary>
        /// Loads fresh definitions without attaching them to the save; a type with no mapping
        /// passes a null file name.
        /// </summary>
        public TournamentData LoadTournamentOfType(CompetitionType competitionType) {
            return LoadTournamentInternal(GetTournamentFileNameByType(competitionType));
        }
        
        /// <summary>
        /// Loads the old random CEV definitions as a fresh object, separate from the saved
        /// competition.
        /// </summary>
        public TournamentData LoadTournamentRandom() {
            var tournament = LoadTournamentInternal(TOURNAMENT_CEV_OLD_RANDOM_FILE_NAME);
            
            return tournament;
        }

        #endregion
    }
}
