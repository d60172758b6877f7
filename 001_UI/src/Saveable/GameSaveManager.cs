/*
 * Keeps the list of saved games and the current competition and match records, all stored through
 * GameSaver.SaveRecord. The list is loaded when the manager is built. AddNewGame writes a
 * competition record, adds its entry to the list and makes it current. SetCompetitionAsCurrent
 * loads that competition and, if it names a match file, the match as well. Removal runs the other
 * way: the list entry first, then the match file, then the competition files.
 * GameSaveManagerComponent reads the current competition and publishes the scene for the first
 * unfinished setup step, or for the stage of the saved match.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using Gender;
using Match;
using Rules;
using Tournament;
using UI;
using UI.MainMenu.LoadingSavedGames;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Saveable
{
    /// <summary>
    /// SavedGames, CurrentCompetition, CurrentGame and CurrentGameSaveInfo are shared state read by
    /// the component below and by callers. SetCompetitionAsCurrent replaces the last three
    /// together, and clears CurrentGame before anything else.
    /// </summary>
    [CoreRegister]
    public class GameSaveManager
    {
        public const int MAX_SAVED_GAMES_SLOTS = 5;

        /// <summary>
        /// PlayerPrefs key whose value 1 marks that CheckForConversionData has already run.
        /// </summary>
        private const string KEY_CONVERSION_SAVE_MADE = "keyConversionSaveMade";
        private const string SAVED_GAMES_LIST = "SavedGames";

        private readonly TeamsDataManager _teamsDataManager;
        private readonly GameStateManager _gameStateManager;
        private readonly TournamentManager _tournamentManager;

        public int PreviewStadiumId;
        public int PreviewEffectId;
        /// <summary>
        /// Index of saved games, stored under the name SavedGamesList. LoadSavedGamesList sets it
        /// from the constructor and puts an empty list in place of a load that yields no value.
        /// </summary>
        public GameSaver.SaveRecord<SavedGames> SavedGames { get; private set; }
        public GameSaver.SaveRecord<GameSaveCompetitionInfo> CurrentCompetition { get; private set; }
        /// <summary>
        /// Match record of the current competition. It is null until a match file name is found by
        /// SetCompetitionAsCurrent or a match is created for the competition.
        /// </summary>
        public GameSaver.SaveRecord<GameSaveMatchData> CurrentGame { get; set; }
        public GameSaveInfo CurrentGameSaveInfo { get; internal set; }

        public GameSaveManager(TeamsDataManager teamsDataManager,
            GameStateManager gameStateManager,
            TournamentManager tournamentManager)
        {
            _teamsDataManager = teamsDataManager;
            _gameStateManager = gameStateManager;
            _tournamentManager = tournamentManager;

            // Loaded here so every other member can use SavedGames.Value.Games without loading
            // first.
            LoadSavedGamesList();
        }

        private void LoadSavedGamesList()
        {
            SavedGames = new GameSaver.SaveRecord<SavedGames>("SavedGamesList");
            SavedGames.Load();

            // When loading leaves Value null, an empty list is created and written, so AddNewGame
            // and the list queries always have a Games list to work on.
            if (SavedGames.Value == null)
            {
                SavedGames = new GameSaver.SaveRecord<SavedGames>("SavedGamesList", new SavedGames());
                SavedGames.Save();
            }
        }



        /// <summary>
        /// Runs through the main-thread action queue and publishes the hide event 0.2 seconds after
        /// it starts.
        /// </summary>
        private IEnumerator HideGenderSelectViewWithDelay()
        {
            // to prevent sfx sound overlapping
            yield return new WaitForSeconds(.2f);

            CoreGameEventsManager.Publish(this, new HideSelectGenderViewEvent());
        }
        
        /// <summary>
        /// Routes the gender choice three ways. Team editing opens the TeamsEdit scene with the
        /// value 1 for men and 101 for any other gender. A tournament publishes the chosen slot for
        /// the tournament flow. Any other match type creates a quick-match save and starts it at
        /// once. Only the first two branches enqueue the delayed hide of the gender view.
        /// </summary>
        public void OnGenderSelected(MatchType matchType, GenderType gender, int saveSlotIndex, bool teamsEditing)
        {
            if (teamsEditing)
            {
                CoreGameEventsManager.Publish(this,
                    new SceneChangeEvent(SceneName.TeamsEdit, "keyNamesEditFirstCountryName", gender == GenderType.MEN ? 1 : 101));
                God.PrayFor<CoreMainThreadActionsQueue>().Enqueue(HideGenderSelectViewWithDelay());
            }
            else if (matchType == MatchType.Tournament)
            {
                CoreGameEventsManager.Publish(this, new SaveSlotSelected(MatchType.Tournament, gender, saveSlotIndex));
                God.PrayFor<CoreMainThreadActionsQueue>().Enqueue(HideGenderSelectViewWithDelay());
            }
            else
            {
                AddNewGame(CompetitionType.QuickMatch, gender, saveSlotIndex);
                CoreGameEventsManager.Publish(this, new GoToQuickMatchAfterGenderSelectedEvent());
            }
        }
        
        /// <summary>
        /// Creates a fresh record for the entry's file name and loads it on each call, so the
        /// result shows what is currently stored and not a cached copy.
        /// </summary>
        public GameSaver.SaveRecord<GameSaveCompetitionInfo> LoadCompetition(GameSaveInfo saveInfo)
        {
            var competition = new GameSaver.SaveRecord<GameSaveCompetitionInfo>(saveInfo.FileName);
            competition.Load();
            return competition;
        }
        
        public GameSaveInfo AddNewGame(CompetitionType competitionType, GenderType gender, int slot)
        {
            GameSaveInfo saveInfo = new GameSaveInfo();
            saveInfo.CompetitionType = competitionType;
            saveInfo.GenderType = gender;
            saveInfo.DateCreated = System.DateTime.UtcNow.Ticks;
            saveInfo.Slot = slot;
            // The file name joins the creation ticks and the competition type. For example, ticks
            // 1234 with QuickMatch gives Save_1234_QuickMatch. CreateMatchForCompetition later
            // adds GAME to this name to form the match file name.
            saveInfo.FileName = "Save_" + saveInfo.DateCreated + "_" + saveInfo.CompetitionType;
            
            // The competition stores its own file name, so CreateMatchForCompetition can build the
            // match file name from the competition alone.
            var save = new GameSaver.SaveRecord<GameSaveCompetitionInfo>(saveInfo.FileName,
                new GameSaveCompetitionInfo()){Value = {Pr_GameSaveCompetitionInfoFileName = saveInfo.FileName, CompetitionType = competitionType}};
            // The competition file is written before the list entry is added, so the saved list
            // refers to a record that has already been saved.
            save.Save();

            SavedGames.Value.Games.Add(saveInfo);
            SavedGames.Save();

            SetCompetitionAsCurrent(saveInfo);
            
            // Quick matches get their match record at once. Other competition types keep
            // CurrentGame as SetCompetitionAsCurrent left it, which is null for a new save.
            if(saveInfo.CompetitionType == CompetitionType.QuickMatch)
                CreateMatchForCurrentCompetition();
            
            return saveInfo;
        }

        public void SaveGameList()
        {
            SavedGames.Save();
        }

        /// <summary>
        /// Drops every saved game whose DontRequireInit is false. The loop runs over a copy because
        /// RemoveGame removes from the same list. Each removal passes save as false, so the list is
        /// written only once, at the end.
        /// </summary>
        public void RemoveInvalidSave()
        {
            if(SavedGames?.Value?.Games == null)
                return;

            foreach (GameSaveInfo game in SavedGames.Value.Games.ToList())
            {
                if (!game.DontRequireInit)
                    RemoveGame(game, false);
            }
            
            SaveGameList();
        }

        /// <summary>
        /// Null input does nothing. Otherwise the list entry is removed first, then the
        /// competition's match file through RemoveSavedMatchFromCompetition, then the competition
        /// files. When save is false nothing is written here, and the caller must save the list
        /// itself, as RemoveInvalidSave does.
        /// </summary>
        public void RemoveGame(GameSaveInfo game, bool save = true)
        {
            if (game == null)
                return;

            SavedGames.Value.RemoveGame(game);
            var competitionInfo = new GameSaver.SaveRecord<GameSaveCompetitionInfo>(game.FileName);
            competitionInfo.Load();

            if(competitionInfo.Value != null)
                RemoveSavedMatchFromCompetition(competitionInfo.Value);

            GameSaver.DeleteFiles(competitionInfo, true);

            if (save)
            {
                competitionInfo.Save();
                SavedGames.Save();
            }
        }

        /// <summary>
        /// Deletes the match named by the competition and clears that name. SetCompetitionAsCurrent
        /// and CreateMatchForCompetition then treat the competition as having no match. The
        /// competition is not saved here, so the cleared name lasts only if the caller saves it.
        /// </summary>
        public void RemoveSavedMatchFromCompetition(GameSaveCompetitionInfo competition)
        {
            if (competition != null && !string.IsNullOrEmpty(competition.CurrentGameSaveFileName))
            {
                var game = new GameSaver.SaveRecord<GameSaveMatchData>(competition.CurrentGameSaveFileName);
                game.Load();

                GameSaver.DeleteFiles(game, false);
                competition.CurrentGameSaveFileName = string.Empty;
            }
        }

        public void SetCompetitionAsCurrent(GameSaveInfo saveInfo)
        {
            // Cleared first so that a competition without a match file name does not keep the
            // previous competition's match.
            CurrentGame = null;
            CurrentGameSaveInfo = saveInfo;
            CurrentCompetition = LoadCompetition(saveInfo);

            if (!string.IsNullOrEmpty(CurrentCompetition.Value.CurrentGameSaveFileName))
            {
                // The loaded match is also linked into the competition's MatchData, which
                // GameSaveManagerComponent checks before loading the match.
                CurrentGame = new GameSaver.SaveRecord<GameSaveMatchData>(CurrentCompetition.Value.CurrentGameSaveFileName);
                CurrentGame.Load();
                CurrentCompetition.Value.MatchData = CurrentGame.Value;
            }
        }

        public void CreateMatchForCurrentCompetition()
        {
            if(CurrentCompetition != null)
                CurrentGame = CreateMatchForCompetition(CurrentCompetition);
        }

        /// <summary>
        /// Creates a match only when the competition has no match file name yet. The name is the
        /// competition file name plus GAME, so Save_1234_QuickMatch becomes
        /// Save_1234_QuickMatchGAME. The match copies the difficulty, set length, tie-break length
        /// and player team from the competition. It returns null for a null competition or for one
        /// that already has a match. In that case CreateMatchForCurrentCompetition sets CurrentGame
        /// to null.
        /// </summary>
        public static GameSaver.SaveRecord<GameSaveMatchData> CreateMatchForCompetition(GameSaver.SaveRecord<GameSaveCompetitionInfo> competition, bool save = true)
        {
            if(competition != null)
            {
                string matchFileName = (competition.Value).CurrentGameSaveFileName;
                
                if(string.IsNullOrEmpty(matchFileName))
                {
                    matchFileName = (competition.Value).Pr_GameSaveCompetitionInfoFileName + "GAME";
                    (competition.Value).CurrentGameSaveFileName = matchFileName;
                    
                    // The competition is saved with the new match name before the match itself is
                    // written. With save set to false, both names are set only in memory.
                    if(save)
                        competition.Save();
                    
                    var currentMatch = new GameSaver.SaveRecord<GameSaveMatchData>(matchFileName, new GameSaveMatchData());
                    
                    currentMatch.Value.GameRulesInfo.DifficultyLevel = competition.Value.DifficultyLevel;
                    currentMatch.Value.RulesPoints.MaxPointsInSet = competition.Value.SetLength;
                    currentMatch.Value.RulesPoints.MaxPointsInTieBreak = competition.Value.TieBreakLength;
                    currentMatch.Value.PlayerTeamId = competition.Value.PlayerTeamId;
                    
                    if(save)
                        currentMatch.Save();

                    // Linked so that code reading MatchData sees the new match without reloading.
                    competition.Value.MatchData = currentMatch.Value;

                    return currentMatch;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses a match record named tempSave and deletes the stored files for that name first.
        /// When the record's Value is null, it fills a new match from teams 1 and 2: team 1 is the
        /// down side and the player's team, and team 2 is the up side. The record is not saved
        /// here.
        /// </summary>
        public void CreateDefaultGameState()
        {
            CurrentGame = new GameSaver.SaveRecord<GameSaveMatchData>("tempSave");

            GameSaver.DeleteFiles(CurrentGame, false);
            
            if (CurrentGame.Value == null)
            {
                CurrentGame = new GameSaver.SaveRecord<GameSaveMatchData>("tempSave", new GameSaveMatchData());
                
                TeamInfo firstTeam = _teamsDataManager.GetTeam(1);
                TeamInfo secondTeam = _teamsDataManager.GetTeam(2);
                
                CurrentGame.Value.FirstTeamIsUp = true;

                var downTeam = new GameSaveTeamInfo();
                downTeam.InitFromTeam(firstTeam, null);
                CurrentGame.Value.Teams.Add(downTeam);
                CurrentGame.Value.TeamDownId = downTeam.Id;
                CurrentGame.Value.PlayerTeamId = downTeam.Id;
                
                var upTeam = new GameSaveTeamInfo();
                upTeam.InitFromTeam(secondTeam, null);
                CurrentGame.Value.Teams.Add(upTeam);
                CurrentGame.Value.TeamUpId = upTeam.Id;
            }
        }

        public void RemoveSavedMatchForCurrentCompetition()
        {
            if(CurrentCompetition != null)
                RemoveSavedMatchFromCompetition(CurrentCompetition.Value); 
        }

        /// <summary>
        /// Returns the saved games whose competition type belongs to the match type, sorted oldest
        /// first by DateCreated.
        /// </summary>
        public List<GameSaveInfo> GetSavedGamesListByGameType(MatchType matchType)
        {
            List<CompetitionType> competitionList = GetCompetitionTypeByGameType(matchType);
            return GetSavedGamesList(competitionList);
        }

        private List<GameSaveInfo> GetSavedGamesList(List<CompetitionType> competitionList)
        {
            // Builds a new list, so sorting it does not reorder SavedGames.Value.Games.
            var finalList = new List<GameSaveInfo>(SavedGames.Value.Games.FindAll(x => competitionList.Any(p2 => p2 == x.CompetitionType)));

            finalList.Sort((x, y) => x.DateCreated.CompareTo(y.DateCreated));
            return finalList;
        }

        /// <summary>
        /// Maps a match type to the competition types saved for it. A tournament gets all five
        /// tournament types, whatever the gender. Any other match type returns null.
        /// </summary>
        public static List<CompetitionType> GetCompetitionTypeByGameType(MatchType matchType)
        {
            switch (matchType)
            {
                case MatchType.QuickMatch:
                    List<CompetitionType> competitionTypeQuickMatch = new List<CompetitionType>();
                    competitionTypeQuickMatch.Add(CompetitionType.QuickMatch);

                    return competitionTypeQuickMatch;
                case MatchType.Tournament:
                    List<CompetitionType> competitionTypeTournament = new List<CompetitionType>();
                    competitionTypeTournament.Add(CompetitionType.CEV);
                    competitionTypeTournament.Add(CompetitionType.NationsCup);
                    competitionTypeTournament.Add(CompetitionType.WorldChampionship2018);
                    competitionTypeTournament.Add(CompetitionType.NationsCupWomen);
                    competitionTypeTournament.Add(CompetitionType.CEVWomen);

                    return competitionTypeTournament;
            }

            return null;
        }
        
        /// <summary>
        /// Same mapping, split by gender. MEN gets three tournament types, and any other gender
        /// value gets the two women's types. Other match types return null.
        /// </summary>
        public static List<CompetitionType> GetCompetitionTypeByGameType(MatchType matchType, GenderType gender)
        {
            switch (matchType)
            {
                case MatchType.QuickMatch:
                    var competitionTypeQuickMatch = new List<CompetitionType>();
                    competitionTypeQuickMatch.Add(CompetitionType.QuickMatch);
                    
                    return competitionTypeQuickMatch;
                case MatchType.Tournament:
                    if (gender == GenderType.MEN)
                    {
                        var competitionTypeTournament = new List<CompetitionType>();
                        competitionTypeTournament.Add(CompetitionType.CEV);
                        competitionTypeTournament.Add(CompetitionType.NationsCup);
                        competitionTypeTournament.Add(CompetitionType.WorldChampionship2018);
                        return competitionTypeTournament;
                    }
                    else
                    {
                        var competitionTypeTournament = new List<CompetitionType>();
                        competitionTypeTournament.Add(CompetitionType.NationsCupWomen);
                        competitionTypeTournament.Add(CompetitionType.CEVWomen);
                        return competitionTypeTournament;
                    }

            }

            return null;
        }

        /// <summary>
        /// Removes the current entry, saves the list, and then clears CurrentGameSaveInfo.
        /// CurrentCompetition and CurrentGame keep their values.
        /// </summary>
        public void RemoveCurrentGame()
        {
            if (CurrentGameSaveInfo != null)
            {
                RemoveGame(CurrentGameSaveInfo);
                CurrentGameSaveInfo = null;
            }
        }

        /// <summary>
        /// First prunes saves whose DontRequireInit is false. If no quick-match save remains, it
        /// asks for a gender for slot 0; otherwise it shows the remaining saves.
        /// </summary>
        public void StartNewQuickMatch()
        {
            RemoveInvalidSave();

            List<GameSaveInfo> saves = GetSavedGamesListByGameType(MatchType.QuickMatch);

            if(saves.Count == 0)
                CoreGameEventsManager.Publish(this, new ShowGenderSelectViewEvent(MatchType.QuickMatch, 0, false));
            else
                CoreGameEventsManager.Publish(this, new ShowLoadingSavedGamesViewEvent(saves, false));
        }
        
        /// <summary>
        /// Creates a competition and its match for a multiplayer quick match, with slot -1, a
        /// Multi_ file prefix and no gender set. The entry is not added to SavedGames, so it never
        /// appears in the saved-game lists and RemoveInvalidSave never removes it.
        /// </summary>
        public void StartNewMultiplayerQuickMatch()
        {
            GameSaveInfo saveInfo = new GameSaveInfo();
            saveInfo.CompetitionType = CompetitionType.QuickMatchMultiplayer;
            saveInfo.DateCreated = System.DateTime.UtcNow.Ticks;
            saveInfo.Slot = -1;
            saveInfo.FileName = "Multi_" + saveInfo.DateCreated + "_" + saveInfo.CompetitionType;
            
            var save = new GameSaver.SaveRecord<GameSaveCompetitionInfo>(saveInfo.FileName,
                new GameSaveCompetitionInfo()){Value = {Pr_GameSaveCompetitionInfoFileName = saveInfo.FileName, CompetitionType = CompetitionType.QuickMatchMultiplayer}};
            save.Save();
            
            SetCompetitionAsCurrent(saveInfo);
            CreateMatchForCurrentCompetition();
        }

        /// <summary>
        /// Same flow as StartNewQuickMatch but for tournament saves, with the loading view's flag
        /// set to true.
        /// </summary>
        public void StartNewTournament()
        {
            RemoveInvalidSave();

            List<GameSaveInfo> saves = GetSavedGamesListByGameType(MatchType.Tournament);

            if (saves.Count == 0)
            {
                CoreGameEventsManager.Publish(this, new ShowGenderSelectViewEvent(MatchType.Tournament, 0, false));
                return;
            }
            
            CoreGameEventsManager.Publish(this, new ShowLoadingSavedGamesViewEvent(saves, true));
        }

        /// <summary>
        /// Runs only while the PlayerPrefs flag is not 1. Quick-match and tournament states loaded
        /// through GameStateManager go to GameSaveConverter. The flag is then set to 1 even if
        /// neither state loaded.
        /// </summary>
        private void CheckForConversionData()
        {
            
            int value = PlayerPrefs.GetInt(KEY_CONVERSION_SAVE_MADE, 0);

            if(value != 1)
            {
                TournamentState state;
                if(_gameStateManager.LoadGameState(MatchType.QuickMatch, out state))
                    GameSaveConverter.ConvertQuickMatch(this, state, _teamsDataManager, _gameStateManager);

                if(_gameStateManager.LoadGameState(MatchType.Tournament, out state))
                    GameSaveConverter.ConvertTournament(this, state,_teamsDataManager, _tournamentManager, _gameStateManager);
                
                PlayerPrefs.SetInt(KEY_CONVERSION_SAVE_MADE, 1);
            }
        }
        
        /// <summary>
        /// Like the two-argument overload, but it always returns a list. An unknown match type, or
        /// a gender other than MEN or WOMEN, gives an empty list.
        /// </summary>
        public static List<CompetitionType> GetCompetitionTypeByGameTypeAndGender(MatchType matchType, GenderType genderType)
        {
            var competitionTypes = new List<CompetitionType>(3);

            switch (matchType)
            {
                case MatchType.QuickMatch:
                    competitionTypes.Add(CompetitionType.QuickMatch);
                    break;
                
                case MatchType.Tournament:
                    switch (genderType)
                    {
                        case GenderType.MEN:
                            competitionTypes.Add(CompetitionType.CEV);
                            competitionTypes.Add(CompetitionType.NationsCup);
                            competitionTypes.Add(CompetitionType.WorldChampionship2018);
                            break;
                        
                        case GenderType.WOMEN:
                            competitionTypes.Add(CompetitionType.NationsCupWomen);
                            competitionTypes.Add(CompetitionType.CEVWomen);
                            break;
                    }
                    break;
            }

            return competitionTypes;
        }
    }

    /// <summary>
    /// Sends the player to the right scene for the current competition. Its three managers are
    /// filled by CoreInject.
    /// </summary>
    public class GameSaveManagerComponent : CoreBehaviour
    {
        [CoreInject] private GameSaveManager _gameSaveManager;
        [CoreInject] private TournamentManager _tournamentManager;
        [CoreInject] private TeamsDataManager _teamsDataManager;

        /// <summary>
        /// Checks the setup steps in order and publishes the scene for the first one not done:
        /// difficulty, then match length (SetLength 0), then player team, then the opponent team
        /// for quick matches only. It returns true only when a saved match was loaded and its scene
        /// published; every other path returns false. With no current competition, nothing is
        /// published.
        /// </summary>
        public bool LoadCurrentCompetitionAndGoToScene()
        {

            if (_gameSaveManager.CurrentCompetition == null)
                return false;

            if(!_gameSaveManager.CurrentCompetition.Value.DifficultySelected)
            {
                Publish(new SceneChangeEvent(SceneName.Difficulty));
                return false;
            }

            if (_gameSaveManager.CurrentCompetition.Value.SetLength == 0)
            {
                Publish(new SceneChangeEvent(SceneName.MatchLength));
                return false;
            }

            if (_gameSaveManager.CurrentCompetition.Value.IsPlayerTeamSelectionStage())
            {
                Publish(new SceneChangeEvent(SceneName.SelectTeam));
                return false;
            }
            
            if (_gameSaveManager.CurrentCompetition.Value.CompetitionType == CompetitionType.QuickMatch
                && _gameSaveManager.CurrentCompetition.Value.MatchData != null
                && _gameSaveManager.CurrentCompetition.Value.MatchData.IsOpponentTeamSelectionStage)
            {
                Publish(new SceneChangeEvent(SceneName.SelectTeam));
                return false;
            }

            // MatchData is set only after a match was linked to the competition, but LoadGameMatch
            // itself reads CurrentGame.
            if(_gameSaveManager.CurrentCompetition.Value.MatchData != null && LoadGameMatch(_gameSaveManager.CurrentGame, _teamsDataManager))
            {
                return true;
            }

            // With no match to load, the tournament manager chooses the next scene.
            if (_tournamentManager != null)
            {
                Publish(new SceneChangeEvent(_tournamentManager.GetNextSceneName()));
            }

            return false;
        }

        /// <summary>
        /// Rebuilds team state from TeamsDataManager, then picks the scene from the match flags. A
        /// match not yet started goes to BeforeMatchSummary, one started but not ended goes to
        /// Game, and an ended one goes to AfterMatchSummary. Competition statistics are created
        /// afterwards if they are missing.
        /// </summary>
        private bool LoadGameMatch(GameSaver.SaveRecord<GameSaveMatchData> match, TeamsDataManager teamsDataManager)
        {
            if(match?.Value == null)
                return false;
            
            match.Value.InitFromLoad(teamsDataManager);

            if(!match.Value.MatchStarted)
            {
                Publish(new SceneChangeEvent(SceneName.BeforeMatchSummary));
            }
            else if(!match.Value.MatchEnded)
            {
                Publish(new SceneChangeEvent(SceneName.Game));
            }
            else if(match.Value.MatchEnded)
            {
                Publish(new SceneChangeEvent(SceneName.AfterMatchSummary));
            }

            if (_gameSaveManager.CurrentCompetition.Value.TournamentSavedStatistics == null)
            {
                InitStatsForCurrentCompetition();
            }

            return true;
        }

        /// <summary>
        /// Requires CurrentCompetition to be set. It builds new statistics from the player's team
        /// and replaces any statistics already on the competition.
        /// </summary>
        public void InitStatsForCurrentCompetition()
        {
            GameSaveCompetitionInfo tournament = _gameSaveManager.CurrentCompetition.Value;

            if (tournament != null)
            {
                int teamId = tournament.PlayerTeamId;
                TeamInfo team = _tournamentManager.TeamsDataManager.GetTeam(teamId);
                tournament.TournamentSavedStatistics = new TournamentSavedStatistics();
                tournament.TournamentSavedStatistics.SetStatistics(team);
            }
        }
    }
}
