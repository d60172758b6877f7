/*
 * Backs the pre-match screen. Initialize fills the two team panels, publishes the top bar, builds
 * the match label, sets the scene to return to, reapplies the last effect, and finally raises the
 * label change. The play button reports the match start and shows the loading panel. It then plays
 * the tournament's parallel matches, copies competition data into the game, saves both records and
 * loads the Game scene. Quick-match types skip every tournament-specific step.
 */
using System;
using Core;
using Core.InternalCommunication;
using Rules;
using Saveable;
using Sounds;
using TeamsAndContenders.Single;
using Tournament;

namespace UI.BeforeMatchSummary
{
    [Core.Attributes.CoreRegister]
    public class BeforeMatchViewModel : MVVM.ViewModelBase
    {
        private readonly GameSaveManager _gameSaveManager;
        private readonly GameTranslator _gameTranslator;
        private readonly TournamentManager _tournamentManager;


        /// <summary>
        /// Listeners see new values only when FireOnPropertyChanged is raised. For the label that
        /// happens in Refresh, and for the loading flag in OnPlayButtonClick.
        /// </summary>
        private string _matchNameLabel { get; set; }
        private bool _loadingPanelVisibility { get; set; }

        public BeforeMatchViewModel(GameSaveManager gameSaveManager, GameTranslator gameTranslator, TournamentManager tournamentManager)
        {
            _gameSaveManager = gameSaveManager;
            _gameTranslator = gameTranslator;
            _tournamentManager = tournamentManager;
        }

        /// <summary>
        /// InitTitleAndMatchName must run before Refresh so that the label notification carries the
        /// computed text.
        /// </summary>
        internal void Initialize(TeamPanel leftTeam, TeamPanel rightTeam)
        {
            InitTeams(leftTeam, rightTeam);

            InitTitleAndMatchName();

            SetCorrectLastScene();

            InitEffect();

            Refresh();
        }

        private void InitTeams(TeamPanel leftTeam, TeamPanel rightTeam)
        {
            GameSaveMatchData matchData = _gameSaveManager.CurrentGame.Value;

            GameSaveTeamInfo teamUp = matchData.TeamUpInfo;
            GameSaveTeamInfo teamDown = matchData.TeamDownInfo;

            // A failure while filling the panels is logged instead of thrown. The log lists both
            // team ids and the team count, which is 0 when the list is null. The screen then
            // continues with the panels possibly unset.
            try
            {
                // Here the up team goes on the left. Each side is marked as the player's by
                // comparing its Id with the match's player team id.
                leftTeam.SetGameSaveTeamInfo(teamUp, teamUp.Id == matchData.PlayerTeamId);
                rightTeam.SetGameSaveTeamInfo(teamDown, teamDown.Id == matchData.PlayerTeamId);
            }
            catch (Exception)
            {
                Development.Logging.CoreLogger.Log(this, $"Down team id: {matchData.TeamDownId}\n Up team id: {matchData.TeamUpId} \n Pr_Teams count: {matchData.Teams?.Count ?? 0}",
                    Development.Logging.LogLevel.Error);
            }
        }

        private void InitEffect()
        {
            // Reapplies the last stored effect, with its last state, to the current save.
            int effectId = global::Effects.GameEffects.GetLastEffectId(_gameSaveManager);
            global::Effects.GameEffects
                .SetEffect(_gameSaveManager, effectId, global::Effects.GameEffects.LastEffectState);
        }

        public void OnPlayButtonClick()
        {
            Analytics.ReportHelper.ReportTournamentMatchStarted(_gameSaveManager, _tournamentManager);

            // The loading panel is shown before the slower steps that follow.
            _loadingPanelVisibility = true;
            FireOnPropertyChanged(() => _loadingPanelVisibility);

            // Runs before the competition data is copied into the game and before either record is
            // saved.
            PlayOtherMatchIfRequired();

            CoreGameEventsManager.Publish(this, new SoundManager.PlayMatchMusicEvent());

            // Both records are saved only after the game has taken data from the competition, and
            // before the scene changes.
            _gameSaveManager.CurrentGame.Value.FillDataFromCompetition(_gameSaveManager.CurrentCompetition.Value);

            _gameSaveManager.CurrentCompetition.Save();
            _gameSaveManager.CurrentGame.Save();

            CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.Game, null));
        }

        public override void Refresh()
        {
            base.Refresh();
            FireOnPropertyChanged(() => _matchNameLabel);
        }

        private void PlayOtherMatchIfRequired()
        {
            // Both quick-match types have no tournament, so there are no other matches to play.
            if (_gameSaveManager.CurrentCompetition.Value.CompetitionType == CompetitionType.QuickMatch ||
                _gameSaveManager.CurrentCompetition.Value.CompetitionType == CompetitionType.QuickMatchMultiplayer)
                return;

            _tournamentManager.PlayOtherMatchInTheSameTime();
        }

        private void InitTitleAndMatchName()
        {
            if (_gameSaveManager.CurrentCompetition.Value.CompetitionType == CompetitionType.QuickMatch ||
                _gameSaveManager.CurrentCompetition.Value.CompetitionType ==
                CompetitionType.QuickMatchMultiplayer)
            {
                // The quick-match bar gets the play callback and no back callback.
                CoreGameEventsManager.Publish(this,
                    new Controls.TopBarViewModel.ReloadTopBarEvent(
                        _gameTranslator.Translate("QUICK_MATCH"), true, true,
                        OnPlayButtonClick, null));
                _matchNameLabel = "";
                return;
            }

            // Prepares the tournament manager from the save before the stage is read.
            _tournamentManager.InitForTournamentBasicData(_gameSaveManager);

            int stageId = _gameSaveManager.CurrentCompetition.Value.Tournament.CurrentStageId;
            TournamentStage stage = _gameSaveManager.CurrentCompetition.Value.Tournament.Tournament.GetStageById(stageId);


            // Tournament matches get the stage's translated title. Play and back are wired to this
            // view model's handlers.
            CoreGameEventsManager.Publish(this,
                new Controls.TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate(stage.NameTag), true, false,
                    OnPlayButtonClick, OnBackButtonClick));
            string matchNameLabel = "";
            switch (stage.Phase)
            {
                case TournamentPhase.Group:
                case TournamentPhase.RoundFirst:
                case TournamentPhase.RoundSecond:
                case TournamentPhase.RoundThird:
                    matchNameLabel = _gameTranslator.Translate("GROUP") + " " +
                                     _gameSaveManager.CurrentCompetition.Value.Tournament.Tournament
                                         .FindGroupByMatchId(_gameSaveManager.CurrentGame.Value.MatchId).GroupName;
                    break;
                case TournamentPhase.Semifinals:
                    // The earliest semifinal by date becomes 1. Any other index, including -1 when
                    // the match is not found, becomes 2.
                    int matchIndex =
                        stage.MatchesSortedByDateTime.FindIndex(vrlMatch =>
                            vrlMatch.MatchId == _gameSaveManager.CurrentGame.Value.MatchId) == 0
                            ? 1
                            : 2;
                    matchNameLabel = string.Format(_gameTranslator.Translate("SEMI_FINAL_COUNT", matchIndex));
                    break;
                case TournamentPhase.Final:
                    // In the Final stage the first match by date is labelled as the third-place
                    // match and any other as the final.
                    matchNameLabel =
                        stage.MatchesSortedByDateTime.FindIndex(match =>
                            match.MatchId == _gameSaveManager.CurrentGame.Value.MatchId) == 0
                            ? _gameTranslator.Translate("3PLACEMATCH")
                            : _gameTranslator.Translate("FINAL");
                    break;
            }

            _matchNameLabel = matchNameLabel.ToUpper();
        }

        private void OnBackButtonClick()
        {
            CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.Back, null));
        }

        /// <summary>
        /// Chooses the scene reached from this screen by going back, based on competition type and
        /// stage phase.
        /// </summary>
        private void SetCorrectLastScene()
        {
            var competitionType = _gameSaveManager.CurrentCompetition.Value.CompetitionType;

            if (competitionType == CompetitionType.QuickMatch || competitionType == CompetitionType.QuickMatchMultiplayer)
            {
                return;
            }

            // Achievements marks "no mapping". LastSceneName is changed only when a mapping
            // returns another scene, so types not listed in the switch keep the existing value.
            SceneName returnScene = SceneName.Achievements;
            int stageId = _gameSaveManager.CurrentCompetition.Value.Tournament.CurrentStageId;
            TournamentStage stage = _gameSaveManager.CurrentCompetition.Value.Tournament.Tournament.GetStageById(stageId);

            switch (competitionType)
            {
                case CompetitionType.CEV:
                    returnScene = stage.Phase.GetLastSceneNameForCEV();
                    break;
                case CompetitionType.CEVWomen:
                    returnScene = stage.Phase.GetLastSceneNameForCEVWomen();
                    break;
                case CompetitionType.NationsCup:
                    returnScene = stage.Phase.GetLastSceneNameForNationsCup();
                    break;
                case CompetitionType.WorldChampionship2018:
                    returnScene = stage.Phase.GetLastSceneNameForWorldChampionship2018();
                    break;
            }

            if (returnScene != SceneName.Achievements)
                CoreSceneManager.LastSceneName = returnScene;
        }

        /// <summary>
        /// Publishes a click event with its flag set, then requests the Training scene.
        /// </summary>
        private void OnTrainingButtonClick()
        {
            CoreGameEventsManager.Publish(this, new ButtonClickEvent(true));
            CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.Training, null));
        }

        /// <summary>
        /// Publishes a click event with its flag set, then requests the starting line-up scene.
        /// </summary>
        private void OnChooseCompositionClick()
        {
            CoreGameEventsManager.Publish(this, new ButtonClickEvent(true));
            CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.StartingLineUp, null));
        }
    }
}
