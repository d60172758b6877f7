/*
 * Converts a legacy saved game (GameStateData and its saved match state) into the newer save
 * layout: an entry in the game list, an XML competition file and, where there is one, an XML match
 * file. ConvertTournament and ConvertQuickMatch each register a new game with the save manager,
 * build a GameSaveCompetitionInfo through CreateCompetition, and fill a match made by
 * GameSaveManager.CreateMatchForCompetition through ConvertOldMatchQuickMatch. That method hands
 * off to the points, rules, challenge, motivation and team helpers. The match is saved before the
 * competition file and the game list, and any exception makes the entry point remove the newly
 * added game and return false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Converter for old save files
/// </summary>
public class GameSaveConverter
{
    #region Tournament old

    /// <summary>
    /// Converts an old CEV tournament save. The game entry is added before the try block so the
    /// catch block can pass that same object to RemoveGame. Returns true only when conversion and
    /// every save finish without throwing.
    /// </summary>
    public static bool ConvertTournament(GameSaveManager vrpSaveManager, GameStateData vrpOldGame,
                                         TeamsDataManager vrpTeamsManager)
    {
        GameSaveInfo loGame = vrpSaveManager.AddNewGame(En_TeamCompetitionType.CEV, 0);

        try
        {
            // The competition file is opened under the game's file name, and the competition
            // records that name too, so the game entry and its competition file stay linked.
            SaveDataXml<GameSaveCompetitionInfo> loComp =
                new SaveDataXml<GameSaveCompetitionInfo>(loGame.Pr_FileName);
            GameSaveCompetitionInfo newComp = CreateCompetition(false, vrpOldGame);
            newComp.Pr_GameSaveCompetitionInfoFileName = loGame.Pr_FileName;
            loComp.Pr_Result = newComp;
            // The tournament bracket itself is converted separately by
            // GameSaveConverterTournamentCev and stored on the competition.
            TournamentSaved oldTournament =
                GameSaveConverterTournamentCev.ConvertOldTournament(vrpTeamsManager, vrpOldGame);
            newComp.Pr_Tournament = oldTournament;

            // A match file is created only when the old state holds a saved tournament match. It
            // is created before conversion so the conversion can fill its Pr_Result.
            if (GameStateManager.IsTournamentMatchSaved())
            {
                SaveDataXml<GameSaveMatchData> loMatch = GameSaveManager.CreateMatchForCompetition(loComp, false);
                //convert to match
                if (ConvertOldTournamentMatch(loMatch, GameStateManager.LoadTournamentMatchState(), vrpTeamsManager,
                                              vrpOldGame))
                {
                    // Runs after the match conversion, so the match takes its data from the fully
                    // built competition.
                    loMatch.Pr_Result.FillDataFromCompetition(newComp);
                    loMatch.Save();
                }
                else
                {
                    // No unfinished old fixture fits the saved teams. The match is then not saved,
                    // and the competition's match data and current saved file name are cleared, so
                    // the competition goes on without a pending match.
                    newComp.Pr_MatchData = null;
                    newComp.Pr_CurrentGameSavedFileName = null;
                }
            }

            // Both flags are set only on the success path, before the competition file and game
            // list are written.
            newComp.Pr_DifficutySelected = true;
            loGame.Pr_DontRequireInit = true;
            loComp.Save();
            vrpSaveManager.SaveGameList();
        }
        catch (Exception ex)
        {
            // Logs the stack trace and message, and then the inner exception one level deep if
            // there is one.
            Debug.LogError("Error loading old save file Cev " + ex.StackTrace + " \nmsg " + ex.Message);

            if (ex.InnerException != null)
            {
                Debug.LogError("InnerException Cev " + ex.InnerException.StackTrace + " \nmsg " +
                               ex.InnerException.Message);
            }

            vrpSaveManager.RemoveGame(loGame, true);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Converts an old quick match save. Unlike the tournament path, a match file is always created
    /// and saved here, whatever the old state holds.
    /// </summary>
    public static bool ConvertQuickMatch(GameSaveManager vrpSaveManager, GameStateData vrpOldGame,
                                         TeamsDataManager vrpTeamsManager)
    {
        GameSaveInfo loGame = vrpSaveManager.AddNewGame(En_TeamCompetitionType.QuickMatch, 0);

        try
        {
            SaveDataXml<GameSaveCompetitionInfo> loComp =
                new SaveDataXml<GameSaveCompetitionInfo>(loGame.Pr_FileName);
            GameSaveCompetitionInfo newComp = CreateCompetition(true, vrpOldGame);
            newComp.Pr_GameSaveCompetitionInfoFileName = loGame.Pr_FileName;
            loComp.Pr_Result = newComp;
            SaveDataXml<GameSaveMatchData> loMatch = GameSaveManager.CreateMatchForCompetition(loComp, false);

            ConvertOldMatchQuickMatch(loMatch, GameStateManager.LoadQuickMatchState(), vrpTeamsManager);
            // Called after the old state is converted, so the match takes its data from the
            // competition that CreateCompetition built.
            loMatch.Pr_Result.FillDataFromCompetition(loComp.Pr_Result);
            loMatch.Save();
            newComp.Pr_DifficutySelected = true;

            // The opponent id and Pr_DontRequireInit are set only when both converted team ids are
            // positive. If either side's old id is 0, the competition is still saved, but with no
            // opponent and with that flag left unset.
            if (loMatch.Pr_Result.Pr_TeamFirstId > 0 && loMatch.Pr_Result.Pr_TeamSecondId > 0)
            {
                loComp.Pr_Result.Pr_OpponentTeamId = loMatch.Pr_Result.GetTeamBotInfo().Pr_TeamId;
                loGame.Pr_DontRequireInit = true;
            }

            loComp.Save();
            vrpSaveManager.SaveGameList();
        }
        catch (Exception ex)
        {
            Debug.LogError("Error loading old save file QuickMatch " + ex.StackTrace + " \nmsg " + ex.Message);

            if (ex.InnerException != null)
            {
                Debug.LogError("InnerException QuickMatch " + ex.InnerException.StackTrace + " \nmsg " +
                               ex.InnerException.Message);
            }

            vrpSaveManager.RemoveGame(loGame, true);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Copies difficulty, set and tie-break lengths, the game-over popup flag and the player's team
    /// id from the old game. The competition type is QuickMatch when the flag is true and CEV
    /// otherwise.
    /// </summary>
    static GameSaveCompetitionInfo CreateCompetition(bool vrpQuickMatch, GameStateData vrpOldGame)
    {
        GameSaveCompetitionInfo newComp = new GameSaveCompetitionInfo();

        if (vrpQuickMatch)
        {
            newComp.Pr_CompetitionType = En_TeamCompetitionType.QuickMatch;
        }
        else
        {
            newComp.Pr_CompetitionType = En_TeamCompetitionType.CEV;
        }

        newComp.Pr_Difficulty = vrpOldGame.Pr_TournamentDifficulty;
        newComp.Pr_SetLength = vrpOldGame.Pr_SetLength;
        newComp.Pr_TieBreakLength = vrpOldGame.Pr_TieBreakLength;
        newComp.Pr_GameOverPopupHasBeenShowed = vrpOldGame.Pr_GameOverPopupHasBeenShowed;
        newComp.Pr_PlayerTeamId = vrpOldGame.Pr_PlayerTeamId;
        return newComp;
    }

    /// <summary>
    /// Finds the old tournament fixture that the saved match belongs to. Matches are sorted by id,
    /// so Find returns the lowest-id unfinished fixture that pairs the two saved teams in either
    /// order. For example, with down team 7 and up team 3, a fixture with A=3 and B=7 matches.
    /// Returns false, with nothing converted, when no fixture fits.
    /// </summary>
    static bool ConvertOldTournamentMatch(SaveDataXml<GameSaveMatchData> vrpMatch, MatchStateData vrpOldMatch,
                                          TeamsDataManager vrpTeamsManager, GameStateData vrpOldGame)
    {
        List<TournamentMatch> loAllMatches = new List<TournamentMatch>(vrpOldGame.Pr_MatchesList);
        loAllMatches.Sort((vrlM1, vrlM2) => vrlM1.Pr_MatchId.CompareTo(vrlM2.Pr_MatchId));
        List<TournamentMatch> unfinishedMatches = loAllMatches.FindAll((vrlMatch) => !vrlMatch.IsMatchEnded());

        if (unfinishedMatches == null)
        {
            return false;
        }

        //find match
        TournamentMatch loFoundMatch = unfinishedMatches.Find((vrlMatch) =>
                                                                      (vrlMatch.Pr_TeamAId == vrpOldMatch.Pr_TeamDownData.Pr_TeamId &&
                                                                       vrlMatch.Pr_TeamBId ==
                                                                       vrpOldMatch.Pr_TeamUpData.Pr_TeamId) ||
                                                                      (vrlMatch.Pr_TeamBId == vrpOldMatch.Pr_TeamDownData.Pr_TeamId &&
                                                                       vrlMatch.Pr_TeamAId == vrpOldMatch.Pr_TeamUpData.Pr_TeamId)
                                                             );

        if (loFoundMatch == null)
        {
            return false;
        }

        // The shared match conversion runs only once a fixture is found. The old fixture id is
        // then mapped to a new id using the old tournament phase, and the type is set to CEV after
        // the shared conversion.
        ConvertOldMatchQuickMatch(vrpMatch, vrpOldMatch, vrpTeamsManager);
        vrpMatch.Pr_Result.Pr_MatchId =
            GameSaveConverterTournamentCev.CovertOldMatchIdToNewMatchId(loFoundMatch.Pr_MatchId,
                                                                        vrpOldGame.Pr_TournamentPhase);
        vrpMatch.Pr_Result.Pr_CompetitionType = En_TeamCompetitionType.CEV;
        return true;
    }

    #endregion

    #region Quick match

    /// <summary>
    /// Shared by both entry points. The old down team becomes the first team and the up team the
    /// second, and Pr_FirstTeamIsUp comes from the down team's own flag. The team, ball and stadium
    /// ids are assigned before FillMatchWithTeams is called.
    /// </summary>
    static void ConvertOldMatchQuickMatch(SaveDataXml<GameSaveMatchData> vrpMatch, MatchStateData vrpOldGame,
                                          TeamsDataManager vrpTeamsManager)
    {
        GameSaveMatchData newData = vrpMatch.Pr_Result;

        newData.Pr_TeamFirstId = vrpOldGame.Pr_TeamDownData.Pr_TeamId;
        newData.Pr_TeamSecondId = vrpOldGame.Pr_TeamUpData.Pr_TeamId;
        newData.Pr_FirstTeamIsUp = vrpOldGame.Pr_TeamDownData.Pr_IsTeamUp;
        newData.Pr_BallId = vrpOldGame.Pr_BallId;
        newData.Pr_StadiumId = vrpOldGame.Pr_StadiumId;
        newData.FillMatchWithTeams(vrpTeamsManager, null);

        if (vrpOldGame.Pr_GameWasSaved)
        {
            // Points are converted before the rules info because ConvertRulesInfo reads
            // Pr_TeamIdLastScoredPoint from the converted points.
            ConvertOldRulesPoints(newData.Pr_RulesPoints, vrpOldGame);
            ConvertRulesInfo(newData, vrpOldGame);
            ConvertChallengeInfo(newData, vrpOldGame);
            ConvertMotivationTalkInfo(newData.Pr_MotivationTalkInfo, vrpOldGame);
            // A converted in-progress match is marked as started but not ended.
            newData.Pr_MatchEnded = false;
            newData.Pr_MatchStarted = true;
        }

        // Runs whether or not the old game was saved mid-match, so team changes, positions,
        // strength and player data are always carried over.
        ConvertTeams(vrpMatch.Pr_Result, vrpOldGame);
    }

    /// <summary>
    /// Chooses each side's old data by team id rather than by up or down position. For example, if
    /// the first team's id is 5 and the old up team's id is 5, the first team gets the up data and
    /// the second team gets the down data.
    /// </summary>
    static void ConvertTeams(GameSaveMatchData vrpMatch, MatchStateData vrpOldGame)
    {
        TeamStateData TeamDataFirst = vrpMatch.GetTeamFirstInfo().Pr_TeamId == vrpOldGame.Pr_TeamUpData.Pr_TeamId
                                              ? vrpOldGame.Pr_TeamUpData
                                              : vrpOldGame.Pr_TeamDownData;
        TeamStateData TeamDataSecond = vrpMatch.GetTeamSecondInfo().Pr_TeamId != vrpOldGame.Pr_TeamUpData.Pr_TeamId
                                               ? vrpOldGame.Pr_TeamDownData
                                               : vrpOldGame.Pr_TeamUpData;

        ConvertTeamStateData(vrpMatch.GetTeamFirstInfo(), TeamDataFirst);
        ConvertTeamStateData(vrpMatch.GetTeamSecondInfo(), TeamDataSecond);
    }

    private static void ConvertRulesInfo(GameSaveMatchData vrpMatch, MatchStateData vrpOldGame)
    {
        vrpMatch.Pr_RulesInfo.Pr_GameState = vrpOldGame.Pr_GameState;
        vrpMatch.Pr_RulesInfo.Pr_TeamIdLastTouchedBall = vrpMatch.Pr_RulesPoints.Pr_TeamIdLastScoredPoint;
    }

    static void ConvertChallengeInfo(GameSaveMatchData vrpMatch, MatchStateData vrpOldGame)
    {
        // Challenge counts stay keyed by up and down side, not by first and second team.
        vrpMatch.Pr_ChallengeInfo.Pr_TeamUpChallengesLeft = vrpOldGame.Pr_ChallangeTeamUpLeft;
        vrpMatch.Pr_ChallengeInfo.Pr_TeamDownChallengesLeft = vrpOldGame.Pr_ChallangeTeamDownLeft;
    }

    /// <summary>
    /// Substitution entries are appended to the new team's existing change lists, each converted by
    /// TeamChangePlayerInfoNew.Convert.
    /// </summary>
    static void ConvertTeamStateData(GameSaveTeamInfo vrpTeam, TeamStateData vrpData)
    {
        foreach (var PlayersToChange in vrpData.Pr_PlayersToChanges)
        {
            vrpTeam.Pr_ChangesInfo.Pr_PlayersToChanges.Add(TeamChangePlayerInfoNew.Convert(PlayersToChange));
        }

        foreach (var PlayersAfterChange in vrpData.Pr_PlayersAfterChanges)
        {
            vrpTeam.Pr_ChangesInfo.Pr_PlayersAfterChanges.Add(TeamChangePlayerInfoNew.Convert(PlayersAfterChange));
        }

        vrpTeam.Pr_PositionInfo.Pr_CurrentPositionIndex = vrpData.Pr_PositionIndex;

        // Maps the old index to a court position: 0→P1, 1→P6, 2→P5, 3→P4, 4→P3, 5→P2. Any other
        // index is still stored, but the current position is left unchanged.
        switch (vrpTeam.Pr_PositionInfo.Pr_CurrentPositionIndex)
        {
            case 0:
                vrpTeam.Pr_PositionInfo.Pr_CurrentPosition = En_TeamPosition.POS_P1;
                break;
            case 1:
                vrpTeam.Pr_PositionInfo.Pr_CurrentPosition = En_TeamPosition.POS_P6;
                break;
            case 2:
                vrpTeam.Pr_PositionInfo.Pr_CurrentPosition = En_TeamPosition.POS_P5;
                break;
            case 3:
                vrpTeam.Pr_PositionInfo.Pr_CurrentPosition = En_TeamPosition.POS_P4;
                break;
            case 4:
                vrpTeam.Pr_PositionInfo.Pr_CurrentPosition = En_TeamPosition.POS_P3;
                break;
            case 5:
                vrpTeam.Pr_PositionInfo.Pr_CurrentPosition = En_TeamPosition.POS_P2;
                break;
        }

        // Each strength is the base level plus the training level. For example, an attack level of
        // 3 with a training attack level of 2 stores 5.
        vrpTeam.Pr_TeamStrength.Pr_Attack = vrpData.Pr_AttackLvl + vrpData.Pr_TrainingAttackLvl;
        vrpTeam.Pr_TeamStrength.Pr_Block = vrpData.Pr_BlockLvl + vrpData.Pr_TrainingBlockLvl;
        vrpTeam.Pr_TeamStrength.Pr_Defence = vrpData.Pr_DefenceLvl + vrpData.Pr_TrainingDefenceLvl;
        vrpTeam.Pr_TeamStrength.Pr_Serve = vrpData.Pr_ServeLvl + vrpData.Pr_TrainingServeLvl;

        // Each old player is matched to the new team's player entry by player id.
        foreach (var PlayerData in vrpData.Pr_PlayersData)
        {
            GameSavePlayersInfo loPlayerSaves = vrpTeam.FindPlayerWithIdInList(PlayerData.Pr_PlayerId);
            ConvertPlayerStateData(loPlayerSaves, PlayerData, vrpTeam.Pr_TeamId);
        }
    }

    /// <summary>
    /// Statistics are replaced only when the old player has them. The team id and the three
    /// motivation flags are always copied.
    /// </summary>
    static void ConvertPlayerStateData(GameSavePlayersInfo vrpPlayer, PlayerStateData vrpData, long vrpTeamId)
    {
        if (vrpData.Pr_Stats != null)
        {
            vrpPlayer.Pr_StatisticsData = StatisticsDataNew.Convert(vrpData.Pr_Stats);
        }

        vrpPlayer.Pr_TeamId = vrpTeamId;
        vrpPlayer.Pr_StrengthMotivation.Pr_DontResetAfterSetChanged =
                vrpData.Pr_Strength_DontResetAfterSetChanged;
        vrpPlayer.Pr_StrengthMotivation.Pr_IsMotivated = vrpData.Pr_Strength_IsMotivated;
        vrpPlayer.Pr_StrengthMotivation.Pr_PointsSumMotivatedIsCanceled =
                vrpData.Pr_Strength_PointsSumMotivatedIsCanceled;
    }

    static void ConvertMotivationTalkInfo(GameRulesMotivationTalkInfo vrpInfo, MatchStateData vrpOldGame)
    {
        // With no break dictionary, the available break points list is left as it was.
        if (vrpOldGame.Pr_BreakOnPoints == null)
        {
            return;
        }

        // Each key of the old break dictionary becomes one MotivationTalkPointInfo, holding that
        // key and its value.
        foreach (int vrlPointBreak in vrpOldGame.Pr_BreakOnPoints.Keys)
        {
            MotivationTalkPointInfo loInfo = new MotivationTalkPointInfo(vrlPointBreak,
                                                                         vrpOldGame.Pr_BreakOnPoints[vrlPointBreak]);
            vrpInfo.Pr_AvailableBreakOnPoints.Add(loInfo);
        }
    }

    /// <summary>
    /// The old state names teams by a per-match team id, while the new data uses real team ids.
    /// Each ternary returns the up team's id when the old id equals the up team's match id, and the
    /// down team's id otherwise. For example, with up match id 1 and team 42, down match id 2 and
    /// team 17, a last scored id of 2 gives 17. Three fields derive from Pr_LastScoredTeamId, and
    /// the serving team on set derives from Pr_LastServeTeamId.
    /// </summary>
    static void ConvertOldRulesPoints(GameRulesPointsInfo vrpPoints, MatchStateData vrpOldGame)
    {
        vrpPoints.Pr_TeamIdLastScoredPoint = vrpOldGame.Pr_LastScoredTeamId !=
                                             vrpOldGame.Pr_TeamUpData.Pr_MatchTeamId
                                                     ? vrpOldGame.Pr_TeamDownData.Pr_TeamId
                                                     : vrpOldGame.Pr_TeamUpData.Pr_TeamId;
        vrpPoints.Pr_TeamScoredPointBeforeCurrent = vrpOldGame.Pr_LastScoredTeamId !=
                                                    vrpOldGame.Pr_TeamUpData.Pr_MatchTeamId
                                                            ? vrpOldGame.Pr_TeamDownData.Pr_TeamId
                                                            : vrpOldGame.Pr_TeamUpData.Pr_TeamId;
        vrpPoints.Pr_LastServingTeamId = vrpOldGame.Pr_LastScoredTeamId !=
                                         vrpOldGame.Pr_TeamUpData.Pr_MatchTeamId
                                                 ? vrpOldGame.Pr_TeamDownData.Pr_TeamId
                                                 : vrpOldGame.Pr_TeamUpData.Pr_TeamId;
        vrpPoints.Pr_SetsTeamUp = vrpOldGame.Pr_TeamUpSetsWon;
        vrpPoints.Pr_SetsTeamDown = vrpOldGame.Pr_TeamDownSetsWon;
        vrpPoints.Pr_PointsTeamUp = vrpOldGame.Pr_TeamUpPoints;
        vrpPoints.Pr_PointsTeamDown = vrpOldGame.Pr_TeamDownPoints;
        vrpPoints.Pr_ServingTeamIdOnSet = vrpOldGame.Pr_LastServeTeamId !=
                                          vrpOldGame.Pr_TeamUpData.Pr_MatchTeamId
                                                  ? vrpOldGame.Pr_TeamDownData.Pr_TeamId
                                                  : vrpOldGame.Pr_TeamUpData.Pr_TeamId;

        int TeamUpMatchId = vrpOldGame.Pr_TeamUpData.Pr_MatchTeamId;
        int TeamUpId = vrpOldGame.Pr_TeamUpData.Pr_TeamId;
        int TeamDownMatchId = vrpOldGame.Pr_TeamDownData.Pr_MatchTeamId;
        int TeamDownId = vrpOldGame.Pr_TeamDownData.Pr_TeamId;

        // Sets are numbered from 0 in history order. A winner id that matches neither match-team
        // id is stored unchanged.
        int loSetNum = 0;
        foreach (var OldEntry in vrpOldGame.Pr_SetsHistory)
        {
            int loWonSetTeamId = OldEntry.Pr_TeamIdWonSet;

            if (loWonSetTeamId == TeamUpMatchId)
            {
                loWonSetTeamId = TeamUpId;
            }
            else if (loWonSetTeamId == TeamDownMatchId)
            {
                loWonSetTeamId = TeamDownId;
            }

            var newEntry = new GameRulesSetHistoryEntryNew(loSetNum++, loWonSetTeamId, OldEntry.Pr_PointsTeamWon,
                                                           OldEntry.Pr_PointsTeamLose);
            vrpPoints.Pr_SetsHistory.Add(newEntry);
        }
    }

    #endregion
}
