/*
 * Keeps one persistent manager for save slots. It loads a list of saved games, and each entry
 * names a competition file, which may in turn name a match file. AddNewGame writes a new
 * competition file and appends its entry to the list. SetCompetitionAsCurrent loads a competition
 * and its match into the current-state properties, which CreateMatchForCurrentCompetition,
 * LoadCurrentCompetitionAndGoToScene and RemoveSavedMatchForCurrentCompetiton then read.
 * LoadCurrentCompetitionAndGoToScene picks the next scene from how far setup has got. Removing a
 * game deletes its match file, its competition file and its list entry, and rewrites the list
 * unless told not to.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameSaveManager : MonoBehaviour
{
    #region FIELDS
    
    private const string SavedGamesList = "SavedGames";
    
    #endregion

    #region PROPERTIES

    /// <summary>
    /// Index of all save slots. AddNewGame, RemoveGame and GetSavedGamesList use it without a null
    /// check, so Awake must have run before them.
    /// </summary>
    public SaveDataXml<SavedGamesXml> Pr_SavedGamesData { get; internal set; }
    /// <summary>
    /// Set only by SetCompetitionAsCurrent and null until then; CreateMatchForCurrentCompetition,
    /// LoadCurrentCompetitionAndGoToScene and RemoveSavedMatchForCurrentCompetiton check for that
    /// null.
    /// </summary>
    public SaveDataXml<GameSaveCompetitionInfo> Pr_CurrentCompetition { get; internal set; }
    /// <summary>
    /// Cleared at each SetCompetitionAsCurrent; set again only when the competition names a match
    /// file or CreateMatchForCurrentCompetition makes one.
    /// </summary>
    public SaveDataXml<GameSaveMatchData> Pr_CurrentGame { get; internal set; }
    /// <summary>
    /// The list entry that RemoveCurrentGame deletes; it is set alongside the current competition.
    /// </summary>
    public GameSaveInfo Pr_CurrentGameSaveInfo { get; internal set; }
    public int Pr_PreviewStadiumId { get; set; }
    public int Pr_PreviewEffectId { get; set; }
    #endregion

    #region METHODS

    /// <summary>
    /// Enforces a single instance: if another GameSaveManager already exists, this object is
    /// destroyed at once, before anything is loaded, and the survivor persists across scene loads.
    /// </summary>
    private void Awake()
    {
        GameSaveManager[] rlGameSavesManagers = FindObjectsOfType<GameSaveManager>();

        if((rlGameSavesManagers != null) && (rlGameSavesManagers.Length > 1))
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        DontDestroyOnLoad (this.gameObject);

        LoadSavedGamesList ();

        // When the last version code is at or below 1050000, saves in the GameStateManager format
        // may exist and are converted; this must follow LoadSavedGamesList because conversion adds
        // to that list.
        if (VersionInfoHandler.GetLastVersionCode() <= 1050000)
        {
            CheckForConversionData ();
        }
    }

    private void Start ()
    {
    }

    /// <summary>
    /// If the load yields no result, an empty list is created and written at once, so later code
    /// can always append to Pr_Result.Pr_SavedGames.
    /// </summary>
    private void LoadSavedGamesList ()
    {
        Pr_SavedGamesData = new SaveDataXml<SavedGamesXml> ("SavedGamesList");
        Pr_SavedGamesData.Load ();    

        if (Pr_SavedGamesData.Pr_Result == null)
        {
            Pr_SavedGamesData.Pr_Result = new SavedGamesXml ();
            Pr_SavedGamesData.Save ();
        }
    }

    /// <summary>
    /// Returns the wrapper even when nothing was loaded; callers check Pr_Result for null.
    /// </summary>
    public SaveDataXml<GameSaveCompetitionInfo> LoadCompetition (GameSaveInfo vrpSaveInfo)
    {
        string rlFileName = vrpSaveInfo.Pr_FileName;

        SaveDataXml<GameSaveCompetitionInfo> rlResult = new SaveDataXml<GameSaveCompetitionInfo> (vrpSaveInfo.Pr_FileName);
        rlResult.Load ();

        return rlResult;
    }

    /// <summary>
    /// The file name joins the creation time in UTC ticks and the competition type, e.g. ticks
    /// 638000000000000000 and QuickMatch give Save_638000000000000000_QuickMatch. A competition
    /// record that stores its own file name is written under that name, then the entry is appended
    /// to the list and the list is saved.
    /// </summary>
    public GameSaveInfo AddNewGame (En_TeamCompetitionType vrpCompetition, int vrpSlot)
    {
        GameSaveInfo rlGameSaveNewGame = new GameSaveInfo ();

        rlGameSaveNewGame.Pr_CompetitionType = vrpCompetition;
        rlGameSaveNewGame.Pr_DateCreated = System.DateTime.UtcNow.Ticks;
        rlGameSaveNewGame.Pr_Slot = vrpSlot;
        rlGameSaveNewGame.Pr_FileName = "Save_" + rlGameSaveNewGame.Pr_DateCreated.ToString() + "_" + rlGameSaveNewGame.Pr_CompetitionType;

        // Modify game file with additional data
        SaveDataXml<GameSaveCompetitionInfo> rlNewCompetition = new SaveDataXml<GameSaveCompetitionInfo> (rlGameSaveNewGame.Pr_FileName);
        rlNewCompetition.Load();
        rlNewCompetition.Pr_Result = new GameSaveCompetitionInfo ();
        rlNewCompetition.Pr_Result.Pr_GameSaveCompetitionInfoFileName = rlGameSaveNewGame.Pr_FileName;
        rlNewCompetition.Pr_Result.Pr_CompetitionType = vrpCompetition;
        rlNewCompetition.Save();

        // Add save game info to saved game list
        Pr_SavedGamesData.Pr_Result.Pr_SavedGames.Add( rlGameSaveNewGame );
        Pr_SavedGamesData.Save ();

        return rlGameSaveNewGame;
    }

    /// <summary>
    /// Writes the list as it is in memory, for callers that change entries directly.
    /// </summary>
    public void SaveGameList ()
    {
        Pr_SavedGamesData.Save ();  
    }

    /// <summary>
    /// Deletes every listed game whose Pr_DontRequireInit is false, along with its files. It
    /// iterates over a copy because RemoveGame takes entries out of the live list, and it passes
    /// false so the list is written once at the end.
    /// </summary>
    public void RemoveInvalidSave ()
    {
        if((Pr_SavedGamesData == null) || (Pr_SavedGamesData.Pr_Result == null) || (Pr_SavedGamesData.Pr_Result.Pr_SavedGames == null))
        {
            return;
        }

        List<GameSaveInfo> rlListOfAll = new List<GameSaveInfo> (Pr_SavedGamesData.Pr_Result.Pr_SavedGames);
        foreach(GameSaveInfo rlItem in rlListOfAll)
        {
            if(!rlItem.Pr_DontRequireInit)
            {
                RemoveGame (rlItem, false);
            }
        }
            
        SaveGameList ();  
    }

    /// <summary>
    /// Resets the current match first, so a match from a previously selected competition cannot
    /// linger. A match file is loaded only when the competition names one, and its data is attached
    /// to the competition's Pr_MatchData, so both refer to the same object.
    /// </summary>
    public void SetCompetitionAsCurrent (GameSaveInfo vrpGame)
    {
        Pr_CurrentGame = null;
        Pr_CurrentGameSaveInfo = vrpGame;

        // Always load competition
        Pr_CurrentCompetition = LoadCompetition(vrpGame);
        // Check if saved game
        if((Pr_CurrentCompetition.Pr_Result != null) && !string.IsNullOrEmpty(Pr_CurrentCompetition.Pr_Result.Pr_CurrentGameSavedFileName))
        {
            // Create save game data
            Pr_CurrentGame = new SaveDataXml<GameSaveMatchData>(Pr_CurrentCompetition.Pr_Result.Pr_CurrentGameSavedFileName);
            Pr_CurrentGame.Load ();

            // Store in competition
            Pr_CurrentCompetition.Pr_Result.Pr_MatchData = Pr_CurrentGame.Pr_Result;
        }
    }

    /// <summary>
    /// Does nothing without a current competition. If the competition already names a match file,
    /// CreateMatchForCompetition returns null and Pr_CurrentGame becomes null.
    /// </summary>
    public void CreateMatchForCurrentCompetition ()
    {
        if(Pr_CurrentCompetition != null)
        {
            SaveDataXml<GameSaveMatchData> rlNewMatch = CreateMatchForCompetition (Pr_CurrentCompetition);
            Pr_CurrentGame = rlNewMatch;
        }
    }

    /// <summary>
    /// Checks setup stages in order: difficulty, set length, player team, and for a quick match the
    /// opponent. It loads the scene for the first stage not done and returns false. It returns true
    /// only when a saved match is loaded and its scene opened; otherwise a tournament goes to the
    /// scene its TournamentManager names, and the result is false.
    /// </summary>
    public bool LoadCurrentCompetitionAndGoToScene ()
    {
        if(Pr_CurrentCompetition == null)
        {
            return false;
        }

        TeamsDataManager rlTeams = FindObjectOfType<TeamsDataManager> ();
        TournamentManager rlTournament = null;
        // The TournamentManager is created and registered as a scene parameter before any stage
        // check, so every scene loaded below for a tournament receives it.
        if(Pr_CurrentCompetition.Pr_Result.Pr_CompetitionType != En_TeamCompetitionType.QuickMatch)
        {
            rlTournament = new TournamentManager (rlTeams, this);
            SceneLoader.AddParams ("keyTournamentManager", rlTournament);
        }

        //Check if difficulty is selected, if not move to difficulty scene
        if(Pr_CurrentCompetition.Pr_Result.Pr_DifficutySelected == false)
        {
            SceneLoader.LoadScene ("DifficultyScene");
            return false;
        }

        // Check if match length is set, if not move to match length scene
        if(Pr_CurrentCompetition.Pr_Result.Pr_SetLength == 0)
        {
            SceneLoader.LoadScene ("MatchLengthScene");
            return false;
        }

        // Check if team selection is needed
        if(Pr_CurrentCompetition.Pr_Result.IsPlayerTeamSelectionStage())
        {
            SceneLoader.LoadScene ("SelectTeam");
            return false;
        } else if((Pr_CurrentCompetition.Pr_Result.Pr_CompetitionType == En_TeamCompetitionType.QuickMatch) && Pr_CurrentCompetition.Pr_Result.Pr_MatchData.IsOponentTeamSelectionStage())
        {
            SceneLoader.LoadScene ("SelectTeam");
            return false;
        }

        // Check if load from saved match
        if ((Pr_CurrentCompetition.Pr_Result.Pr_MatchData != null) && (LoadGameMatch (Pr_CurrentGame, rlTeams)))
        {
            return true;
        }

        if(rlTournament != null)
        {
            // Go to next tournament screen
            string rlTournamentScene = rlTournament.GetNextSceneName ();
            SceneLoader.LoadScene (rlTournamentScene);
        }

        return false;
    }

    /// <summary>
    /// Returns false only when there is no match data. Otherwise team records are relinked by id,
    /// then the scene follows progress: not started goes to BeforeMatchSummaryScene, started but
    /// not ended to MatchScene, and ended to AfterMatchSummaryScene.
    /// </summary>
    private bool LoadGameMatch (SaveDataXml<GameSaveMatchData> vrpMatch, TeamsDataManager vrpTeamsManager)
    {
        if(vrpMatch == null)
        {
            return false;
        }

        if(vrpMatch.Pr_Result == null)
        {
            return false;
        }

        vrpMatch.Pr_Result.InitFromLoad (vrpTeamsManager);

        if(vrpMatch.Pr_Result.Pr_MatchStarted == false)
        {
            SceneLoader.LoadScene ("BeforeMatchSummaryScene");
        } else if(vrpMatch.Pr_Result.Pr_MatchEnded == false)
        {
            SceneLoader.LoadScene ("MatchScene");
        } else if(vrpMatch.Pr_Result.Pr_MatchEnded == true)
        {
            SceneLoader.LoadScene ("AfterMatchSummaryScene");
        }

        // Statistics
        SetStatisticsIfEmpty();

        return true;
    }

    private bool CheckStatisticsPossible ()
    {
        bool rlResult = !(Pr_CurrentCompetition.Pr_Result.Pr_TournamentSavedStatistics == null);

        return rlResult;
    }

    /// <summary>
    /// Initializes tournament statistics only when the current competition holds none yet;
    /// Pr_CurrentCompetition must be set.
    /// </summary>
    private void SetStatisticsIfEmpty ()
    {
        bool rlStatisticsPossibleInThisTournamentType = CheckStatisticsPossible();

        if(rlStatisticsPossibleInThisTournamentType == false)
        {
            TournamentSavedStatisticsManager.InitStatsForCurrentCompetition();
        }
    }

    /// <summary>
    /// Makes the match file at most once per competition: a null competition, or one that already
    /// names a match file, returns null. The new name is the competition file name plus GAME, e.g.
    /// Save_123_CEV becomes Save_123_CEVGAME, and it is stored in the competition first. The match
    /// copies difficulty, set length, tie-break length and player team id, and is attached as
    /// Pr_MatchData. With vrpSave false, neither file is written.
    /// </summary>
    public static SaveDataXml<GameSaveMatchData> CreateMatchForCompetition (SaveDataXml<GameSaveCompetitionInfo> vrpCompetition, bool vrpSave = true)
    {
        if(vrpCompetition != null)
        {
            // Check if already created
            string rlMatchFileName = vrpCompetition.Pr_Result.Pr_CurrentGameSavedFileName;
            if(string.IsNullOrEmpty(rlMatchFileName))
            {
                rlMatchFileName = vrpCompetition.Pr_Result.Pr_GameSaveCompetitionInfoFileName + "GAME";
                vrpCompetition.Pr_Result.Pr_CurrentGameSavedFileName = rlMatchFileName;
                if (vrpSave)
                {
                    vrpCompetition.Save ();
                }
                    

                SaveDataXml<GameSaveMatchData> rlNewMatch = new SaveDataXml<GameSaveMatchData> (rlMatchFileName);

                // Create new match
                if (rlNewMatch.Pr_Result == null) {
                    rlNewMatch.Pr_Result = new GameSaveMatchData ();
                }
                    
                rlNewMatch.Pr_Result.Pr_RulesInfo.Pr_MatchDifficulty = vrpCompetition.Pr_Result.Pr_Difficulty;
                rlNewMatch.Pr_Result.Pr_RulesPoints.Pr_MaxPointsInSet = vrpCompetition.Pr_Result.Pr_SetLength;
                rlNewMatch.Pr_Result.Pr_RulesPoints.Pr_MaxPointsInTieBreak = vrpCompetition.Pr_Result.Pr_TieBreakLength;
                rlNewMatch.Pr_Result.Pr_PlayerTeamId = vrpCompetition.Pr_Result.Pr_PlayerTeamId;
                if (vrpSave)
                {
                    rlNewMatch.Save ();
                }
                vrpCompetition.Pr_Result.Pr_MatchData = rlNewMatch.Pr_Result;
                return rlNewMatch;
            }
        }

        return null;
    }

    public void RemoveSavedMatchForCurrentCompetiton ()
    {
        if(Pr_CurrentCompetition != null)
        {
            RemoveSavedMatchFromCompetition (Pr_CurrentCompetition.Pr_Result);
        }
    }

    /// <summary>
    /// Deletes the match files and clears the stored name, so CreateMatchForCompetition will make a
    /// new match later. The competition record is not saved here; the cleared name persists only
    /// when the caller saves it.
    /// </summary>
    public void RemoveSavedMatchFromCompetition (GameSaveCompetitionInfo vrpCompetition)
    {
        // Delete saved match if exist
        if((vrpCompetition != null) && !string.IsNullOrEmpty(vrpCompetition.Pr_CurrentGameSavedFileName))
        {
            SaveDataXml<GameSaveMatchData> rlDataMatch = new SaveDataXml<GameSaveMatchData> (vrpCompetition.Pr_CurrentGameSavedFileName);
            rlDataMatch.Load ();
            rlDataMatch.DeleteFiles ();
            vrpCompetition.Pr_CurrentGameSavedFileName = string.Empty;
        }
    }

    public List<GameSaveInfo> GetSavedGamesListByGameType (En_GameType vrpGameType)
    {
        List<En_TeamCompetitionType> rlCompetitionList = GetCompetitionTypeByGameType (vrpGameType);
        return GetSavedGamesList (rlCompetitionList);
    }

    /// <summary>
    /// Keeps entries whose competition type is in the given list and returns them in a new list,
    /// sorted oldest first by creation ticks. An empty type list gives an empty result.
    /// </summary>
    private List<GameSaveInfo> GetSavedGamesList (List<En_TeamCompetitionType> vrpCompetitionList)
    {
        List<GameSaveInfo> rlResult = Pr_SavedGamesData.Pr_Result.Pr_SavedGames.FindAll (x => vrpCompetitionList.Any(p2 => p2 == x.Pr_CompetitionType));

        List<GameSaveInfo> rlAvailableSaves = new List<GameSaveInfo> (rlResult);
        rlAvailableSaves.Sort ((x,y) => (x.Pr_DateCreated.CompareTo (y.Pr_DateCreated)));

        return rlAvailableSaves;
    }

    /// <summary>
    /// Only the list entry and its files are removed; Pr_CurrentCompetition and Pr_CurrentGame are
    /// left as they are.
    /// </summary>
    public void RemoveCurrentGame ()
    {
        if(Pr_CurrentGameSaveInfo != null)
        {
            RemoveGame (Pr_CurrentGameSaveInfo);
            Pr_CurrentGameSaveInfo = null;
        }
    }

    /// <summary>
    /// Ignores null. The competition is loaded before anything is deleted because the match file
    /// name is read from it, so the match goes first and the competition files after. With vrpSave
    /// false the list file is not rewritten, which lets RemoveInvalidSave save once for many
    /// removals.
    /// </summary>
    public void RemoveGame (GameSaveInfo vrpGame, bool vrpSave = true)
    {
        if(vrpGame == null)
        {
            return;
        }

        // Remove from all saved games
        Pr_SavedGamesData.Pr_Result.RemoveGame(vrpGame);

        // Delete saved competition if exist
        SaveDataXml<GameSaveCompetitionInfo> rlDataCompetition = new SaveDataXml<GameSaveCompetitionInfo> (vrpGame.Pr_FileName);
        rlDataCompetition.Load ();

        // Delete saved match if exist
        if (rlDataCompetition.Pr_Result != null)
        {
            RemoveSavedMatchFromCompetition (rlDataCompetition.Pr_Result);

        }

        rlDataCompetition.DeleteFiles ();

        if(vrpSave)
        {
            Pr_SavedGamesData.Save ();
        }
    }

    /// <summary>
    /// Runs once per install, guarded by a GameHelper flag. A stored quick match and a stored
    /// tournament are each converted only if saved, and the flag is then set even when neither
    /// existed.
    /// </summary>
    private void CheckForConversionData ()
    {
        if(GameHelper.GetSaveConversionMade() == false)
        {
            TeamsDataManager rlTeamManager = FindObjectOfType<TeamsDataManager> ();

            if(GameStateManager.IsGameStateSaved (En_GameType.QUICK_MATCH))
            {
                GameStateData rlData = GameStateManager.LoadGameState (En_GameType.QUICK_MATCH);
                GameSaveConverter.ConvertQuickMatch (this, rlData, rlTeamManager);
            }

            if(GameStateManager.IsGameStateSaved (En_GameType.TOURNAMENT))
            {
                GameStateData rlData = GameStateManager.LoadGameState (En_GameType.TOURNAMENT);
                GameSaveConverter.ConvertTournament (this, rlData, rlTeamManager);
            }

            GameHelper.SetSaveConversionMade (true);
        }
    }

    #endregion

    #region STATIC METHODS
    /// <summary>
    /// A quick match maps to QuickMatch, and a tournament to CEV, NationsCup and
    /// WorldChampionship2018. Any other game type gives an empty list, so no saves match it.
    /// </summary>
    public static List<En_TeamCompetitionType> GetCompetitionTypeByGameType (En_GameType vrpGameType)
    {
        List<En_TeamCompetitionType> rlResult = new List<En_TeamCompetitionType> ();
        switch(vrpGameType)
        {
            case En_GameType.QUICK_MATCH:
                rlResult.Add (En_TeamCompetitionType.QuickMatch);
                break;

            case En_GameType.TOURNAMENT:
                rlResult.Add (En_TeamCompetitionType.CEV);
                rlResult.Add (En_TeamCompetitionType.NationsCup);
                rlResult.Add (En_TeamCompetitionType.WorldChampionship2018);
                break;
        }

        return rlResult;
    }

    #endregion
}
