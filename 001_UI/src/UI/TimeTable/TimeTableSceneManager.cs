/*
 * Runs the time-table scene. Start initializes the time table, publishes the top-bar setup, labels
 * the green button, scrolls to the first unplayed match after a frame and shows the game-over
 * popup at most once per competition flag. Pressing play has three outcomes. If
 * ProceedToClosestPlayerMatch returns ids, those rows are reloaded, the competition is saved and
 * the view is refreshed in place. If it returns none and the stage is still open, the player's
 * match is prepared and the before-match scene loads. Once the stage is complete, teams are filled
 * into the next stage and that scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Attributes;
using Development.Logging;
using Saveable;
using Sounds;
using Tournament;
using UI.Controls;
using UI.Popups;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using Random = UnityEngine.Random;

namespace UI.TimeTable
{
    public class TimeTableSceneManager : CoreBehaviour
    {
        [SerializeField] private GameObject _globalLock;
        [SerializeField] private TimeTableManager _timeTableManager;
        [SerializeField] private Button _greenTopBarButton;

        [CoreInject] private TournamentManager _tournamentManager;
        [CoreInject] private TeamsDataManager _teamsDataManager;
        [CoreInject] private GameSaveManager _gameSaveManager;
        [CoreInject] private GameTranslator _gameTranslator;
        
        private void Start()
        {
            _timeTableManager.Init();
            
            // Init top bar
            Publish
                (
                    new TopBarViewModel.ReloadTopBarEvent
                    (
                        _gameTranslator.Translate(_tournamentManager.GetTopBarGroupPhaseTitleTag(_gameTranslator)),
                        backButtonToMainMenu: false,
                        greenButtonAction: OnPlayButtonClick,
                        backButtonAction: OnBackButtonClick
                    )
                );
            
            RefreshPlayButton();
            
            // Scroll to first unplayed match
            ScrollToFirstUnplayedMatch(true);
            
            // Check if game is over
            CheckGameOver();
        }

        private void RefreshPlayButton()
        {
            // The label is the translation of "PLAY" when IsReadyToPlay is true and of "NEXT"
            // otherwise; it is refreshed again after each in-place advance.
            var playString = _tournamentManager.IsReadyToPlay() ? "PLAY" : "NEXT";
            _greenTopBarButton.SetText(_gameTranslator.Translate(playString));
        }
        
        public void OnPlayButtonClick()
        {
            Publish(new ButtonClickEvent(true));
            
            var currentStage = _tournamentManager.TournamentSaved.GetCurrentStage();
            
            // With no current stage, the click only publishes the button event.
            if (currentStage == null)
                return;

            if (!currentStage.CheckIfStageCompleted())
            {
                // A non-empty result keeps the player in this scene. An empty one sends them to
                // their own match if the stage is still open.
                var ids = _tournamentManager.ProceedToClosestPlayerMatch();

                if (ids.Count == 0)
                {
                    // Rechecked after the proceed call. When the stage is now complete, control
                    // falls through to the next-stage code below.
                    if (!currentStage.CheckIfStageCompleted())
                    {
                        _globalLock.gameObject.SetActive(true);
                        CreateNewMatch();
                        Publish(new SceneChangeEvent(SceneName.BeforeMatchSummary, null, null, LoadSceneMode.Single, false, true));
                        return;
                    }
                }
                else
                {
                    // Only the rows for the returned ids are reloaded, then the competition is
                    // saved before the label and scroll refresh.
                    _timeTableManager.ReloadTableData(ids);
                    
                    // Save data
                    _gameSaveManager.CurrentCompetition.Save();
                    
                    // Reload play button
                    RefreshPlayButton();
                    
                    // Scroll to first unplayed match
                    ScrollToFirstUnplayedMatch(false);
                    return;
                }
            }

            // Reached when the stage was already complete or became complete after proceeding. The
            // lock stays active through the scene change.
            _globalLock.gameObject.SetActive(true);
            var nextSceneStageId = _tournamentManager.TournamentData.GetNextStageId(currentStage.StageId);
            _tournamentManager.FillWithTeamsForNextStage(nextSceneStageId);

            var nextScene = _tournamentManager.GetNextSceneName();
            Publish(new SceneChangeEvent(nextScene));
        }
        
        private void OnBackButtonClick()
        {
            Publish(new ButtonClickEvent(true));
            Publish(new SceneChangeEvent(SceneName.Back));
        }

        /// <summary>
        /// Creates the current game when absent and then, unless the scene was entered back from
        /// the before-match scene, initializes it from the player's first unplayed match. The
        /// return parameter is cleared either way and the game is saved.
        /// </summary>
        private void CreateNewMatch()
        {
            if (_gameSaveManager.CurrentGame == null)
                _gameSaveManager.CreateMatchForCurrentCompetition();
            
            var currentMatch = _gameSaveManager.CurrentGame.Value;

            var playerTeamId = _tournamentManager.CompetitionInfo.PlayerTeamId;
            var closestMatch = _tournamentManager.GetFirstUnplayedMatch(playerTeamId);
            var tournamentMatch = _tournamentManager.TournamentData.GetMatchById(closestMatch .MatchId);

            // The player is the second team whenever the first team id differs. For example, first
            // 7, second 3 and player 3 gives true.
            var playerTeamIsSecond = closestMatch .FirstTeamId != playerTeamId;
            var competitionType = _tournamentManager.CompetitionInfo.CompetitionType;
            // Returning from the before-match scene keeps the game's existing setup instead of
            // initializing it again.
            if (!CoreSceneManager.ContainsParam("keyBackFromBeforeMatchScene"))
            {
                currentMatch.InitBeforeMatchSceneFromTournament(
                    tournamentMatch.MatchId, 
                    closestMatch .FirstTeamId, 
                    closestMatch .SecondTeamId, 
                    playerTeamId, 
                    playerTeamIsSecond, 
                    competitionType, 
                    tournamentMatch.StadiumId, 
                    1, 
                    _teamsDataManager, 
                    _gameSaveManager.CurrentCompetition.Value.Tournament);
            }
            // Removed on every call, so the parameter affects only the first CreateNewMatch after
            // it was set.
            CoreSceneManager.RemoveParam("keyBackFromBeforeMatchScene");
            
            _gameSaveManager.CurrentGame.Save();
        }

        private void ScrollToFirstUnplayedMatch(bool fromInit)
        {
            var matchSaved = _tournamentManager.GetFirstUnplayedMatch(-1);
            // No unplayed match maps to -1, which is passed on to ScrollToDay as is.
            int matchId = matchSaved?.MatchId ?? -1;
            
            // From Start the scroll waits for end of frame; after a play click it runs at once.
            if (fromInit)
                StartCoroutine(ScrollToFirstUnplayedMatchWaitForFrame(matchId));
            else
                _timeTableManager.ScrollToDay(matchId);
        }

        private IEnumerator ScrollToFirstUnplayedMatchWaitForFrame(int matchId)
        {
            yield return new WaitForEndOfFrame();
            _timeTableManager.ScrollToDay(matchId);
        }

        private void CheckGameOver()
        {
            var gameOver = _tournamentManager.IsGameOver();
            // The flag is set before the popup is published, so the popup shows only while the
            // flag is unset, whatever the player answers.
            var runOnce = !_tournamentManager.CompetitionInfo.GameOverPopupHasBeenShown;
            if (gameOver && runOnce)
            {
                _tournamentManager.CompetitionInfo.GameOverPopupHasBeenShown = true;
                Publish(new ShowPopupEvent
                    (
                        PopupOptions.PositiveNegative, 
                        null, 
                        "YOUR_TEAM_LOOSE_TOURNAMENT_WANT_TO_CONTINUE_AND_SEE_RESULT", 
                        "YES",
                        "NO",
                        OnGameOverPopupResult, true,
                        PopupSize.W800H600
                    ));
            }
        }

        private void OnGameOverPopupResult(PopupResult popupResult)
        {
            Publish(new ButtonClickEvent(true));
            // Only a negative answer acts: it removes the current game and loads the main menu. A
            // positive one leaves the scene as it is.
            if (popupResult.ResultType == PopupResultType.Negative)
            {
                _gameSaveManager.RemoveCurrentGame();
                Publish(new SceneChangeEvent(SceneName.MainMenu));
            }
        }
    }
}
