/*
 * Drives team selection for the current competition. View Start calls AfterBinding, which runs
 * ReloadStartPositions: it sets the top bar title and moves the scroll either to the first element
 * (player's team) or to the next element (opponent, with a one-time hint popup). A
 * TeamChooseEvent, or the delayed ChooseTeam coroutine after a team unlock, records the pick. In
 * quick match the first pick stores the player team and reloads for an opponent pick; the second
 * pick builds the match, saves and loads the next scene. Other competitions store the player team,
 * then either ask whether to use official or random teams or go straight to preparing the
 * tournament.
 */
using System;
using System.Collections;
using System.Linq;
using Achievements;
using Analytics;
using Core;
using Core.Attributes;
using Core.Collections;
using Core.InternalCommunication;
using Development.Logging;
using MVVM;
using Rules;
using Saveable;
using Sounds;
using UI.Controls;
using UI.Popups;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UI.SelectTeam
{
    [CoreRegister]
    public class SelectTeamViewModel : ViewModelBase
    {
        /// <summary>
        /// PlayerPrefs key; a stored value of 1 means the opponent hint popup is never shown again.
        /// </summary>
        private const string SHOW_CHOOSE_OPPONENT_DIALOG_KEY = "keySelectOpponentDialogPopup";

        private TeamInfo _currentTeam;
        private readonly GameSaveManager _gameSaveManager;
        private readonly Tournament.TournamentManager _tournamentManager;
        private readonly GameTranslator _gameTranslator;
        private readonly Ads.AdsManager _adsManager;
        private readonly VirtualStoreAssets _virtualStoreAssets;
        private readonly AchievementsManager _achievementsManager;
        private readonly CoreMainThreadActionsQueue _coreMainThreadActionsQueue;
        private readonly TeamsDataManager _teamsDataManager;

        /// <summary>
        /// Mutes the click sound on the first OnTeamChanged, which comes from the scroll being
        /// positioned by code rather than by the user; it is set back to true each time the scroll
        /// moves to the opponent pick.
        /// </summary>
        private bool _muteSoundFirstCall = true;

        //Binded
        private bool _lock { get; set; }

        /// <summary>
        /// Bound to the view; each assignment is followed by FireOnPropertyChanged, and the view's
        /// setter performs the scroll.
        /// </summary>
        private bool _setNextHorizontalScrollElement { get; set; }

        /// <summary>
        /// Bound to the view and holds the id of the team whose padlock should disappear.
        /// </summary>
        private int _setPadlockInvisibleWithAnim { get; set; }

        public SelectTeamViewModel(
            GameSaveManager gameSaveManager,
            Tournament.TournamentManager tournamentManager,
            VirtualStoreAssets virtualStoreAssets,
            AchievementsManager achievementsManager,
            GameTranslator gameTranslator,
            CoreMainThreadActionsQueue coreMainThreadActionsQueue,
            Ads.AdsManager adsManager,
            TeamsDataManager teamsDataManager)
        {
            // Assignment failures are logged and construction continues, so any field after the
            // failing step stays null.
            try
            {
                _teamsDataManager = teamsDataManager;
                _adsManager = adsManager;
                _coreMainThreadActionsQueue = coreMainThreadActionsQueue;
                _achievementsManager = achievementsManager;
                _gameSaveManager = gameSaveManager;
                _tournamentManager = tournamentManager;
                _gameTranslator = gameTranslator;
                _virtualStoreAssets = virtualStoreAssets;
            }
            catch (Exception ex)
            {
                CoreLogger.Log(this, $"Exception occur during constructing SelectTeamViewModel. \n{ex}.",
                    LogLevel.Error);
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // Reports a check-teams achievement that carries the competition type and the number
            // of store teams that are not locked.
            AchievementInfo achievementInfo = AchievementInfo.CreateCheckTeams(
                _gameSaveManager.CurrentCompetition.Value.CompetitionType,
                _virtualStoreAssets.Teams.Count(t => !t.Pr_IsLock));
            _achievementsManager.OnAchievementEvent(achievementInfo);
        }

        public void AfterBinding()
        {
            ReloadStartPositions();
        }

        /// <summary>
        /// Called by the view after each scroll move.
        /// </summary>
        internal void OnTeamChanged(TeamInfo team)
        {
            if (!_muteSoundFirstCall)
            {
                CoreGameEventsManager.Publish(this, new ButtonClickEvent(false));
            }

            _muteSoundFirstCall = false;
            _currentTeam = team;
            CoreGameEventsManager.Publish(this, new TeamChangedEvent(team));
        }

        /// <summary>
        /// Example for quick match: while in the player selection stage the scroll goes to the
        /// first element; after the player pick the stage check is false, so the hint popup may
        /// show and the scroll moves to the next element.
        /// </summary>
        private void ReloadStartPositions()
        {
            RefreshTopBar();

            if (!_gameSaveManager.CurrentCompetition.Value.IsPlayerTeamSelectionStage())
            {
                ShowSelectOpponentPopup();
                _setNextHorizontalScrollElement = true;
                FireOnPropertyChanged(() => _setNextHorizontalScrollElement);
                _muteSoundFirstCall = true;
            }
            else
            {
                _setNextHorizontalScrollElement = false;
                FireOnPropertyChanged(() => _setNextHorizontalScrollElement);
            }
        }

        private void RefreshTopBar()
        {
            // The translated header depends on the same stage check that ReloadStartPositions
            // uses.
            var headerTitle = _gameSaveManager.CurrentCompetition.Value.IsPlayerTeamSelectionStage()
                ? "CHOOSE_YOUR_TEAM"
                : "CHOOSE_AI_TEAM";
            CoreGameEventsManager.Publish(this,
                new TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate(headerTitle), true, false, null,
                    OnBackButtonClicked));
        }

        private void OnBackButtonClicked()
        {
            // The stage is read before CancelLastTeamSelection, so the choice to leave the scene
            // reflects the stage as it was when Back was pressed; otherwise selection restarts in
            // place.
            var goBack = _gameSaveManager.CurrentCompetition.Value.IsPlayerTeamSelectionStage();
            _gameSaveManager.CurrentCompetition.Value.CancelLastTeamSelection();
            if (goBack)
            {
                CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.Back));
            }
            else
            {
                ReloadStartPositions();
            }
        }

        private void ShowSelectOpponentPopup()
        {
            // GetInt returns 0 when the key is absent, so the popup shows until the player ticks
            // "never show again".
            if (PlayerPrefs.GetInt(SHOW_CHOOSE_OPPONENT_DIALOG_KEY) != 1)
            {
                CoreGameEventsManager.Publish(this,
                    new ShowPopupEvent(
                        opstions:PopupOptions.Positive, 
                        titleKey:"SELECT_TEAM_OPPONENT_POPUP_TITLE",
                        messageKey: "SELECT_TEAM_OPPONENT_POPUP_MESSAGE", 
                        buttonPressCallBack: OnShowSelectOpponentPopupResult, 
                        closeClickCloseDialog:true, 
                        size: PopupSize.W600H400) 
                        {ShowNeverShowAgainCheckbox = true});
            }
        }

        /// <summary>
        /// Only an explicit never-show-again choice is stored; closing the popup any other way
        /// leaves it enabled for next time.
        /// </summary>
        private void OnShowSelectOpponentPopupResult(PopupResult result)
        {
            if (result.NeverShowAgain)
            {
                PlayerPrefs.SetInt(SHOW_CHOOSE_OPPONENT_DIALOG_KEY, 1);
                PlayerPrefs.Save();
            }
        }

        private void ShowRandomTeamsPopup()
        {
            CoreGameEventsManager.Publish(this, new ShowTournamentTypeSelectPopupEvent(OnRandomTeamsPopupResult));
        }

        private void OnRandomTeamsPopupResult(PopupResult result)
        {
            switch (result.ResultType)
            {
                case PopupResultType.Cancel:
                    // Cancelling clears the stored player team id, so the player has to pick
                    // again.
                    _gameSaveManager.CurrentCompetition.Value.PlayerTeamId = 0;
                    break;
                // Negative means the official (predefined) teams, Positive a random draw.
                case PopupResultType.Negative:
                    PrepareTournament(true);
                    break;
                case PopupResultType.Positive:
                    PrepareTournament(false);
                    break;
            }
        }

        /// <summary>
        /// Order: lock the UI, report analytics, set up the basic tournament data, fill it with
        /// teams, mark the save as not needing init, save the game list, unlock, then change scene.
        /// This relies on _currentTeam already being set by a team choice.
        /// </summary>
        private void PrepareTournament(bool officialTeams)
        {
            _lock = true;
            FireOnPropertyChanged(() => _lock);
            _currentTeam.PolishName.ReportSelectPlayerTeam();
            _gameSaveManager.CurrentCompetition.Value.DifficultyLevel.ReportTournamentDifficulty();
            _gameSaveManager.CurrentCompetition.Value.SetLength.ReportTournamentSetLength();
            (!officialTeams).ReportTeamsDistribution();
            _tournamentManager.InitForTournamentBasicData(_gameSaveManager);
            _tournamentManager.FillWithTeams(officialTeams, 0, _gameSaveManager);
            _gameSaveManager.CurrentGameSaveInfo.DontRequireInit = true;
            _gameSaveManager.SaveGameList();
            _lock = false;
            FireOnPropertyChanged(() => _lock);
            LoadNextScene(_gameSaveManager.CurrentGameSaveInfo.CompetitionType);
        }

        /// <summary>
        /// Maps a competition type to its next scene. For example, WorldChampionship2018 goes to
        /// Table and NationsCupWomen to TournamentBracket. Any type not listed leaves Back, and
        /// then no scene change is published.
        /// </summary>
        public static void LoadNextScene(CompetitionType competitionType)
        {
            var sceneName = SceneName.Back;
            switch (competitionType)
            {
                case CompetitionType.CEV:
                case CompetitionType.WorldChampionship2018:
                case CompetitionType.CEVWomen:
                    sceneName = SceneName.Table;
                    break;
                case CompetitionType.NationsCup:
                case CompetitionType.NationsCupWomen:
                    sceneName = SceneName.TournamentBracket;
                    break;
                case CompetitionType.QuickMatch:
                    sceneName = SceneName.BeforeMatchSummary;
                    break;
            }

            if (sceneName != SceneName.Back)
            {
                CoreGameEventsManager.Publish(null,
                    new SceneChangeEvent(sceneName));
            }
        }

        /// <summary>
        /// Starts the async handler on a thread-pool task without waiting for it; the handler puts
        /// all of its work on _coreMainThreadActionsQueue rather than running it on the pool
        /// thread.
        /// </summary>
        [CoreRegisterEventHandler(typeof(UnlockTeamEvent))]
        private void OnUnlockTeamEvent(object sender, EventArgs arg)
        {
            var e = arg as UnlockTeamEvent;
            System.Threading.Tasks.Task.Run(async () => await OnUnlockTeamEvent(e).ConfigureAwait(false))
                .ConfigureAwait(false);
        }

        private async System.Threading.Tasks.Task OnUnlockTeamEvent(UnlockTeamEvent e)
        {
            _coreMainThreadActionsQueue.Enqueue(() =>
            {
                // When the purchase is allowed: buy offline, clear the product lock, refresh
                // trainer experience, hide the padlock, report the achievement with the new
                // unlocked count, publish TeamUnlockedEvent, then queue ChooseTeam so the unlocked
                // team is picked after 0.2 seconds.
                if (_virtualStoreAssets.CheckIfPurchaseIsAllowed(e.TeamProduct))
                {
                    _virtualStoreAssets.BuyVirtualProductOffline(e.TeamProduct);
                    e.TeamProduct.Pr_IsLock = false;
                    ExperiencePopupHelper.RefreshTrainerExperienceValue(true);
                    
                    _setPadlockInvisibleWithAnim = e.TeamInfo.Id;
                    FireOnPropertyChanged(() => _setPadlockInvisibleWithAnim);

                    var achievementInfo = AchievementInfo.CreateUnlockedTeam(
                        _gameSaveManager.CurrentCompetition.Value.CompetitionType,
                        _virtualStoreAssets.Teams.Count(t => !t.Pr_IsLock), e.TeamInfo.GenderType);
                    _achievementsManager.OnAchievementEvent(achievementInfo);
                    e.TeamProduct.ReportUnlockTeam(e.TeamInfo.PolishName);

                    CoreGameEventsManager.Publish(this, new TeamUnlockedEvent());
                    _coreMainThreadActionsQueue.Enqueue(ChooseTeam(e.TeamInfo, 0.2f));
                }
                else
                {
                    // When the purchase is not allowed, the experience popup is queued instead.
                    _coreMainThreadActionsQueue.Enqueue(
                        () => ExperiencePopupHelper.ShowExperiencePopupEvent(ExperienceReportPlace.Achievements));
                }
            });
        }

        [CoreRegisterEventHandler(typeof(TeamChooseEvent))]
        private void OnTeamChooseEvent(object sender, EventArgs arg)
        {
            // Handles a team pick from the view. It follows the same branches as ChooseTeam but
            // runs at once and also stores the team in _currentTeam, which PrepareTournament reads
            // later.
            var args = arg as TeamChooseEvent;
            _currentTeam = args.TeamInfo;
            var competitionType = _gameSaveManager.CurrentCompetition.Value.CompetitionType;
            if (competitionType == CompetitionType.QuickMatch)
            {
                // Outside the player stage in quick match, this pick is the opponent.
                if (!_gameSaveManager.CurrentCompetition.Value.IsPlayerTeamSelectionStage())
                {
                    _lock = true;
                    FireOnPropertyChanged(() => _lock);
                    // The opponent goes into TeamDownId and the player's team, from the first
                    // pick, into TeamUpId. OpponentTeamId is then copied from MatchData after the
                    // match is initialized.
                    _gameSaveManager.CurrentCompetition.Value.MatchData.TeamDownId = _currentTeam.Id;
                    _gameSaveManager.CurrentCompetition.Value.DifficultyLevel.ReportQuickMatchDifficulty();
                    _gameSaveManager.CurrentCompetition.Value.SetLength.ReportQuickMatchSetLength();
                    var setCount = CollectionsExtension.Random.Range(1, 5);
                    _gameSaveManager.CurrentGame.Value.InitBeforeMatchSceneFromQuickMatch(setCount, 1, _teamsDataManager);
                    _gameSaveManager.CurrentCompetition.Value.MatchData.PlayerTeamInfo.Team.PolishName
                        .ReportSelectPlayerTeam(true);
                    _gameSaveManager.CurrentCompetition.Value.MatchData.OpponentTeamInfo.Team.PolishName
                        .ReportSelectOpponentTeam();
                    _gameSaveManager.CurrentCompetition.Value.OpponentTeamId =
                        _gameSaveManager.CurrentCompetition.Value.MatchData.OpponentTeamInfo.Team.Id;
                    // Competition and game are saved before the game list is marked as not needing
                    // init and saved, and only then does the scene change.
                    _gameSaveManager.CurrentCompetition.Save();
                    _gameSaveManager.CurrentGame.Save();
                    _gameSaveManager.CurrentGameSaveInfo.DontRequireInit = true;
                    _gameSaveManager.SaveGameList();
                    _lock = false;
                    FireOnPropertyChanged(() => _lock);
                    LoadNextScene(competitionType);
                    return;
                }

                // First quick match pick: the player team id is stored on the competition and in
                // the match data, then ReloadStartPositions moves to the opponent pick.
                _gameSaveManager.CurrentCompetition.Value.PlayerTeamId = _currentTeam.Id;
                _gameSaveManager.CurrentCompetition.Value.MatchData.PlayerTeamId = _currentTeam.Id;
                _gameSaveManager.CurrentCompetition.Value.MatchData.TeamUpId = _currentTeam.Id;
                _gameSaveManager.CurrentGame.Save();
                _gameSaveManager.CurrentCompetition.Save();
                ReloadStartPositions();
                return; //don't show official teams pop-up for quick match
            }

            // Official competitions ask through a popup whether to use official or random teams;
            // others always prepare with random teams.
            var isOfficial = competitionType.IsOfficial();

            _gameSaveManager.CurrentCompetition.Value.PlayerTeamId = _currentTeam.Id;
            if (isOfficial)
            {            
                ShowRandomTeamsPopup();
            }
            else
            {
                PrepareTournament(false);
            }
        }

        /// <summary>
        /// Coroutine queued after a team unlock. It waits the given delay, then runs the same quick
        /// match and tournament branches as OnTeamChooseEvent, using teamInfo.
        /// </summary>
        private IEnumerator ChooseTeam(TeamInfo teamInfo, float delay)
        {
            yield return new WaitForSeconds(delay);
            var competitionType = _gameSaveManager.CurrentCompetition.Value.CompetitionType;
            if (competitionType == CompetitionType.QuickMatch)
            {
                if (!_gameSaveManager.CurrentCompetition.Value.IsPlayerTeamSelectionStage())
                {
                    _lock = true;
                    FireOnPropertyChanged(() => _lock);
                    // Same opponent flow as in OnTeamChooseEvent: set TeamDownId, initialize the
                    // match, copy OpponentTeamId, save, then load the next scene.
                    _gameSaveManager.CurrentCompetition.Value.MatchData.TeamDownId = teamInfo.Id;
                    _gameSaveManager.CurrentCompetition.Value.DifficultyLevel.ReportQuickMatchDifficulty();
                    _gameSaveManager.CurrentCompetition.Value.SetLength.ReportQuickMatchSetLength();
                    var setCount = CollectionsExtension.Random.Range(1, 5);
                    _gameSaveManager.CurrentGame.Value.InitBeforeMatchSceneFromQuickMatch(setCount, 1, _teamsDataManager);
                    _gameSaveManager.CurrentCompetition.Value.MatchData.PlayerTeamInfo.Team.PolishName
                        .ReportSelectPlayerTeam(true);
                    _gameSaveManager.CurrentCompetition.Value.MatchData.OpponentTeamInfo.Team.PolishName
                        .ReportSelectOpponentTeam();
                    _gameSaveManager.CurrentCompetition.Value.OpponentTeamId =
                        _gameSaveManager.CurrentCompetition.Value.MatchData.OpponentTeamInfo.Team.Id;
                    _gameSaveManager.CurrentCompetition.Save();
                    _gameSaveManager.CurrentGame.Save();
                    _gameSaveManager.CurrentGameSaveInfo.DontRequireInit = true;
                    _gameSaveManager.SaveGameList();
                    _lock = false;
                    FireOnPropertyChanged(() => _lock);
                    LoadNextScene(competitionType);
                }
                else
                {
                    _gameSaveManager.CurrentCompetition.Value.PlayerTeamId = teamInfo.Id;
                    _gameSaveManager.CurrentCompetition.Value.MatchData.PlayerTeamId = teamInfo.Id;
                    _gameSaveManager.CurrentCompetition.Value.MatchData.TeamUpId = teamInfo.Id;
                    _gameSaveManager.CurrentGame.Save();
                    _gameSaveManager.CurrentCompetition.Save();
                    ReloadStartPositions();
                }

                // Ends the coroutine so quick match never reaches the official or random teams
                // popup below.
                yield break; //don't show official teams pop-up for quick match
            }
            var isOfficial = competitionType.IsOfficial();

            // PlayerTeamId is stored before the popup or tournament preparation, both of which
            // read the current competition.
            _gameSaveManager.CurrentCompetition.Value.PlayerTeamId = teamInfo.Id;
            if (isOfficial)
            {
                ShowRandomTeamsPopup();
            }
            else
            {
                PrepareTournament(false);
            }
        }
    }
}
