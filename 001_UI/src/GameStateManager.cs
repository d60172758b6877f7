/*
 * Persists quick-match and tournament state as SharpSerializer binary files under a lazily set
 * data folder. Two kinds of record are kept per match type: MatchStateData in QuickMatchData.bin
 * or TournamentMatchData.bin, and TournamentState in QuickMatchGameData.bin or
 * TournamentGameData.bin. Each save first renames the existing file to the same name with BACKUP
 * appended, then writes a fresh file. Each load reads the main file and falls back to that backup
 * only when the main file is absent. Delete and IsSaved methods treat the pair as one record,
 * touching or testing both names, and all paths are built on the shared static DataPath.
 */
using System.IO;
using UnityEngine;
using Polenter.Serialization;
using Match;
using States;
using Tournament;
using MatchType = Match.MatchType;

/// <summary>
/// State manager. Currently this manager is used only for
/// quick match and tournament match.
/// </summary>
public class GameStateManager
{
    #region -!BINARY SERIALIZATION!-

    /// <summary>
    /// Appended directly to the full file name with no separator, so QuickMatchData.bin backs up to
    /// QuickMatchData.binBACKUP; the literal names in the delete and IsSaved methods depend on this
    /// spelling.
    /// </summary>
    private const string BACKUP_SUFFIX = "BACKUP";

    /// <summary>
    /// Shared by all instances and stays null until InitDataPath runs; a value assigned before then
    /// is kept instead of Application.persistentDataPath.
    /// </summary>
    public static string DataPath;

    /// <summary>
    /// Routes on the tournament's match type; any type other than QuickMatch or Tournament yields
    /// null, the same result as when no saved file exists.
    /// </summary>
    public MatchStateData LoadMatchState(ITournament vrpTournament)
    {
        switch (vrpTournament.MatchType)
        {
            case MatchType.QuickMatch:
                return LoadQuickMatchState();

            case MatchType.Tournament:
                return LoadTournamentMatchState();
        }

        return null;
    }

    /// <summary>
    /// Same routing as LoadMatchState; for any other match type nothing is written.
    /// </summary>
    public void SaveMatchState(ITournament vrpTournament, MatchStateData vrpMatchStateData)
    {
        switch (vrpTournament.MatchType)
        {
            case MatchType.QuickMatch:
                SaveQuickMatchState(vrpMatchStateData);
                break;

            case MatchType.Tournament:
                SaveTournamentMatchState(vrpMatchStateData);
                break;
        }
    }

    #region -QUICK MATCH MANAGER-

    public MatchStateData LoadQuickMatchState()
    {
        return LoadMatchStateInternal("QuickMatchData.bin");
    }

    private void SaveQuickMatchState(MatchStateData vrpMatchStateData)
    {
        SaveMatchStateInternal("QuickMatchData.bin", vrpMatchStateData);
    }

    #endregion

    #region -TOURNAMENT MATCH MANAGER-

    public MatchStateData LoadTournamentMatchState()
    {
        return LoadMatchStateInternal("TournamentMatchData.bin");
    }

    private void SaveTournamentMatchState(MatchStateData vrpMatchStateData)
    {
        SaveMatchStateInternal("TournamentMatchData.bin", vrpMatchStateData);
    }

    #endregion

    #region -GAME STATE MANAGER-

    /// <summary>
    /// Save game state
    /// </summary>
    /// <param name="vrpData"> game state data to save </param>
    public void SaveGameState(TournamentState vrpData, MatchType vrpGameType)
    {
        SharpSerializer lrpBinarySerializer = new SharpSerializer(true);

        string lrpFileName = string.Empty;

        switch (vrpGameType)
        {
            case MatchType.QuickMatch:
                lrpFileName = "QuickMatchGameData.bin";
                break;

            case MatchType.Tournament:
                lrpFileName = "TournamentGameData.bin";
                break;
        }

        InitDataPath();

        // Must run before File.Open with FileMode.Create, which would otherwise truncate the
        // previous save; after the move the old data survives as the BACKUP file until the next
        // save replaces it.
        BackupFile(true, lrpFileName);

        FileStream lrpFileStream = File.Open(GetFilePath(lrpFileName), FileMode.Create);
        lrpBinarySerializer.Serialize(vrpData, lrpFileStream);
        lrpFileStream.Close();
    }

    /// <summary>
    /// Load game state
    /// </summary>
    /// <returns> true with the game state data in vrpState, false when neither file exists </returns>
    public bool LoadGameState(MatchType vrpGameType, out TournamentState vrpState)
    {
        string lrpFileName = string.Empty;

        switch (vrpGameType)
        {
            case MatchType.QuickMatch:
                lrpFileName = "QuickMatchGameData.bin";
                break;

            case MatchType.Tournament:
                lrpFileName = "TournamentGameData.bin";
                break;
        }

        // The main file wins whenever it exists; the backup is read only when the main file is
        // missing, as is the case between the rename in BackupFile and the creation of the new
        // file.
        if (CheckIfFileExist(lrpFileName))
        {
            SharpSerializer binaryFormatter = new SharpSerializer(true);
            FileStream lrpFileStream = File.Open(GetFilePath(lrpFileName), FileMode.Open);
            vrpState = (TournamentState)binaryFormatter.Deserialize(lrpFileStream);
            lrpFileStream.Close();
            return true;
        }
        else if (CheckIfFileExist(lrpFileName + BACKUP_SUFFIX))
        {
            SharpSerializer binaryFormatter = new SharpSerializer(true);
            FileStream lrpFileStream = File.Open(GetFilePath(lrpFileName + BACKUP_SUFFIX), FileMode.Open);
            vrpState = (TournamentState)binaryFormatter.Deserialize(lrpFileStream);
            lrpFileStream.Close();
            return true;
        }

        // The out parameter must be assigned on every path, so the not-found case sets it to null
        // alongside the false result.
        vrpState = null;
        return false;
    }

    #endregion

    #endregion

    public void InitDataPath()
    {
        if (DataPath == null)
        {
            DataPath = Application.persistentDataPath;
        }
    }

    /// <summary>
    /// Checks if specified file exist and if it does, change it's name with suffix
    /// </summary>
    /// <param name="vrpFullPath"> should we use full file path or relative </param>
    /// <param name="vrpFileName"> file name </param>
    private void BackupFile(bool vrpFullPath, string vrpFileName)
    {
        // When vrpFullPath is false the name is used as given, so File.Exists resolves it against
        // the process working directory rather than DataPath.
        string lrpFilePath = vrpFileName;

        if (vrpFullPath)
        {
            lrpFilePath = GetFilePath(vrpFileName);
        }

        if (File.Exists(lrpFilePath))
        {
            string lrpBackupFileName = lrpFilePath + GameStateManager.BACKUP_SUFFIX;

            // File.Move fails when the target already exists, so the older backup has to be
            // removed first; only one backup generation is kept.
            if (File.Exists(lrpBackupFileName))
            {
                // delete old backup
                File.Delete(lrpBackupFileName);
            }

            // rename file current file to backup
            File.Move(lrpFilePath, lrpBackupFileName);
        }
    }

    /// <summary>
    /// Save match state
    /// </summary>
    /// <param name="vrpFileName"> file to save </param>
    /// <param name="vrpMatchStateData"> data to save </param>
    private MatchStateData SaveMatchStateInternal(string vrpFileName, MatchStateData vrpMatchStateData)
    {
        InitDataPath();

        BackupFile(true, vrpFileName);

        SharpSerializer lrpBinarySerializer = new SharpSerializer(true);

        FileStream lrpFileStream = File.Open(GetFilePath(vrpFileName), FileMode.Create);
        lrpBinarySerializer.Serialize(vrpMatchStateData, lrpFileStream);
        lrpFileStream.Close();

        // Returns the same object it was given, which the public save wrappers discard.
        return vrpMatchStateData;
    }

    /// <summary>
    /// Load match state
    /// </summary>
    /// <param name="vrpFileName"> file name </param>
    private MatchStateData LoadMatchStateInternal(string vrpFileName)
    {
        // CheckIfFileExist initializes DataPath itself, so the InitDataPath calls inside the
        // branches have no further effect once this test has run.
        if (CheckIfFileExist(vrpFileName))
        {
            InitDataPath();

            SharpSerializer binaryFormatter = new SharpSerializer(true);
            FileStream file = File.Open(GetFilePath(vrpFileName), FileMode.Open);
            MatchStateData quickmatchData = (MatchStateData)binaryFormatter.Deserialize(file);
            file.Close();
            return quickmatchData;
        }
        else if(CheckIfFileExist(vrpFileName + BACKUP_SUFFIX))
        {
            InitDataPath();

            // Switches to the backup name so GetFilePath below opens, for example,
            // TournamentMatchData.binBACKUP.
            vrpFileName += BACKUP_SUFFIX;

            SharpSerializer binaryFormatter = new SharpSerializer(true);
            FileStream file = File.Open(GetFilePath(vrpFileName), FileMode.Open);
            MatchStateData quickmatchData = (MatchStateData)binaryFormatter.Deserialize(file);
            file.Close();
            return quickmatchData;
        }

        return null;
    }

    /// <summary>
    /// Delete game state data
    /// </summary>
    /// <param name="vrpGameType"> selects the game </param>
    public void DeleteSavedGameState(MatchType vrpGameType)
    {
        string lrpFileName = string.Empty;

        switch (vrpGameType)
        {
            case MatchType.QuickMatch:
                lrpFileName = "QuickMatchGameData.bin";
                break;

            case MatchType.Tournament:
                lrpFileName = "TournamentGameData.bin";
                break;
        }

        // The main file and its backup are removed independently, so a leftover backup cannot be
        // picked up afterwards by LoadGameState or IsGameStateSaved.
        if (CheckIfFileExist(lrpFileName))
        {
            File.Delete(GetFilePath(lrpFileName));
        }

        if (CheckIfFileExist(lrpFileName+BACKUP_SUFFIX))
        {
            File.Delete(GetFilePath(lrpFileName + BACKUP_SUFFIX));
        }
    }

    /// <summary>
    /// Removes only the MatchStateData files; the TournamentState files are removed by
    /// DeleteSavedGameState.
    /// </summary>
    public void DeleteMatchState(ITournament vrpTournament)
    {
        DeleteMatchState(vrpTournament.MatchType);
    }

    public void DeleteMatchState(MatchType vrpType)
    {
        switch (vrpType)
        {
            case MatchType.QuickMatch:
                DeleteQuickMatchState();
                break;

            case MatchType.Tournament:
                DeleteTournamentMatchState();
                break;
        }
    }

    /// <summary>
    /// Delete Tournament match state
    /// </summary>
    public void DeleteTournamentMatchState()
    {
        if (CheckIfFileExist("TournamentMatchData.bin"))
        {
            File.Delete(GetFilePath("TournamentMatchData.bin"));
        }

        // The literal is the main name plus BACKUP_SUFFIX, matching what BackupFile produces.
        if (CheckIfFileExist("TournamentMatchData.binBACKUP"))
        {
            File.Delete(GetFilePath("TournamentMatchData.binBACKUP"));
        }
    }

    /// <summary>
    /// Delete Quick match state
    /// </summary>
    public void DeleteQuickMatchState()
    {
        if (CheckIfFileExist("QuickMatchData.bin"))
        {
            File.Delete(GetFilePath("QuickMatchData.bin"));
        }

        if (CheckIfFileExist("QuickMatchData.binBACKUP"))
        {
            File.Delete(GetFilePath("QuickMatchData.binBACKUP"));
        }
    }

    /// <summary>
    /// Checks if the file exists
    /// </summary>
    public bool CheckIfFileExist(string vrpFileName)
    {
        InitDataPath();
        // Builds the same DataPath + "/" + name path that GetFilePath returns, so existence checks
        // and file opens agree.
        return File.Exists(GameStateManager.DataPath + "/" + vrpFileName);
    }

    /// <summary>
    /// Return file path
    /// </summary>
    /// <param name="vrpFileName"> file name </param>
    public string GetFilePath(string vrpFileName)
    {
        InitDataPath();
        return (GameStateManager.DataPath + "/" + vrpFileName);
    }

    /// <summary>
    /// True if either the main or the backup file exists, matching the files LoadGameState can
    /// read; for example, only TournamentGameData.binBACKUP being present still returns true.
    /// </summary>
    public bool IsGameStateSaved(MatchType vrpGameType)
    {
        string lrpFileName = string.Empty;

        switch (vrpGameType)
        {
            case MatchType.QuickMatch:
                lrpFileName = "QuickMatchGameData.bin";
                break;

            case MatchType.Tournament:
                lrpFileName = "TournamentGameData.bin";
                break;
        }

        return CheckIfFileExist(lrpFileName) || CheckIfFileExist(lrpFileName + BACKUP_SUFFIX);
    }

    /// <summary>
    /// Mirrors the fallback in LoadMatchStateInternal, so a true result means LoadQuickMatchState
    /// will find a file to read.
    /// </summary>
    public bool IsQuickMatchSaved()
    {
        return (CheckIfFileExist("QuickMatchData.bin") || CheckIfFileExist("QuickMatchData.binBACKUP"));
    }

    public bool IsTournamentMatchSaved()
    {
        return (CheckIfFileExist("TournamentMatchData.bin") || CheckIfFileExist("TournamentMatchData.binBACKUP"));
    }
}
