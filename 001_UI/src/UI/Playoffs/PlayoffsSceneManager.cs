/*
 * Drives the playoff screen. Start initialises the PlayoffsManager on the same object, shows the
 * match list or the team grid depending on whether the current stage has started, and labels the
 * green button. It then either opens a one-time game-over popup or reports a promotion
 * achievement. Each green-button click moves one step forward: grid to list, then simulating up to
 * the player's next match, opening the pre-match scene, or entering the next stage. Tournament and
 * save state live in injected managers that persist it between scenes.
 */
using Achievements;
using Core;
using Core.Attributes;
using Core.Reflection;
using Saveable;
using Sounds;
using Tournament;
using UI.Controls;
using UI.Popups;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ButtonClickEvent = Sounds.ButtonClickEvent;

namespace UI.Playoffs
{
    using Achievements = global::Achievements;
    [RequireComponent(typeof(PlayoffsManager))]
    public class PlayoffsSceneManager : CoreBehaviour
    {
        [SerializeField]
        GameObject _globalLock;

        [CoreInject]
        private TournamentManager _tournamentManager;

        [CoreInject]
        private GameTranslator _gameTranslator;

        [Get]
        private PlayoffsManager _playoffsManager;
        
        [CoreInject]
        private TeamsDataManager _teamsDataManager;
        
        [CoreInject]
        private GameSaveManager _gameSaveManager;
        
        [CoreInject]
        private Achievements.AchievementsManager _achievementsManager = null;
        
        [SerializeField]
        UnityEngine.UI.Text _greenButtonText;
        

        /// <summary>
        /// Init runs before either view is shown, and the button label is set after the view is
        /// chosen.
        /// </summary>
        void Start()
        {
            _playoffsManager.Init();
            CheckIfRequireShowDirectAndPlayoffsTeams();
            RefreshPlayButton();
            
            // The achievement is skipped only on the visit that opens the game-over popup. On
            // later visits, with the popup already shown, it is checked again.
            var gameOver = CheckGameOver();

            if (!gameOver)
                AddAchievement();
        }

        void OnBackButtonClick()
        {
            this.Publish(new ButtonClickEvent(true));
            this.Publish(new SceneChangeEvent(SceneName.Back));
        }

        /// <summary>
        /// Checks whether the player's team is among the previous stage's position-0 teams. If so,
        /// it reports a promotion achievement with the competition type, difficulty, the value 1
        /// and the team's gender.
        /// </summary>
        private void AddAchievement()
        {
            var promotedTeams = _tournamentManager.TournamentSaved.GetPreviousStage().GetAllTeamsFromPosition(0); //Direct promoted teams
            
            var playerId = _tournamentManager.CompetitionInfo.PlayerTeamId;

            var playerTeamWasPromoted = promotedTeams.Find(x => x.TeamId == playerId) != null;

            if (playerTeamWasPromoted)
            {
                var difficultyLevel = _tournamentManager.CompetitionInfo.DifficultyLevel;
                
                var achievement = Achievements.AchievementInfo.CreatePromotionFromGroup(
                    _tournamentManager.CompetitionInfo.CompetitionType, difficultyLevel, 1, 
                    _tournamentManager.TeamsDataManager.GetTeam(playerId).GenderType);

                _achievementsManager.OnAchievementEvent(achievement);
            }
        }

        /// <summary>
        /// The shown flag is set before the popup is published, so the popup appears once per
        /// competition. The method returns true only on the visit that opens it.
        /// </summary>
        private bool CheckGameOver()
        {
            var gameOver = _tournamentManager.IsGameOver() && 
                           !_tournamentManager.CompetitionInfo.GameOverPopupHasBeenShown;

            if (gameOver)
            {
                    _tournamentManager.CompetitionInfo.GameOverPopupHasBeenShown = true;

                    this.Publish(new ShowPopupEvent(
                        PopupOptions.PositiveNegative,
                        null,
                        "YOUR_TEAM_LOOSE_TOURNAMENT_WANT_TO_CONTINUE_AND_SEE_RESULT",
                        "YES",
                        "NO",
                        OnGameOverPopupResult,
                        true,
                        PopupSize.W800H600));
            }

            return gameOver;
        }

        /// <summary>
        /// "NO" deletes the current game save and returns to the main menu. "YES" only plays the
        /// click sound and leaves the player on this screen to follow the results.
        /// </summary>
        void OnGameOverPopupResult(PopupResult popupResult)
        {
            this.Publish(new ButtonClickEvent(true));
            
            if (popupResult.ResultType == PopupResultType.Negative)
            {
                _gameSaveManager.RemoveCurrentGame();
                this.Publish(new SceneChangeEvent(SceneName.MainMenu));
            }
        }
        
        /// <summary>
        /// A started stage shows the "PLAYOFF_STAGE" title with the match list. A stage not yet
        /// started shows the "GROUP_PHASE" title with the team grid. Both branches wire the same
        /// green and back handlers.
        /// </summary>
        void CheckIfRequireShowDirectAndPlayoffsTeams()
        {
            if (_tournamentManager.TournamentSaved.GetCurrentStage().StageStarted)
            {
                this.Publish(new TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate("PLAYOFF_STAGE"),
                    greenButtonAction: OnPlayButtonClick,
                    backButtonAction: OnBackButtonClick));
                
                _playoffsManager.ShowList();
            }
            else
            {
                this.Publish(new TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate("GROUP_PHASE"), 
                    greenButtonAction: OnPlayButtonClick,
                    backButtonAction: OnBackButtonClick));
                
                _playoffsManager.ShowGrid();
            }
        }

        void RefreshPlayButton()
        {
            // "PLAY" when the tournament manager reports it is ready to play, otherwise "NEXT".
            _greenButtonText.text = _tournamentManager.IsReadyToPlay() ? _gameTranslator.Translate("PLAY") : 
                _gameTranslator.Translate("NEXT");
        }

        public void OnPlayButtonClick()
        {

            // When the grid is showing, the first click only switches to the list and retitles the
            // top bar. The tournament does not advance.
            if (!_playoffsManager.IsListShown())
            {
                this.Publish(new TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate("PLAYOFF_STAGE"),
                    greenButtonAction: OnPlayButtonClick,
                    backButtonAction: OnBackButtonClick));
                _playoffsManager.ShowList();

                return;
            }

            var stage = _tournamentManager.TournamentSaved.GetCurrentStage();

            // Check if there is matches to play or the promotion has been won
            if (!stage.CheckIfStageCompleted())
            {
                // A non-empty result means other matches were advanced before the player's. An
                // empty result is the player's own match.
                var matchesToPlay = _tournamentManager.ProceedToClosestPlayerMatch();
                
                if (matchesToPlay.Count == 0) // Does not contains player match
                {
                    // The stage is checked again after advancing. If it completed, control falls
                    // through to the next-stage branch instead of opening a match.
                    if (!stage.CheckIfStageCompleted())
                    {
                        // Turning on the lock object before the scene change blocks further clicks
                        // while the next scene loads.
                        _globalLock.SetActive(true);
                        CreateNewMatch();
                        this.Publish(new SceneChangeEvent(SceneName.BeforeMatchSummary));
                        
                        return;
                    }
                }
                else
                {
                    // The table shows the newly played matches and the competition is saved, so
                    // the progress survives a restart. The screen stays open and the label is
                    // refreshed.
                    _playoffsManager.ReloadTableData(matchesToPlay);
                    _gameSaveManager.CurrentCompetition.Save();
                    
                    RefreshPlayButton();
                    return;
                }
            }

            // Reached when the stage is complete. Teams are filled into the next stage first, then
            // the tournament manager chooses which scene to load.
            _globalLock.SetActive(true);
            
            var nextStageId = _tournamentManager.TournamentData.GetNextStageId(stage.StageId);
            _tournamentManager.FillWithTeamsForNextStage(nextStageId);
            var sceneName = _tournamentManager.GetNextSceneName();
            
            this.Publish(new SceneChangeEvent(sceneName));
        }

        /// <summary>
        /// Prepares the save for the player's next match. A match save is created if none exists,
        /// then the first unplayed match of the player's team is looked up.
        /// </summary>
        private void CreateNewMatch()
        {
            if (_gameSaveManager.CurrentGame == null)
            {
                _gameSaveManager.CreateMatchForCurrentCompetition();
            }
            
            var gameSaveMatchData = _gameSaveManager.CurrentGame.Value;

            var playerTeamId = _tournamentManager.CompetitionInfo.PlayerTeamId;
            var matchSaved = _tournamentManager.GetFirstUnplayedMatch(playerTeamId);
            var matchScheme = _tournamentManager.TournamentData.GetMatchById(matchSaved.MatchId);
            // True when the player's team is not the first team of the match.
            var homeTeamIndicator = matchSaved.FirstTeamId != playerTeamId;
            var competition = _tournamentManager.CompetitionInfo.CompetitionType;
            
            // When returning from the pre-match scene, the existing match data is kept as it is.
            // The parameter is removed either way, so the next entry initialises the data again.
            if (!CoreSceneManager.ContainsParam("keyBackFromBeforeMatchScene"))
            {
                gameSaveMatchData.InitBeforeMatchSceneFromTournament(
                    matchScheme.MatchId, matchSaved.FirstTeamId, matchSaved.SecondTeamId,
                    playerTeamId, homeTeamIndicator, competition, matchScheme.StadiumId, 1,_teamsDataManager,
                    _gameSaveManager.CurrentCompetition.Value.Tournament);
            }
            
            CoreSceneManager.RemoveParam("keyBackFromBeforeMatchScene");
            
            _gameSaveManager.CurrentGame.Save();
        }
    }
}
