/*
 * Converts an old-format save, a TournamentState plus a stored MatchStateData, into the new
 * layout: a registered GameSaveInfo, a GameSaveCompetitionInfo record and, when a match is
 * converted, a GameSaveMatchData record. Each public entry point first registers the game, then
 * builds the competition from the old settings, creates the match record and copies old match
 * state through the private converters. It then saves the match record, the competition record and
 * the game list, in that order. On any exception it logs the message and inner exception, passes
 * the new game to RemoveGame and returns false.
 */
using States;
using System;
using System.Collections.Generic;
using TeamsAndContenders;
using TeamsAndContenders.Single;
using Tournament;
using UnityEngine;

namespace Saveable
{
    public static class GameSaveConverter
    {
        public static bool ConvertTournament(GameSaveManager gameSaveManager, TournamentState oldMatch, TeamsDataManager teamsDataManager, TournamentManager tournamentManager, GameStateManager gameStateManager)
        {
            // The game is added before the try block so the catch block can hand the same object
            // to RemoveGame. The gender and the last argument are fixed values for every converted
            // tournament.
            GameSaveInfo newGame = gameSaveManager.AddNewGame(Rules.CompetitionType.CEV, Gender.GenderType.MEN, 0);
            try
            {
                GameSaveCompetitionInfo newCompetitionInfo = CreateCompetition(false, oldMatch);
                newCompetitionInfo.Pr_GameSaveCompetitionInfoFileName = newGame.FileName;

                // This record wraps the competition under the new game's file name. Its Save call
                // runs only after the tournament and any match data are attached.
                GameSaver.SaveRecord<GameSaveCompetitionInfo> savedRecord = new GameSaver.SaveRecord<GameSaveCompetitionInfo>(newGame.FileName, newCompetitionInfo);


                TournamentSaved newTournament = GameSaveConverterTournamentCev.ConvertOldTournament(teamsDataManager, tournamentManager, oldMatch);
                newCompetitionInfo.Tournament = newTournament;
                // A match record is created only when the old state manager still holds a stored
                // tournament match.
                if (gameStateManager.IsTournamentMatchSaved())
                {
                    GameSaver.SaveRecord<GameSaveMatchData> matchDataSaveRecord = GameSaveManager.CreateMatchForCompetition(savedRecord, false);
                    // When no unfinished old match pairs the two saved teams, the match is
                    // dropped. Clearing MatchData and CurrentGameSaveFileName means the
                    // competition is saved without a current match.
                    if (ConvertOldTournamentMatch(matchDataSaveRecord, gameStateManager.LoadTournamentMatchState(), teamsDataManager, oldMatch))
                    {
                        matchDataSaveRecord.Value.FillDataFromCompetition(newCompetitionInfo);
                        matchDataSaveRecord.Save();
                    }
                    else
                    {
                        newCompetitionInfo.MatchData = null;
                        newCompetitionInfo.CurrentGameSaveFileName = null;
                    }
                }

                // These flags are set before both saves below, so the competition record and the
                // game list store them.
                newCompetitionInfo.DifficultySelected = true;
                newGame.DontRequireInit = true;

                savedRecord.Save();

                gameSaveManager.SaveGameList();
            }
            catch(Exception ex)
            {
                Debug.LogError("Error loading old save file Cev " + ex.StackTrace + " \nmsg " + ex.Message);
                if(ex.InnerException != null)
                {
                    Debug.LogError("InnerException Cev " + ex.InnerException.StackTrace + " \nmsg " + ex.InnerException.Message);
                }

                gameSaveManager.RemoveGame(newGame, true);
                return false;
            }

            return true;
        }

        public static bool ConvertQuickMatch(GameSaveManager gameSaveManager, TournamentState oldGame, TeamsDataManager teamsManager, GameStateManager gameStateManager)
        {
            GameSaveInfo newGame = gameSaveManager.AddNewGame(Rules.CompetitionType.QuickMatch, Gender.GenderType.MEN, 0);
            try
            {
                GameSaveCompetitionInfo newCompetitionInfo = CreateCompetition(true, oldGame);
                newCompetitionInfo.Pr_GameSaveCompetitionInfoFileName = newGame.FileName;

                GameSaver.SaveRecord<GameSaveCompetitionInfo> savedCompetitionRecord = new GameSaver.SaveRecord<GameSaveCompetitionInfo>(newGame.FileName, newCompetitionInfo);
                GameSaver.SaveRecord<GameSaveMatchData> matchDataSaveRecord = GameSaveManager.CreateMatchForCompetition(savedCompetitionRecord, false);
                // The return value of FillDataFromCompetition is not checked here; the match is
                // always kept for a quick match.
                ConvertOldMatchQuickMatch(matchDataSaveRecord, gameStateManager.LoadQuickMatchState(), teamsManager);

                matchDataSaveRecord.Value.FillDataFromCompetition(savedCompetitionRecord.Value);
                matchDataSaveRecord.Save();
                // DifficultySelected is set after the match record is saved but before the
                // competition record is saved, so the competition file stores it.
                newCompetitionInfo.DifficultySelected = true;

                // The opponent id and DontRequireInit are set only when both converted team ids
                // are positive. Otherwise the game is listed without DontRequireInit being set.
                if(matchDataSaveRecord.Value.TeamUpId > 0 && matchDataSaveRecord.Value.TeamDownId > 0)
                {
                    savedCompetitionRecord.Value.OpponentTeamId = matchDataSaveRecord.Value.OpponentTeamInfo.Team.Id;
                    newGame.DontRequireInit = true;
                }

                savedCompetitionRecord.Save();

                gameSaveManager.SaveGameList();
            }
            catch (Exception ex)
            {
                Debug.LogError("Error loading old save file QuickMatch " + ex.StackTrace + " \nmsg " + ex.Message);
                if (ex.InnerException != null)
                {
                    Debug.LogError("InnerException QuickMatch " + ex.InnerException.StackTrace + " \nmsg " + ex.InnerException.Message);
                }

                gameSaveManager.RemoveGame(newGame, true);
                return false;
            }

            return true;
        }

        private static bool ConvertOldTournamentMatch(GameSaver.SaveRecord<GameSaveMatchData> matchDataSaveRecord, MatchStateData oldMatch, TeamsDataManager teamsDataManager, TournamentState oldGame)
        {
            // The matches are copied into a new list so that sorting does not reorder
            // oldGame.Matches.
            List<TournamentMatch> unendedoldGameMatches = new List<TournamentMatch>(oldGame.Matches);
            unendedoldGameMatches.Sort((TournamentMatch m1, TournamentMatch m2) => { return m1.MatchId.CompareTo(m2.MatchId); });
            unendedoldGameMatches = unendedoldGameMatches.FindAll((TournamentMatch m) => { return m.IsMatchEnded == false; });
            // The lookup sorts by MatchId, keeps unfinished matches, and takes the first one whose
            // two teams equal the stored match's teams in either order. If several qualify, the
            // lowest MatchId wins.
            TournamentMatch currentOldMatch = unendedoldGameMatches.Find((TournamentMatch m) => { return (m.TeamA.TeamId == oldMatch.TeamDownData.TeamId && m.TeamB.TeamId == oldMatch.TeamUpData.TeamId) || (m.TeamB.TeamId == oldMatch.TeamDownData.TeamId && m.TeamA.TeamId == oldMatch.TeamUpData.TeamId); });

            if(currentOldMatch == null)
            {
                return false;
            }

            ConvertOldMatchQuickMatch(matchDataSaveRecord, oldMatch, teamsDataManager);
            // The old match id is translated together with the old tournament phase, and the match
            // is retagged as a CEV match.
            matchDataSaveRecord.Value.MatchId = GameSaveConverterTournamentCev.CovertOldMatchIdToNewMatchId(currentOldMatch.MatchId, oldGame.Phase);
            matchDataSaveRecord.Value.CompetitionType = Rules.CompetitionType.CEV;
            return true;
        }


        private static void ConvertOldMatchQuickMatch(GameSaver.SaveRecord<GameSaveMatchData> saveMatchDataRecord, MatchStateData oldGame, TeamsDataManager vrpTeamsManager)
        {
            GameSaveMatchData newMatch = saveMatchDataRecord.Value;
            // Up and down are crossed here: the new TeamUpId and FirstTeamIsUp come from the old
            // TeamDownData, and the new TeamDownId comes from the old TeamUpData.
            newMatch.TeamUpId = oldGame.TeamDownData.TeamId;
            newMatch.TeamDownId = oldGame.TeamUpData.TeamId;
            newMatch.FirstTeamIsUp = oldGame.TeamDownData.IsTeamUp;
            newMatch.BallId = oldGame.BallId;
            newMatch.StadiumId = oldGame.StadiumId;

            // This must run before ConvertTeams, which reads TeamUpInfo, TeamDownInfo and their
            // contender lists.
            newMatch.FillMatchWithTeams(vrpTeamsManager, null);

            // Points, rules, challenges and motivation talks are copied only for an old game that
            // was saved mid-match, but teams are always converted. ConvertOldRulesPoints has to
            // run before ConvertRulesInfo, because ConvertRulesInfo reads the
            // LastScoredPointTeamId it sets.
            if (oldGame.GameWasSaved)
            {
                ConvertOldRulesPoints(newMatch.RulesPoints, oldGame);
                ConvertRulesInfo(newMatch, oldGame);
                ConvertChallengeInfo(newMatch, oldGame);
                ConvertMotivationTalkInfo(newMatch.MotivationTalkInfo, oldGame);
                newMatch.MatchEnded = false;
                newMatch.MatchStarted = true;
            }

            ConvertTeams(saveMatchDataRecord.Value, oldGame);
        }

        private static void ConvertTeams(GameSaveMatchData match, MatchStateData oldGame)
        {
            // Old team data is picked by team id rather than by its up/down label, because the
            // labels were crossed above. For example, if old up is team 7 and old down is team 3,
            // the new up team is 3, which does not equal 7, so the old TeamDownData is chosen.
            TeamStateData oldTeamUp = match.TeamUpInfo.Team.Id == oldGame.TeamUpData.TeamId ? oldGame.TeamUpData : oldGame.TeamDownData;
            TeamStateData oldTeamDown = match.TeamDownInfo.Team.Id == oldGame.TeamUpData.TeamId ? oldGame.TeamUpData : oldGame.TeamDownData;

            ConvertTeamStateData(match.TeamUpInfo, oldTeamUp);
            ConvertTeamStateData(match.TeamDownInfo, oldTeamDown);
        }

        private static void ConvertRulesInfo(GameSaveMatchData match, MatchStateData oldGame)
        {
            match.GameRulesInfo.GameState = oldGame.GameState;
            match.GameRulesInfo.LastBallTouchTeamId = match.RulesPoints.LastScoredPointTeamId;
        }

        private static void ConvertChallengeInfo(GameSaveMatchData match, MatchStateData oldGame)
        {
            match.ChallengeInfo.TeamUpChallengesLeft = oldGame.ChallengeTeamUpLeft;
            match.ChallengeInfo.TeamDownChallengesLeft = oldGame.ChallengeTeamDownLeft;
        }

        private static void ConvertTeamStateData(GameSaveTeamInfo team, TeamStateData teamStateData)
        {

            // Old change entries are appended to whatever the lists already hold; they do not
            // replace it.
            foreach(var change in teamStateData.ContendersToChanges)
            {
                team.ChangesInfo.PlayersToChanges.Add(change);
            }

            foreach(var change in teamStateData.ContendersAfterChanges)
            {
                team.ChangesInfo.PlayersAfterChanges.Add(change);
            }

            team.PositionInfo.CurrentPositionIndex = teamStateData.PositionIndex;
            // Indexes 0 to 5 map to Pos1, Pos6, Pos5, Pos4, Pos3 and Pos2. Any other index leaves
            // CurrentPosition unchanged.
            switch (team.PositionInfo.CurrentPositionIndex)
            {
                case 0:
                    team.PositionInfo.CurrentPosition = TeamPosition.Pos1;
                    break;
                case 1:
                    team.PositionInfo.CurrentPosition = TeamPosition.Pos6;
                    break;
                case 2:
                    team.PositionInfo.CurrentPosition = TeamPosition.Pos5;
                    break;
                case 3:
                    team.PositionInfo.CurrentPosition = TeamPosition.Pos4;
                    break;
                case 4:
                    team.PositionInfo.CurrentPosition = TeamPosition.Pos3;
                    break;
                case 5:
                    team.PositionInfo.CurrentPosition = TeamPosition.Pos2;
                    break;
            }


            // Each strength is the base level plus the training level. For example, AttackLevel 5
            // and TrainingAttackLevel 2 give 7.
            team.TeamStrength.Attack = teamStateData.AttackLevel + teamStateData.TrainingAttackLevel;
            team.TeamStrength.Block = teamStateData.BlockLevel + teamStateData.TrainingBlockLevel;
            team.TeamStrength.Defense = teamStateData.DefenseLevel + teamStateData.TrainingDefenseLevel;
            team.TeamStrength.Serve = teamStateData.ServeLevel + teamStateData.TrainingServerLevel;

            foreach(ContenderStateData oldContender in teamStateData.ContendersData)
            {
                // Contenders are matched by id. Old contenders with no counterpart in the new team
                // are skipped.
                GameSaveContenderInfo newContender = team.Contenders.Find((GameSaveContenderInfo c) => { return c.Id == oldContender.Id; });
                if (newContender != null)
                {
                    ConvertPlayerStateData(newContender, oldContender, team.Team.Id);
                }
            }


        }

        private static void ConvertPlayerStateData(GameSaveContenderInfo contenderInfo, ContenderStateData contenderData, int teamId)
        {
            // With null old stats, the StatisticsData created by the contender's constructor is
            // kept.
            if (contenderData.Stats != null)
            {
                contenderInfo.StatisticsData = contenderData.Stats;
            }

            contenderInfo.TeamId = teamId;
            contenderInfo.Motivation.DontResetAfterSetChange = contenderData.DontResetAfterSetChanged;
            contenderInfo.Motivation.IsMotivated = contenderData.IsMotivated;
            contenderInfo.Motivation.PointsSumMotivatedIsCanceled = contenderData.PointsSumMotivatedIsCanceled;
        }

        private static void ConvertMotivationTalkInfo(GameRulesMotivationTalkInfo motivationInfo, MatchStateData oldGame)
        {
            // A null dictionary leaves AvailableBreakOnPoints as it is.
            if(oldGame.BreakOnPoints == null)
            {
                return;
            }

            // Each key is a point number, and its dictionary value becomes the second argument of
            // the point info.
            foreach(int pointNo in oldGame.BreakOnPoints.Keys)
            {
                MotivationTalkPointInfo pointInfo = new MotivationTalkPointInfo(pointNo, oldGame.BreakOnPoints[pointNo]);
                motivationInfo.AvailableBreakOnPoints.Add(pointInfo);
            }
        }

        private static void ConvertOldRulesPoints(GameRulesPointsInfo points, MatchStateData oldGame)
        {
            // Old teams are identified by the match-local MatchTeamId and are converted to TeamId.
            // Any id that does not equal the up team's id falls to the down team.
            // LastScoredPointTeamId, TeamScoredPointBeforeCurrent and LastServingTeamId all come
            // from LastScoredTeamId, while OnSetServingTeamId comes from LastServeTeamId.
            points.LastScoredPointTeamId = oldGame.LastScoredTeamId == oldGame.TeamUpData.MatchTeamId ? oldGame.TeamUpData.TeamId : oldGame.TeamDownData.TeamId;
            points.TeamScoredPointBeforeCurrent = oldGame.LastScoredTeamId == oldGame.TeamUpData.MatchTeamId ? oldGame.TeamUpData.TeamId : oldGame.TeamDownData.TeamId;
            points.LastServingTeamId = oldGame.LastScoredTeamId == oldGame.TeamUpData.MatchTeamId ? oldGame.TeamUpData.TeamId : oldGame.TeamDownData.TeamId;
            points.TeamUpSets = oldGame.TeamUpSetsWon;
            points.TeamDownSets = oldGame.TeamDownSetsWon;
            points.TeamUpPoints = oldGame.TeamUpPoints;
            points.TeamDownPoints = oldGame.TeamDownPoints;
            points.OnSetServingTeamId = oldGame.LastServeTeamId == oldGame.TeamUpData.MatchTeamId ? oldGame.TeamUpData.TeamId : oldGame.TeamDownData.TeamId;
            int teamUpId = oldGame.TeamUpData.MatchTeamId;
            int teamUpNewId = oldGame.TeamUpData.TeamId;
            int teamDownId = oldGame.TeamDownData.MatchTeamId;
            int teamDownNewId = oldGame.TeamDownData.TeamId;
            // Set numbers are reassigned from 0 in list order, whatever the old entries held. A
            // winner id that matches neither old team is copied unchanged.
            int setNum = 0;
            foreach (GameRulesSetHistoryEntry oldSetData in oldGame.SetsHistory)
            {
                int winnerId = oldSetData.TeamIdWonSet;
                if (winnerId == teamUpId)
                {
                    winnerId = teamUpNewId;
                }
                else if (winnerId == teamDownId)
                {
                    winnerId = teamDownNewId;
                }

                GameRulesSetHistoryEntry newSetData = new GameRulesSetHistoryEntry(setNum++, oldSetData.PointsTeamWon, oldSetData.PointsTeamLose, winnerId);
                points.SetsHistory.Add(newSetData);
            }
        }

        /// <summary>
        /// The flag chooses QuickMatch or CEV, and the remaining settings and PlayerTeamId are
        /// copied straight from the old state.
        /// </summary>
        private static GameSaveCompetitionInfo CreateCompetition(bool quickMatch, TournamentState oldGame)
        {
            GameSaveCompetitionInfo newCompetition = new GameSaveCompetitionInfo();
            if(quickMatch == true)
            {
                newCompetition.CompetitionType = Rules.CompetitionType.QuickMatch;
            }
            else
            {
                newCompetition.CompetitionType = Rules.CompetitionType.CEV;
            }

            newCompetition.DifficultyLevel = oldGame.DifficultyLevel;
            newCompetition.SetLength = oldGame.SetLength;
            newCompetition.TieBreakLength = oldGame.TieBreakLength;
            newCompetition.GameOverPopupHasBeenShown = oldGame.GameOverPopupHasBeenShown;
            newCompetition.PlayerTeamId = oldGame.PlayerTeamId;

            return newCompetition;
        }
    }
}
