/*
 * Drives the tournament match-list scene. On Start it labels the green button PLAY or NEXT and
 * sets the top bar title to the translated current stage name, with play and back actions. It then
 * either shows the one-time game-over popup or, when that popup is not shown, checks for the
 * quarterfinal achievement. The play action takes one of three paths: advance to the player's
 * closest match and reload the list, prepare the player's next match and open the pre-match
 * summary, or fill the next stage with teams and open its scene. State lives in the injected
 * tournament and save managers.
 */
using Achievements;
using Analytics;
using Core;
using Core.Attributes;
using UI.Controls;
using UI.Popups;
using UnityEngine;
using Rules;
using Saveable;
using Tournament;
using TeamsAndContenders;
using UnityEngine.UI;

namespace UI.MatchList
{
    [RequireComponent(typeof(MatchListManager))]
    public class MatchListSceneManager : CoreBehaviour
    {
        [SerializeField] private GameObject _globalLock;
        [SerializeField] private MatchListManager _matchListManager;
        [SerializeField] private Text _greenButtonText;

        [CoreInject]
        private TournamentManager _tournamentManager;

        [CoreInject]
        private GameSaveManager _gameSaveManager;

        [CoreInject]
        private TeamsDataManager _teamsDataManager;

        [CoreInject]
        private GameTranslator _gameTranslator;

        [CoreInject]
        private AchievementsManager _achievementsManager;

        private void Start()
        {
            RefreshPlayButton();
            SetTitle();

            // The achievement check is skipped only on the Start that shows the game-over popup.
            if (!CheckGameOver())
            {
                AddAchievement();
            }
        }

        private void SetTitle()
        {
            int currentStageId = _gameSaveManager.CurrentCompetition.Value.Tournament.CurrentStageId;
            TournamentStage currentStage =
                _gameSaveManager.CurrentCompetition.Value.Tournament.Tournament.GetStageById(currentStageId);

            var title = _gameTranslator.Translate(currentStage.NameTag);
            Publish(new TopBarViewModel.ReloadTopBarEvent(title, greenButtonAction: OnPlayButtonClick,
                backButtonAction: OnBackButtonClick));
        }

        private void AddAchievement()
        {
            TournamentStageSaved saved = _tournamentManager.TournamentSaved.GetCurrentStage();
            // Only the Quarterfinals phase can award this achievement; any other stage returns at
            // once.
            if (_tournamentManager.TournamentData.GetStageById(saved.StageId).Phase !=
                TournamentPhase.Quarterfinals)
            {
                return;
            }

            var playerId = _tournamentManager.CompetitionInfo.PlayerTeamId;
            // The player reached the quarterfinals if any match of the stage involves their team.
            if (saved.GetAllMatchesInStage().Find(x => x.IsTeamInvolved(playerId)) != null)
            {
                var difficulty = _tournamentManager.CompetitionInfo.DifficultyLevel;
                var achievement = AchievementInfo.CreatePromotionToQuarterFinal(
                    _tournamentManager.CompetitionInfo.CompetitionType,
                    difficulty, 
                    _tournamentManager.TeamsDataManager.GetTeam(playerId).GenderType);
                _achievementsManager.OnAchievementEvent(achievement);
            }
        }

        private bool CheckGameOver()
        {
            var isGameOver = _tournamentManager.IsGameOver();
            // The flag lives on CompetitionInfo and is set before the popup is published, so later
            // Starts of this scene skip the popup.
            var havePopupToBeShown =
                !_tournamentManager.CompetitionInfo.GameOverPopupHasBeenShown;

            if (isGameOver && havePopupToBeShown)
            {
                ReportHelper.ReportGameOver(_tournamentManager.CompetitionInfo.DifficultyLevel);
                _tournamentManager.CompetitionInfo.GameOverPopupHasBeenShown = true;

                Publish(new ShowPopupEvent(PopupOptions.PositiveNegative, 
                    messageKey: "YOUR_TEAM_LOOSE_TOURNAMENT_WANT_TO_CONTINUE_AND_SEE_RESULT", buttonPressCallBack:
                    result =>
                    {
                        // Only a Negative answer removes the current game and goes to the main
                        // menu; any other answer leaves the player on the list to watch the
                        // results.
                        if (result.ResultType == PopupResultType.Negative)
                        {
                            _gameSaveManager.RemoveCurrentGame();
                            Publish(new SceneChangeEvent(
                                SceneName.MainMenu));
                        }
                    }));
            }

            // True only when the popup was published during this call.
            return isGameOver && havePopupToBeShown;
        }

        private void OnPlayButtonClick()
        {
            TournamentStageSaved saved = _tournamentManager.TournamentSaved.GetCurrentStage();
            // Three paths. If the stage is incomplete and the proceed call finds unplayed matches,
            // the list is reloaded and saved. If it finds none and the stage is still incomplete,
            // the player's match is started. Otherwise, including a stage completed by the proceed
            // call, control falls through to opening the next stage.
            if (!saved.CheckIfStageCompleted())
            {
                var firstUnplayedMatches = _tournamentManager.ProceedToClosestPlayerMatch();
                if (firstUnplayedMatches.Count == 0)
                {
                    // Re-checked after ProceedToClosestPlayerMatch; if the stage is now complete,
                    // control falls through to opening the next stage.
                    if (!saved.CheckIfStageCompleted())
                    {
                        // Raised before the scene change so the screen takes no further input
                        // while the next scene loads.
                        _globalLock.SetActive(true);
                        CreateNewMatch();
                        GoToNextScene();
                        return;
                    }
                }
                else
                {
                    _matchListManager.ReloadTableData(firstUnplayedMatches);
                    _gameSaveManager.CurrentCompetition.Save();
                    RefreshPlayButton();
                    return;
                }
            }

            //open next stage
            _globalLock.SetActive(true);
            // The next stage is looked up from the current stage id and given its teams before the
            // scene change publishes.
            var nextStageId = _tournamentManager.TournamentData.GetNextStageId(saved.StageId);
            _tournamentManager.FillWithTeamsForNextStage(nextStageId);
            
            Publish(new SceneChangeEvent(_tournamentManager.GetNextSceneName()));
        }

        private void RefreshPlayButton()
        {
            // PLAY when the tournament manager reports a playable match, NEXT otherwise; it is
            // re-run after each list reload.
            if (_tournamentManager.IsReadyToPlay())
            {
                _greenButtonText.text = _gameTranslator.Translate("PLAY");
            }
            else
            {
                _greenButtonText.text = _gameTranslator.Translate("NEXT");
            }
        }

        private void CreateNewMatch()
        {
            // A match is created only when there is no current game, so a game left from an
            // earlier visit is reused.
            if (_gameSaveManager.CurrentGame == null)
            {
                _gameSaveManager.CreateMatchForCurrentCompetition();
            }

            var newGame = _gameSaveManager.CurrentGame.Value;

            int currentPlayerTeamId = _tournamentManager.CompetitionInfo.PlayerTeamId;
            var matchToPlay = _tournamentManager.GetFirstUnplayedMatch(currentPlayerTeamId);
            var playedMatchInfo = _tournamentManager.TournamentData.GetMatchById(matchToPlay.MatchId);
            var selectableTeamId = matchToPlay.FirstTeamId;
            // True when the player is the second team, e.g. first team 5 with player 7 gives true,
            // and first team 7 gives false.
            var playerIdTop = selectableTeamId != currentPlayerTeamId;
            var competitionType = _tournamentManager.CompetitionInfo.CompetitionType;
            
            // When the scene was re-entered by going back from the before-match scene, the
            // existing game keeps its setup. The parameter is removed either way, so the next
            // fresh entry initialises again.
            if (!CoreSceneManager.ContainsParam("keyBackFromBeforeMatchScene"))
            {
                newGame.InitBeforeMatchSceneFromTournament(playedMatchInfo.MatchId,
                    matchToPlay.FirstTeamId,
                    matchToPlay.SecondTeamId, currentPlayerTeamId, playerIdTop, competitionType, playedMatchInfo.StadiumId,
                    1, _teamsDataManager, _gameSaveManager.CurrentCompetition.Value.Tournament);
            }
            
            CoreSceneManager.RemoveParam("keyBackFromBeforeMatchScene");
            // Saved on both paths, so the pre-match summary reads a persisted game.
            _gameSaveManager.CurrentGame.Save();
        }

        private void GoToNextScene()
        {
            Publish(new SceneChangeEvent(SceneName.BeforeMatchSummary));
        }

        private void OnBackButtonClick()
        {
            Publish(new Sounds.ButtonClickEvent());
            Publish(new SceneChangeEvent(SceneName.MainMenu));
        }
    }
}
