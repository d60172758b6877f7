/*
 * Runs the tournament finals screen, which holds a third-place match and a final. Start sets up
 * the top bar with play and back callbacks, labels the play button, caches both matches, shows the
 * game-over popup once per competition and may award the promotion-to-final achievement. Each play
 * press moves one step: the third-place match, then switching the display to the final, then the
 * final. For a match step, if it is the player team's first unplayed match a game is prepared and
 * the before-match scene loads; otherwise the result is set on the spot. Once the stage is
 * completed, a press removes the saved game and loads the main menu.
 */
using UnityEngine;
using Achievements;
using Core;
using Core.Attributes;
using Saveable;
using Sounds;
using UI.Controls;
using UI.Popups;
using UnityEngine.SceneManagement;

namespace UI.Final
{
    [RequireComponent(typeof(FinalManager))]
    public class FinalSceneManager : CoreBehaviour
    {
        #region Fields

        /// <summary>
        /// Activated right before each scene change started from the play button.
        /// </summary>
        [SerializeField] private GameObject _globalLock;
        [SerializeField] FinalManager _finalManager;
        [SerializeField] private UnityEngine.UI.Text _greenButtonText;

        [CoreInject] private GameTranslator _gameTranslator;
        [CoreInject] private Tournament.TournamentManager _tournamentManager;
        [CoreInject] private TeamsDataManager _teamsDataManager;
        [CoreInject] private global::Achievements.AchievementsManager _achievementsManager;
        [CoreInject] private GameSaveManager _gameSaveManager;

        /// <summary>
        /// Cached in Start; the play handler reads their MatchCompleted flags and ids to decide
        /// which step comes next.
        /// </summary>
        private TournamentMatchDaySaved _thirdPlaceMatch;
        private TournamentMatchDaySaved _finalMatch;

        #endregion

        #region UnityEvents

        private void Start()
        {
            // Top bar
            this.Publish(new TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate("FINAL"), false, false, OnPlayButtonClick, OnBackButtonClick));

            // Refresh button title
            RefreshPlayButton();

            _thirdPlaceMatch = _tournamentManager.ThirdPlaceMatch;
            _finalMatch = _tournamentManager.FinalMatch;

            // Check if game over popup should be shown
            CheckGameOver();

            // Achievements
            OnAchievementCheck();
        }

        #endregion

        #region Logic

        private void OnAchievementCheck()
        {
            // No promotion achievement once the game is over for the player.
            if (_tournamentManager.IsGameOver())
            {
                return;
            }

            int currentPlayerTeamId = _tournamentManager.CompetitionInfo.PlayerTeamId;
            TournamentMatchDaySaved matchDaySaved = _tournamentManager.FinalMatch;
            // Awarded only while the final is the displayed match and the player's team plays in
            // it; called from Start and after switching the display to the final.
            if (matchDaySaved.IsTeamInvolved(currentPlayerTeamId) &&
                _finalManager.GetCurrentDisplayMatchId() == matchDaySaved.MatchId)
            {
                var diffLevel = _tournamentManager.CompetitionInfo.DifficultyLevel;
                global::Achievements.AchievementInfo achievementInfo = global::Achievements.AchievementInfo.CreatePromotionToFinal(
                    _tournamentManager.CompetitionInfo.CompetitionType,
                    diffLevel,
                    _tournamentManager.TeamsDataManager.GetTeam(currentPlayerTeamId).GenderType);
                _achievementsManager.OnAchievementEvent(achievementInfo);
            }
        }

        private void OnPlayButtonClick()
        {
            // This check comes first: once the current stage is completed, a press only leaves for
            // the main menu.
            if (!_tournamentManager.TournamentSaved.GetCurrentStage().CheckIfStageCompleted())
            {
                int playerTeamId = _tournamentManager.CompetitionInfo.PlayerTeamId;
                // Null when the player's team has no unplayed match; the ?. comparisons below are
                // then false and the opponent branch sets the result.
                var currentMatchDaySaved = _tournamentManager.GetFirstUnplayedMatch(playerTeamId);

                // Is 3th place/final match?
                if (_thirdPlaceMatch.MatchCompleted)
                {
                    // Is current UI match not final match?
                    if (_finalManager.GetCurrentDisplayMatchId() != _finalMatch.MatchId)
                    {
                        _finalManager.RefreshCurrentMatch();
                        _finalManager.SetInitData();
                        _finalManager.SetScoreData();
                        OnAchievementCheck();
                        return;
                    }
                    
                    // Final match not completed yet?
                    if (!_finalMatch.MatchCompleted)
                    {
                        // Is user (main or CPU) play final match?
                        if (currentMatchDaySaved?.MatchId == _finalMatch.MatchId)
                        {
                            _globalLock.SetActive(true);
                            CreateNewMatch();
                            GoToNextScene();
                        }
                        else // Opponents play final match
                        {
                            // The final's result is set here without loading a match scene, then
                            // the saved current game is removed.
                            _tournamentManager.SetMatchResult(_finalMatch, true);

                            // Refresh score button status
                            _finalManager.SetScoreData();
                            _gameSaveManager.RemoveCurrentGame();
                        }
                    }
                }
                else // Is match 3th place?
                {
                    // Is user (main) or CPU play 3th place match.
                    if (currentMatchDaySaved?.MatchId == _thirdPlaceMatch.MatchId)
                    {
                        _globalLock.SetActive(true);
                        CreateNewMatch();
                        GoToNextScene();
                    }
                    else // Opponents play 3th place match
                    {
                        _tournamentManager.SetMatchResult(_thirdPlaceMatch, true);
                        // The third-place result is kept through a save of the current
                        // competition.
                        _gameSaveManager.CurrentCompetition.Save();

                        // Refresh score button status
                        _finalManager.SetScoreData();
                    }
                }
            }
            else
            {
                // All stages completed. Go to main menu.
                _globalLock.SetActive(true);
                _gameSaveManager.RemoveCurrentGame();
                this.Publish(new SceneChangeEvent(SceneName.MainMenu));
            }
        }

        private void RefreshPlayButton()
        {
            _greenButtonText.text = _gameTranslator.Translate(_tournamentManager.IsReadyToPlay() ? "PLAY" : "NEXT");
        }

        private bool CheckGameOver()
        {
            var isGameOver = _tournamentManager.IsGameOver();
            // Despite its name, true means the popup has not been shown yet, so the flag limits
            // the popup to once per competition.
            var notLoose = !_tournamentManager.CompetitionInfo.GameOverPopupHasBeenShown;
            if (isGameOver && notLoose)
            {
                // Track the user as loser.
                Analytics.ReportHelper.ReportGameOver(_tournamentManager.CompetitionInfo.DifficultyLevel);

                _tournamentManager.CompetitionInfo.GameOverPopupHasBeenShown = true;
                this.Publish(
                    new ShowPopupEvent(PopupOptions.PositiveNegative, null, "YOUR_TEAM_LOOSE_TOURNAMENT_WANT_TO_CONTINUE_AND_SEE_RESULT", result =>
                    {
                        // Only the negative answer leaves; any other answer stays on the screen to
                        // see the results.
                        if (result.ResultType == PopupResultType.Negative)
                        {
                            _gameSaveManager.RemoveCurrentGame();
                            this.Publish(new SceneChangeEvent(SceneName.MainMenu));
                        }
                    }));
            }

            // True only when this call published the popup; Start ignores the value.
            return isGameOver && notLoose;
        }
        
        private void CreateNewMatch()
        {
            // Reuses an existing current game and creates one only when none exists.
            if (_gameSaveManager.CurrentGame == null)
            {
                _gameSaveManager.CreateMatchForCurrentCompetition();
            }

            var currGameData = _gameSaveManager.CurrentGame.Value;

            int currentPlayerTeamId = _tournamentManager.CompetitionInfo.PlayerTeamId;
            
            var currentMatchDaySaved = _tournamentManager.GetFirstUnplayedMatch(currentPlayerTeamId);
            TournamentMatchDay currentMatch = _tournamentManager.TournamentData.GetMatchById(currentMatchDaySaved.MatchId);
            // True when the player's team is not listed first: player 7 against FirstTeamId 3
            // gives true.
            var isUserHomeMatch = currentMatchDaySaved.FirstTeamId != currentPlayerTeamId;
            var competitionType = _tournamentManager.CompetitionInfo.CompetitionType;

            // When returning from the before-match scene the parameter is present and the prepared
            // game data is kept; it is then removed so the next call initializes again.
            if (!CoreSceneManager.ContainsParam("keyBackFromBeforeMatchScene"))
            {
                currGameData.InitBeforeMatchSceneFromTournament(currentMatch.MatchId, currentMatchDaySaved.FirstTeamId, currentMatchDaySaved.SecondTeamId,
                    currentPlayerTeamId, isUserHomeMatch, competitionType,
                    currentMatch.StadiumId, ModeType.Play, _teamsDataManager, 
                    _gameSaveManager.CurrentCompetition.Value.Tournament);
            }

            CoreSceneManager.RemoveParam("keyBackFromBeforeMatchScene");

            // Saved before GoToNextScene publishes the scene change, so the next scene finds the
            // prepared match.
            _gameSaveManager.CurrentGame.Save();
        }
        
        private void GoToNextScene()
        {
            this.Publish(new ButtonClickEvent(true));
            this.Publish(new SceneChangeEvent(SceneName.BeforeMatchSummary));
        }
        
        /// <summary>
        /// Goes straight to the main menu with the click sound; unlike the completed-stage path, it
        /// leaves the saved game in place.
        /// </summary>
        private void OnBackButtonClick()
        {
            // Play button sound
            this.Publish(new ButtonClickEvent(true));
        
            // Navigate to the main menu
            this.Publish(new SceneChangeEvent(SceneName.MainMenu));
        }

        #endregion
    }
}
