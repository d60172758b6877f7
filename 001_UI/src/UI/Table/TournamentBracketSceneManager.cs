/*
 * Runs the tournament bracket screen: it sets up the bracket view and decides what the single
 * green button does. It reports progress through achievements and a cup image whose alpha grows
 * with the stage index. OnAwake initializes the bracket and, unless the game-over popup is shown,
 * sends the achievement for the current phase; Start then labels the button, titles the top bar
 * and scrolls to the first unplayed match. Each press either advances simulated matches within a
 * stage, opens the player's next match, moves to the next stage, or ends the tournament, saving
 * competition state along the way.
 */
using System.Collections.Generic;
using Achievements;
using Analytics;
using Core;
using Core.Attributes;
using Saveable;
using Sounds;
using Tournament;
using UI.Controls;
using UI.Popups;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UI.Table
{
    using Achievements = global::Achievements;
    [RequireComponent(typeof(TournamentBracketManager))]
    public class TournamentBracketSceneManager : CoreBehaviour
    {
        [SerializeField] private GameObject _globalLock;
        [SerializeField] private Image _cupOn;
        [SerializeField] private Text _greenButtonText;

        [Get] private TournamentBracketManager _bracketManager;
        [CoreInject] private TournamentManager _tournamentManager;
        [CoreInject] private GameSaveManager _gameSaveManager;
        [CoreInject] private TeamsDataManager _teamsDataManager;
        [CoreInject] private GameTranslator _gameTranslator;
        [CoreInject] private Achievements.AchievementsManager _achievementsManager;

        protected override void OnAwake()
        {
            base.OnAwake();

            // The bracket is initialised before the game-over check, and Start relies on it when
            // scrolling to the first unplayed match.
            _bracketManager.InitBracket(_tournamentManager);
            // When the game-over popup appears for the first time no achievement is sent. On a
            // later visit the popup is already marked as shown, CheckGameOver returns false, and
            // the achievement is sent.
            if (!CheckGameOver())
            {
                AddAchievement();
            }
        }

        private void Start()
        {
            RefreshPlayButton();
            SetToolbarTitle();
            _bracketManager.ScrollToFirstUnplayedMatch(true);
            SetCupAlphaByCurrentPhase();
        }

        private void SetToolbarTitle()
        {
            // The title comes from the translated NameTag of the stage whose id is saved as
            // current; the play handler is passed to the top bar as well.
            int currentStageId = _gameSaveManager.CurrentCompetition.Value.Tournament.CurrentStageId;
            var stage = _gameSaveManager.CurrentCompetition.Value.Tournament.Tournament.GetStageById(currentStageId);

            this.Publish(new Controls.TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate(stage.NameTag), true, true, OnPlayButtonClick));
        }

        /// <summary>
        /// Returns true only on the first call that finds the game over: it reports it, sets
        /// GameOverPopupHasBeenShown and publishes a positive/negative popup. Later calls return
        /// false even while the game stays over.
        /// </summary>
        private bool CheckGameOver()
        {
            bool isGameOver = _tournamentManager.IsGameOver();
            bool show = !_tournamentManager.CompetitionInfo.GameOverPopupHasBeenShown;

            if (isGameOver && show)
            {
                ReportHelper.ReportGameOver(_tournamentManager.CompetitionInfo.DifficultyLevel);
                _tournamentManager.CompetitionInfo.GameOverPopupHasBeenShown = true;
                this.Publish(new ShowPopupEvent(PopupOptions.PositiveNegative, null, "YOUR_TEAM_LOOSE_TOURNAMENT_WANT_TO_CONTINUE_AND_SEE_RESULT", OnGameOverPopupResult));
            }

            return isGameOver && show;
        }

        /// <summary>
        /// A negative answer deletes the saved game and returns to the main menu; any other result
        /// changes nothing here.
        /// </summary>
        private void OnGameOverPopupResult(PopupResult result)
        {
            if (result.ResultType == PopupResultType.Negative)
            {
                _gameSaveManager.RemoveCurrentGame();
                this.Publish(new SceneChangeEvent(SceneName.MainMenu));
            }
        }

        //Achievements
        private void AddAchievement()
        {
            // Picks the achievement by the phase of the saved current stage. Quarterfinal and
            // semifinal also need the player's team in one of that stage's matches, and phases
            // other than these three send nothing.
            TournamentStageSaved currentStageSaved = _tournamentManager.TournamentSaved.GetCurrentStage();

            TournamentPhase phase = _tournamentManager.TournamentData.GetStageById(currentStageSaved.StageId).Phase;
            switch (phase)
            {
                case TournamentPhase.Quarterfinals:
                    AddAchievementPromotionToQuarterFinal(currentStageSaved);
                    break;
                case TournamentPhase.Semifinals:
                    AddAchievementPromotionToSemiFinal(currentStageSaved);
                    break;
                case TournamentPhase.Final:
                    AddAchievementPromotionToFinal();
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Used after simulated matches within a stage: if the tournament is not over and the
        /// current stage is the final, it tries the promotion-to-final achievement, whose own
        /// checks decide whether it is sent.
        /// </summary>
        private void CheckAddAchievementPromotionToFinal()
        {
            if (_tournamentManager.IsGameOver())
                return;

            TournamentStageSaved currentStageSaved = _tournamentManager.TournamentSaved.GetCurrentStage();
            if (_tournamentManager.TournamentData.GetStageById(currentStageSaved.StageId).Phase == TournamentPhase.Final)
                AddAchievementPromotionToFinal();
        }

        private void AddAchievementPromotionToQuarterFinal(TournamentStageSaved currentStageSaved)
        {
            int playerId = _tournamentManager.CompetitionInfo.PlayerTeamId;
            // Find returns null when no match in the stage involves the player's team, and then no
            // promotion achievement is sent.
            if (currentStageSaved.GetAllMatchesInStage().Find(x => x.IsTeamInvolved(playerId)) != null)
            {
                TeamsAndContenders.Single.DifficultyLevel difficultyLevel = _tournamentManager.CompetitionInfo.DifficultyLevel;
                Achievements.AchievementInfo achievementInfo = Achievements.AchievementInfo.CreatePromotionToQuarterFinal(
                    _tournamentManager.CompetitionInfo.CompetitionType,
                    difficultyLevel,
                    _tournamentManager.TeamsDataManager.GetTeam(playerId).GenderType);
                _achievementsManager.OnAchievementEvent(achievementInfo);
            }
        }

        private void AddAchievementPromotionToSemiFinal(TournamentStageSaved currentStageSaved)
        {
            int playerId = _tournamentManager.CompetitionInfo.PlayerTeamId;
            if (currentStageSaved.GetAllMatchesInStage().Find(x => x.IsTeamInvolved(playerId)) != null)
            {
                TeamsAndContenders.Single.DifficultyLevel difficultyLevel = _tournamentManager.CompetitionInfo.DifficultyLevel;
                Achievements.AchievementInfo achievementInfo = Achievements.AchievementInfo.CreatePromotionToSemiFinal(
                    _tournamentManager.CompetitionInfo.CompetitionType,
                    difficultyLevel,
                    _tournamentManager.TeamsDataManager.GetTeam(playerId).GenderType);
                _achievementsManager.OnAchievementEvent(achievementInfo);
            }
        }

        private void AddAchievementPromotionToFinal()
        {
            int playerId = _tournamentManager.CompetitionInfo.PlayerTeamId;
            TournamentMatchDaySaved finalMatch = _tournamentManager.FinalMatch;

            // Sent only when the player's team is in the final and the first unplayed match
            // returned for -1 is the final itself.
            if (finalMatch.IsTeamInvolved(playerId) && _tournamentManager.GetFirstUnplayedMatch(-1).MatchId == finalMatch.MatchId)
            {
                TeamsAndContenders.Single.DifficultyLevel difficultyLevel = _tournamentManager.CompetitionInfo.DifficultyLevel;
                Achievements.AchievementInfo achievementInfo = Achievements.AchievementInfo.CreatePromotionToFinal(
                    _tournamentManager.CompetitionInfo.CompetitionType,
                    difficultyLevel,
                    _tournamentManager.TeamsDataManager.GetTeam(playerId).GenderType);
                _achievementsManager.OnAchievementEvent(achievementInfo);
            }
        }

        /// <summary>
        /// Step order matters here. An unfinished stage first simulates bot matches up to the
        /// player's next match. If none is returned and the stage is still open, the player's match
        /// is prepared and the scene changes; if some are returned, the view and save are refreshed
        /// and the method stops. Only a stage that is complete, at entry or after the simulation,
        /// falls through to stage advancement below.
        /// </summary>
        public void OnPlayButtonClick()
        {
            TournamentStageSaved currentStage = _tournamentManager.TournamentSaved.GetCurrentStage();

            if (!currentStage.CheckIfStageCompleted())
            {
                //Play bot matches and proced until closest player match
                List<TournamentMatchDaySaved> playerMatches = _tournamentManager.ProceedToClosestPlayerMatch();

                //If no play matches are left we move to next stage
                //Of course if we are not on last match of the tournament
                if (playerMatches.Count == 0)
                {
                    // Re-checked because ProceedToClosestPlayerMatch may have finished the stage;
                    // a stage that closed here continues to the next-stage logic instead of
                    // opening a match.
                    if (!currentStage.CheckIfStageCompleted())
                    {
                        LockClick();

                        //Current pair teams will be created and saved in singleton
                        CreateNewMatch();
                        GoToNextScene();
                        return;
                    }
                }
                //Setup new match data and refresh bracket view
                else
                {
                    _bracketManager.RealoadMatches(playerMatches);

                    _gameSaveManager.CurrentCompetition.Save();
                    RefreshPlayButton();

                    CheckAddAchievementPromotionToFinal();

                    return;
                }
            }

            //Show next stage
            int nextStageId = _tournamentManager.TournamentData.GetNextStageId(currentStage.StageId);
            //If there is no next stage, finish game
            if (nextStageId == -1)
            {
                //Finish game
                _gameSaveManager.RemoveCurrentGame();

                // The save is removed before the next scene name is read; GetNextSceneName decides
                // where a finished tournament leads.
                SceneName name =_tournamentManager.GetNextSceneName();

                this.Publish(new SceneChangeEvent(name));
                return;
            }

            // Fills the next stage with teams, then rebuilds the bracket, button label and title
            // from the new current stage. The cup and phase achievement are updated only when no
            // first-time game-over popup is raised.
            _tournamentManager.FillWithTeamsForNextStage(nextStageId);

            _bracketManager.ReloadBracket();
            _bracketManager.ScrollToFirstUnplayedMatch(false);
            RefreshPlayButton();
            SetToolbarTitle();
            if (!CheckGameOver())
            {
                SetCupAlphaByCurrentPhase();
                AddAchievement();
            }
        }

        private void RefreshPlayButton()
        {
            // The label reads PLAY when IsReadyToPlay is true and NEXT otherwise, both translated.
            _greenButtonText.text = _tournamentManager.IsReadyToPlay() ? _gameTranslator.Translate("PLAY") : _gameTranslator.Translate("NEXT");
        }

        /// <summary>
        /// A match save is created only when none exists. Before-match data is initialised from the
        /// player's first unplayed match unless the scene was entered with
        /// keyBackFromBeforeMatchScene, in which case the existing data is kept. That parameter is
        /// removed either way and the match save is written.
        /// </summary>
        private void CreateNewMatch()
        {
            //Create match data
            if (_gameSaveManager.CurrentGame == null)
                _gameSaveManager.CreateMatchForCurrentCompetition();

            GameSaveMatchData gameSaveMatchData = _gameSaveManager.CurrentGame.Value;
            int playerTeamId = _tournamentManager.CompetitionInfo.PlayerTeamId;
            TournamentMatchDaySaved matchDaySaved = _tournamentManager.GetFirstUnplayedMatch(playerTeamId);
            TournamentMatchDay matchDay = _tournamentManager.TournamentData.GetMatchById(matchDaySaved.MatchId);
            // True when the saved match lists the other team first, i.e. the player's team is not
            // FirstTeamId.
            bool playerTeamIdFirst = matchDaySaved.FirstTeamId != playerTeamId;
            Rules.CompetitionType competitionType = _tournamentManager.CompetitionInfo.CompetitionType;

            if (!CoreSceneManager.ContainsParam("keyBackFromBeforeMatchScene"))
                gameSaveMatchData.InitBeforeMatchSceneFromTournament(matchDay.MatchId, matchDaySaved.FirstTeamId, matchDaySaved.SecondTeamId,
                    playerTeamId, playerTeamIdFirst, competitionType,
                    matchDay.StadiumId,
                    1,
                    _teamsDataManager,
                    _gameSaveManager.CurrentCompetition.Value.Tournament);
            CoreSceneManager.RemoveParam("keyBackFromBeforeMatchScene");
            _gameSaveManager.CurrentGame.Save();
        }

        private void GoToNextScene()
        {
            this.Publish(new SceneChangeEvent(SceneName.BeforeMatchSummary));
        }

        private void LockClick()
        {
            _globalLock.SetActive(true);
        }

        /// <summary>
        /// Alpha is the current stage index divided by stage count minus one, with the divisor at
        /// least 1. With 4 stages, index 2 gives 2 / 3 ≈ 0.67 and the last stage gives 1; a single
        /// stage gives 0.
        /// </summary>
        private void SetCupAlphaByCurrentPhase()
        {
            TournamentStageSaved currentStage = _tournamentManager.TournamentSaved.GetCurrentStage();
            int maxStagesCount = Mathf.Max(_tournamentManager.TournamentSaved.TournamentStagesCount - 1, 1);
            float progress = _tournamentManager.TournamentSaved.Stages.IndexOf(currentStage) / (float)maxStagesCount;

            Color color = _cupOn.color;
            color.a = progress;
            _cupOn.color = color;
        }
    }
}
