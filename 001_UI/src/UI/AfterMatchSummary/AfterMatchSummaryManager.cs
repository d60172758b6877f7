/*
 * Shows the summary screen after a match and then hands control back to the menu or the tournament
 * flow. Start first prepares the tournament manager from the save, then fills the two team panels,
 * the top bar and the match label, and reports the result to analytics. For a final stage in a CEV
 * competition it also reports the tournament place and a possible third-place achievement. The
 * current game and current competition held by the save manager are read throughout.
 * OnNextButtonClick clears the saved match and chooses the next scene.
 */
using Achievements;
using Core;
using Core.Attributes;
using Legacy.TeamsAndContenders;
using Rules;
using Saveable;
using Sounds;
using TeamsAndContenders.Single;
using Tournament;
using UI.BeforeMatchSummary;
using UnityEngine;
using UnityEngine.UI;

namespace UI.AfterMatchSummary
{
    public class AfterMatchSummaryManager : CoreBehaviour
    {
        [SerializeField] private Text _matchNameText;

        [SerializeField] private GameObject _lockObject;

        [SerializeField] private TeamPanel _teamLeft;
        [SerializeField] private TeamPanel _teamRight;

        [CoreInject] private GameSaveManager _gameSaveManager;
        [CoreInject] private GameTranslator _gameTranslator;
        [CoreInject] private Tournament.TournamentManager _tournamentManager;
        [CoreInject] private AchievementsManager _achievementsManager;

        private GameSaveMatchData MatchData => _gameSaveManager.CurrentGame.Value;

        /// <summary>
        /// Counts as a win exactly when the down team's set count is 3, so 3–1 gives true and 2–3
        /// gives false.
        /// </summary>
        private bool IsPlayerVictory => MatchData.RulesPoints.TeamDownSets == 3;
        
        private void Start()
        {
            // Runs before the report steps, which read the tournament manager's competition info
            // and final matches.
            _tournamentManager.InitForTournamentBasicData(_gameSaveManager);

            Publish(new SoundManager.PlayMusicEvent());

            InitTeams();
            InitTitleAndMatchName();

            CheckForPlayerVictoryOrDefeat();
            CheckIfRequireReportTournamentPlace();
        }

        private void InitTeams()
        {
            GameSaveTeamInfo teamDown = MatchData.TeamDownInfo;
            GameSaveTeamInfo teamUp = MatchData.TeamUpInfo;

            // The down team goes on the left and the up team on the right. Each panel is marked as
            // the player's when its team id equals the match's player team id.
            _teamLeft.SetGameSaveTeamInfo(teamDown, teamDown.Team.Id == MatchData.PlayerTeamId);
            _teamRight.SetGameSaveTeamInfo(teamUp, teamUp.Team.Id == MatchData.PlayerTeamId);
        }



        private void CheckForPlayerVictoryOrDefeat()
        {
            // Taken as an absolute value, so the margin is the same whichever side won: 3–1 and
            // 1–3 both give 2.
            int setsDiff = Mathf.Abs(MatchData.RulesPoints.TeamDownSets - MatchData.RulesPoints.TeamUpSets);
            DifficultyLevel difficultyLevel = MatchData.GameRulesInfo.DifficultyLevel;

            if (IsPlayerVictory)
            {
                Analytics.ReportHelper.ReportWonMatch(difficultyLevel, setsDiff);
            }
            else
            {
                Analytics.ReportHelper.ReportLostMatch(difficultyLevel, setsDiff);
            }
        }

        private void CheckIfRequireReportTournamentPlace()
        {
            CompetitionType competitionType = _gameSaveManager.CurrentCompetition.Value.CompetitionType;
            DifficultyLevel difficultyLevel = _gameSaveManager.CurrentCompetition.Value.DifficultyLevel;

            // Only the two CEV competition types report a tournament place. All other types skip
            // the block entirely.
            if (competitionType == CompetitionType.CEV || competitionType == CompetitionType.CEVWomen)
            {
                int stageId = _gameSaveManager.CurrentCompetition.Value.Tournament.CurrentStageId;

                TournamentStage stage = _gameSaveManager.CurrentCompetition.Value.Tournament.Tournament
                    .GetStageById(stageId);

                // Place and achievement are reported only once the current stage is in the Final
                // phase.
                if (stage.Phase == TournamentPhase.Final)
                {
                    Analytics.ReportHelper.ReportTournamentPlace(_tournamentManager, difficultyLevel);
                    ReportAchievement();
                    return;
                }
            }
        }

        public void OnStatsButtonClick()
        {
            Publish(new ButtonClickEvent());
            Publish(new SceneChangeEvent(SceneName.Stats, null));
        }

        private void InitTitleAndMatchName()
        {
            // A quick match has no stage, so the top bar shows a fixed title and the label is left
            // empty. Both top-bar callbacks lead to OnNextButtonClick.
            if (_gameSaveManager.CurrentCompetition.Value.CompetitionType == CompetitionType.QuickMatch)
            {
                Publish(new Controls.TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate("QUICK_MATCH"), false, false, OnNextButtonClick, OnNextButtonClick));
                _matchNameText.text = string.Empty;
                return;
            }

            int stageId = _gameSaveManager.CurrentCompetition.Value.Tournament.CurrentStageId;
            TournamentStage stage = _gameSaveManager.CurrentCompetition.Value.Tournament.Tournament.GetStageById(stageId);
            Publish(new Controls.TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate(stage.NameTag), false, false, OnNextButtonClick, OnNextButtonClick));
            string matchNameLabel = string.Empty;

            // Group and round phases show "GROUP" plus the group that holds this match. Phases not
            // listed leave the label empty.
            switch (stage.Phase)
            {
                case TournamentPhase.Group:
                case TournamentPhase.RoundFirst:
                case TournamentPhase.RoundSecond:
                case TournamentPhase.RoundThird:
                    matchNameLabel = _gameTranslator.Translate("GROUP") + " " +
                                     _gameSaveManager.CurrentCompetition.Value.Tournament.Tournament.FindGroupByMatchId(_gameSaveManager.CurrentGame.Value.MatchId).GroupName;
                    break;
                case TournamentPhase.Semifinals:
                    // The earlier semifinal by date is numbered 1. Any other index, including -1
                    // when the match is not found, gives 2.
                    matchNameLabel = stage.MatchesSortedByDateTime.FindIndex(m => m.MatchId == _gameSaveManager.CurrentGame.Value.MatchId) == 0
                            ? string.Format(_gameTranslator.Translate("SEMI_FINAL_COUNT"), 1)
                            : string.Format(_gameTranslator.Translate("SEMI_FINAL_COUNT"), 2);
                    break;
                case TournamentPhase.Final:
                    // In the Final stage the earliest match by date is taken as the third-place
                    // match and any later one as the final.
                    matchNameLabel = stage.MatchesSortedByDateTime.FindIndex(m => m.MatchId == _gameSaveManager.CurrentGame.Value.MatchId) == 0
                            ? _gameTranslator.Translate("3PLACEMATCH")
                            : _gameTranslator.Translate("FINAL");
                    break;
            }

            _matchNameText.text = matchNameLabel.ToUpper();
        }

        public void OnNextButtonClick()
        {
            // The lock object stays active while the save and the scene request run, and is hidden
            // again at the end.
            _lockObject.SetActive(true);

            // The saved match is removed and the competition saved before branching, so both paths
            // leave the same stored competition state.
            _gameSaveManager.RemoveSavedMatchForCurrentCompetition();

            _gameSaveManager.CurrentCompetition.Save();

            if (_gameSaveManager.CurrentCompetition.Value.CompetitionType == CompetitionType.QuickMatch)
            {
                // A quick match has no tournament to return to, so the game record is removed and
                // released, and the main menu opens.
                _gameSaveManager.RemoveCurrentGame();
                _gameSaveManager.CurrentGame = null;

                Publish(new SceneChangeEvent(SceneName.MainMenu, null));
            }
            else
            {
                // Runs before the next scene is chosen and before CurrentGame is cleared, because
                // it reads the competition's current stage.
                RemoveTournamentIfRequire();

                SceneName returnSceneName = _tournamentManager.GetNextSceneName();

                Publish(new SceneChangeEvent(returnSceneName, null));

                _gameSaveManager.CurrentGame = null;
            }

            _lockObject.SetActive(false);
        }

        private void RemoveTournamentIfRequire()
        {
            // Returns early when there is no competition or it is a quick match, since neither has
            // tournament stages.
            if (_gameSaveManager.CurrentCompetition?.Value == null ||
                _gameSaveManager.CurrentCompetition.Value.CompetitionType == CompetitionType.QuickMatch)
                return;


            TournamentMatchDaySaved finalMatch = _tournamentManager.FinalMatch;

            int stageId = _gameSaveManager.CurrentCompetition.Value.Tournament.CurrentStageId;

            TournamentStage stage = _gameSaveManager.CurrentCompetition.Value.Tournament.Tournament
                    .GetStageById(stageId);

            if (stage.Phase == TournamentPhase.Final)
            {
                int playerTeamId = _gameSaveManager.CurrentCompetition.Value.PlayerTeamId;

                // The current game is removed only when the player's team took part in the final
                // match and did not win it. Winners and teams outside that match keep it.
                if (finalMatch.IsTeamInvolved(playerTeamId))
                {
                    if (!finalMatch.IsTheWinner(playerTeamId))
                    {
                        _gameSaveManager.RemoveCurrentGame();
                    }
                }
            }
        }

        private void ReportAchievement()
        {
            // Nothing is granted once the tournament manager reports the game as over.
            if (_tournamentManager.IsGameOver())
                return;

            int playerTeamId = _tournamentManager.CompetitionInfo.PlayerTeamId;
            DifficultyLevel difficultyLevel = _tournamentManager.CompetitionInfo.DifficultyLevel;

            TournamentMatchDaySaved thirdPlaceMatch = _tournamentManager.ThirdPlaceMatch;

            // All three conditions must hold: the player's team is in the third-place match, the
            // match is completed, and that team won it.
            bool isPlayerWin = thirdPlaceMatch.IsTeamInvolved(playerTeamId) &&
                               thirdPlaceMatch.MatchCompleted &&
                               thirdPlaceMatch.IsTheWinner(playerTeamId);

            if (isPlayerWin)
            {
                // Place 3 is fixed here. The gender comes from the player's team in the
                // tournament's team data.
                var achievementInfo = AchievementInfo.CreateChampionshipPlace(_tournamentManager.CompetitionInfo.CompetitionType, difficultyLevel, 3, _tournamentManager.TeamsDataManager.GetTeam(playerTeamId).GenderType);
                _achievementsManager.OnAchievementEvent(achievementInfo);
            }
        }
    }
}
