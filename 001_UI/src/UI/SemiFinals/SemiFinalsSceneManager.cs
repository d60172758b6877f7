/*
 * Runs the semifinals screen of a tournament. On Start it sets up the top bar with play and back
 * callbacks and labels the green button. If the game-over popup is not being shown and the player
 * still has a match in the current stage, it fires a semifinal promotion achievement. Pressing
 * play either advances to the player's next match day and stays on this screen, or creates a match
 * and opens BeforeMatchSummary. Once the stage is complete, it fills the next stage's teams and
 * changes to the scene the tournament manager names. IsGameOver has side effects, so its single
 * call in Start also decides whether the game-over popup appears.
 */
using System.Collections.Generic;
using System.Linq;
using Achievements;
using Analytics;
using Core.Attributes;
using Core.InternalCommunication;
using Rules;
using Saveable;
using Sounds;
using Tournament;
using UI.Controls;
using UI.Popups;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UI.SemiFinals
{
    [RequireComponent(typeof(SemiFinalsManager))]
    public class SemiFinalsSceneManager : Core.CoreBehaviour
    {
        [SerializeField]
        private GameObject _globalLock;

        [SerializeField]
        private SemiFinalsManager _semiFinalsManager;

        [SerializeField]
        private Text _greenButtonText;

        // Common
        [CoreInject]
        private GameTranslator _gameTranslator;

        [CoreInject]
        private TournamentManager _tournamentManager;

        [CoreInject]
        private TeamsDataManager _teamsDataManager;

        [CoreInject]
        private AchievementsManager _achievementsManager;

        [CoreInject]
        private GameSaveManager _gameSaveManager;

        void Start()
        {
            Publish(new UI.Controls.TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate("SEMIFINALS"), false, false, OnPlayButtonClick, OnBackButtonClick));
            RefreshPlayButton();

            // IsGameOver is true only on the call that shows the popup. On later visits it returns
            // false even if the tournament is lost.
            if (!IsGameOver())
            {
                int playerId = _tournamentManager.CompetitionInfo.PlayerTeamId;
                if (_tournamentManager.TournamentSaved.GetCurrentStage().GetAllMatchesInStage().Find(x => x.IsTeamInvolved(playerId)) != null)
                {
                    var difficultyLevel = _tournamentManager.CompetitionInfo.DifficultyLevel;
                    AchievementInfo achievementEvent = AchievementInfo.CreatePromotionToSemiFinal(_tournamentManager.CompetitionInfo.CompetitionType, difficultyLevel, _tournamentManager.TeamsDataManager.GetTeam(playerId).GenderType);
                    _achievementsManager.OnAchievementEvent(achievementEvent);
                }
            }
        }

        /// <summary>
        /// There are three outcomes. If the stage is unfinished and there are match days to show,
        /// the table is reloaded and saved. If the stage is unfinished and there are none, a match
        /// is created and the pre-match scene opens. If the stage is complete, including after
        /// proceeding, the next stage is prepared.
        /// </summary>
        void OnPlayButtonClick()
        {
            TournamentStageSaved currentStage = _tournamentManager.TournamentSaved.GetCurrentStage();
            if (!currentStage.CheckIfStageCompleted())
            {
                List<TournamentMatchDaySaved> matches = _tournamentManager.ProceedToClosestPlayerMatch();
                if (matches.Count == 0)
                {
                    // The stage is checked again because ProceedToClosestPlayerMatch may itself
                    // complete the stage. In that case control falls through to the next-stage
                    // branch below.
                    if (!currentStage.CheckIfStageCompleted())
                    {
                        _globalLock.SetActive(true);
                        CreateNewMatch();
                        GoToNextScene();
                        return;
                    }
                }
                else
                {
                    // The player stays on this screen: the table shows the new match days, the
                    // competition is saved, and the button label is recomputed.
                    _semiFinalsManager.ReloadTableData(matches);
                    _gameSaveManager.CurrentCompetition.Save();

                    RefreshPlayButton();
                    return;
                }
            }

            _globalLock.SetActive(true);
            // This holds the id of the stage after the current one, and the teams for that stage
            // are filled before the scene change.
            int currentStageId = _tournamentManager.TournamentData.GetNextStageId(currentStage.StageId);
            _tournamentManager.FillWithTeamsForNextStage(currentStageId);
            Publish(new SceneChangeEvent(_tournamentManager.GetNextSceneName()));
        }

        void RefreshPlayButton()
        {
            // The label is PLAY when the tournament manager reports it is ready to play, and NEXT
            // otherwise.
            if (_tournamentManager.IsReadyToPlay())
            {
                _greenButtonText.text = _gameTranslator.Translate("PLAY");
            }
            else
            {
                _greenButtonText.text = _gameTranslator.Translate("NEXT");
            }
        }

        /// <summary>
        /// The popup, the report and the GameOverPopupHasBeenShown flag all happen only once per
        /// competition: the first time this is called after the tournament is lost.
        /// </summary>
        bool IsGameOver()
        {
            bool gameOver = _tournamentManager.IsGameOver();
            bool popupNotShown = !_tournamentManager.CompetitionInfo.GameOverPopupHasBeenShown;

            if (gameOver && popupNotShown)
            {
                ReportHelper.ReportGameOver(_tournamentManager.CompetitionInfo.DifficultyLevel);
                _tournamentManager.CompetitionInfo.GameOverPopupHasBeenShown = true;

                // Choosing Negative deletes the current save and loads the main menu as a single
                // scene. Any other answer just closes the popup and leaves the player here.
                Publish(new ShowPopupEvent(PopupOptions.PositiveNegative, null, "YOUR_TEAM_LOOSE_TOURNAMENT_WANT_TO_CONTINUE_AND_SEE_RESULT", result =>
                {
                    if (result.ResultType == PopupResultType.Negative)
                    {
                        _gameSaveManager.RemoveCurrentGame();
                        Publish(new SceneChangeEvent(SceneName.MainMenu, null, null, LoadSceneMode.Single, false, false));
                    }
                }));
            }

            return gameOver && popupNotShown;
        }

        /// <summary>
        /// Sets up the player's first unplayed match in the current game save, creating that save
        /// if it is missing, and then writes it.
        /// </summary>
        void CreateNewMatch()
        {
            // kind of update current game in case player closed the game in the middle of competition
            if(_gameSaveManager.CurrentGame == null)
            {
                _gameSaveManager.CreateMatchForCurrentCompetition();
            }

            GameSaveMatchData matchSaved = _gameSaveManager.CurrentGame.Value;
            int playerTeamId = _tournamentManager.CompetitionInfo.PlayerTeamId;
            TournamentMatchDaySaved matchDaySaved = _tournamentManager.GetFirstUnplayedMatch(playerTeamId);

            TournamentMatchDay matchDay = _tournamentManager.TournamentData.GetMatchById(matchDaySaved.MatchId);

            bool playerTeamIsFirst = matchDaySaved.FirstTeamId != playerTeamId;

            // When the before-match scene has left this parameter, the existing match setup is
            // kept. Otherwise the setup is rebuilt from the tournament match day and its stadium.
            if (!CoreSceneManager.ContainsParam("keyBackFromBeforeMatchScene"))
            {
                matchSaved.InitBeforeMatchSceneFromTournament(
                    matchDay.MatchId,
                    matchDaySaved.FirstTeamId,
                    matchDaySaved.SecondTeamId,
                    playerTeamId,
                    playerTeamIsFirst,
                    _tournamentManager.CompetitionInfo.CompetitionType,
                    matchDay.StadiumId,
                    1,
                    _teamsDataManager,
                    _gameSaveManager.CurrentCompetition.Value.Tournament);
            }
            // The parameter is removed on every pass, so the kept setup applies to a single return
            // only.
            CoreSceneManager.RemoveParam("keyBackFromBeforeMatchScene");
            _gameSaveManager.CurrentGame.Save();
        }

        void GoToNextScene()
        {
            Publish(new SceneChangeEvent(SceneName.BeforeMatchSummary));
        }

        /// <summary>
        /// Publishes the click sound, then goes straight to the main menu without saving anything
        /// here.
        /// </summary>
        void OnBackButtonClick()
        {
            Publish(new ButtonClickEvent(true));
            Publish(new SceneChangeEvent(SceneName.MainMenu));
        }
    }
}
