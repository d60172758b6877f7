/*
 * Drives multiplayer team selection: it reacts to team changes from the view, unlock requests and
 * team-choose events. A chosen team is written into the save and the multiplayer cache, then the
 * client connects to the game server. The view model talks back to its view by setting a private
 * property and calling FireOnPropertyChanged, which reaches the view's bound member of the same
 * name. Work started from events is moved off and back onto Unity's main thread. Task.Run does the
 * network waiting, and CoreMainThreadActionsQueue runs store changes, popups and scene changes.
 * LoadNextScene is a shared static that maps a competition type to the scene that follows team
 * selection.
 */
using Analytics;
using Core.Attributes;
using Ads;
using Core;
using Core.InternalCommunication;
using Development.Logging;
using MVVM;
using Rules;
using Saveable;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Multi;
using UI.Popups;
using static UI.Controls.TopBarViewModel;
using UI.MainMenu;
using UnityEngine;
using ClientNetworkLayer.Types;
using Achievements;

namespace UI.SelectTeam
{
    [CoreRegister]
    public class SelectTeamMultiplayerViewModel : ViewModelBase
    {
        private const string SHOW_CHOOSE_OPPONENT_DIALOG_KEY = "keySelectOpponentDialogPopup";

        /// <summary>
        /// This and the next two properties are how this class signals its view. A value is set,
        /// then FireOnPropertyChanged names the property so the matching view setter runs.
        /// </summary>
        private bool _lock { get; set; }

        private bool _setNextHorizontalScrollElement { get; set; }

        private int _setPadlockInvisibleWithAnim { get; set; }

        private TeamInfo _currentTeam;

        private readonly GameSaveManager _gameSaveManager;
        private readonly Tournament.TournamentManager _tournamentManager;
        private readonly GameTranslator _gameTranslator;
        private readonly AdsManager _adsManager;
        private readonly VirtualStoreAssets _virtualStoreAssets;
        private readonly AchievementsManager _achievementsManager;
        private readonly CoreMainThreadActionsQueue _coreMainThreadActionsQueue;
        private readonly TeamsDataManager _teamsDataManager;
        private readonly INetworkClientWorker _networkClientWorker;
        private readonly MultiplayerMatchCache _multiplayerMatchCache;

        private bool _muteSoundFirstCall;

        public SelectTeamMultiplayerViewModel(GameSaveManager gameSaveManager, Tournament.TournamentManager tournamentManager,
            VirtualStoreAssets virtualStoreAssets, AchievementsManager achievementsManager, GameTranslator gameTranslator,
            CoreMainThreadActionsQueue coreMainThreadActionsQueue, AdsManager adsManager, TeamsDataManager teamsDataManager,
            INetworkClientWorker networkClientWorker, MultiplayerMatchCache multiplayerMatchCache)
        {
            // The constructor only stores the injected services. Any exception is logged rather
            // than allowed to stop construction.
            try
            {
                this._networkClientWorker = networkClientWorker;
                this._teamsDataManager = teamsDataManager;
                this._adsManager = adsManager;
                this._coreMainThreadActionsQueue = coreMainThreadActionsQueue;
                this._achievementsManager = achievementsManager;
                this._gameSaveManager = gameSaveManager;
                this._tournamentManager = tournamentManager;
                this._gameTranslator = gameTranslator;
                this._virtualStoreAssets = virtualStoreAssets;
                this._multiplayerMatchCache = multiplayerMatchCache;
            }
            catch (Exception e)
            {
                CoreLogger.Log(this, string.Format("Exception occur during constructing SelectTeamViewModel. \n{0}.", e), LogLevel.Error);
            }
        }

        /// <summary>
        /// After base initialization, reports a team-check achievement with the current competition
        /// type and the number of store teams whose Pr_IsLock is false. For example, 12 unlocked
        /// teams gives a count of 12.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            AchievementInfo achievementEvent = AchievementInfo.CreateCheckTeams(_gameSaveManager.CurrentCompetition.Value.CompetitionType,
                _virtualStoreAssets.Teams.Count(t => !t.Pr_IsLock));
            _achievementsManager.OnAchievementEvent(achievementEvent);
        }

        /// <summary>
        /// Called from the view's scroll-advance binding. It publishes a button-click sound event,
        /// stores the team as current, and broadcasts TeamChangedEvent so other listeners follow
        /// the selection.
        /// </summary>
        internal void OnTeamChanged(TeamInfo team)
        {
            if (!_muteSoundFirstCall)
                Core.InternalCommunication.CoreGameEventsManager.Publish(this, new Sounds.ButtonClickEvent(true));
            _muteSoundFirstCall = false;

            _currentTeam = team;
            Core.InternalCommunication.CoreGameEventsManager.Publish(this, new TeamChangedEvent(team));
        }

        /// <summary>
        /// Entry point from the view's Start. It sets the top bar title first, then fires the
        /// scroll-advance binding, and the view answers with OnTeamChanged.
        /// </summary>
        internal void ReloadStartPositions()
        {
            RefreshTopBar();
            FireOnPropertyChanged(() => this._setNextHorizontalScrollElement);
        }

        internal void RefreshTopBar()
        {
            // The top bar gets the translated CHOOSE_YOUR_TEAM title and null for both callback
            // arguments.
            Core.InternalCommunication.CoreGameEventsManager.Publish(this, new ReloadTopBarEvent(_gameTranslator.Translate("CHOOSE_YOUR_TEAM"), true, false, null, null));
        }

        private void ShowRandomTeamsPopup()
        {
            // The popup's answer comes back through OnRandomTeamsPopupResult.
            Core.InternalCommunication.CoreGameEventsManager.Publish(this, new ShowTournamentTypeSelectPopupEvent(OnRandomTeamsPopupResult));
        }

        /// <summary>
        /// Cancel clears the player's team id to 0 and goes no further. Negative prepares the
        /// tournament with official teams, and Positive prepares it without them. Any other result
        /// type does nothing.
        /// </summary>
        private void OnRandomTeamsPopupResult(PopupResult result)
        {
            switch (result.ResultType)
            {
                case PopupResultType.Cancel:
                    _gameSaveManager.CurrentCompetition.Value.PlayerTeamId = 0;
                    break;
                case PopupResultType.Negative:
                    PrepareTournament(true);
                    break;
                case PopupResultType.Positive:
                    PrepareTournament(false);
                    break;
            }
        }

        /// <summary>
        /// The lock is raised and cleared within this one synchronous call. The next scene is
        /// chosen from the saved game's competition type, not from the current competition.
        /// </summary>
        private void PrepareTournament(bool officialTeams)
        {
            _lock = true;
            FireOnPropertyChanged(() => this._lock);

            ReportHelper.ReportSelectPlayerTeam(_currentTeam.PolishName, false);
            ReportHelper.ReportTournamentDifficulty(_gameSaveManager.CurrentCompetition.Value.DifficultyLevel);
            ReportHelper.ReportTournamentSetLength(_gameSaveManager.CurrentCompetition.Value.SetLength);
            ReportHelper.ReportTeamsDistribution(!officialTeams);

            // Teams are filled and DontRequireInit is set before SaveGameList, so the written save
            // already includes both.
            _tournamentManager.FillWithTeams(officialTeams, 0, _gameSaveManager);
            _gameSaveManager.CurrentGameSaveInfo.DontRequireInit = true;
            _gameSaveManager.SaveGameList();

            _lock = false;
            FireOnPropertyChanged(() => this._lock);

            LoadNextScene(_gameSaveManager.CurrentGameSaveInfo.CompetitionType);
        }

        /// <summary>
        /// Maps a competition type to the scene after team selection. For example, QuickMatch gives
        /// BeforeMatchSummary, and CEVWomen gives Table.
        /// </summary>
        public static void LoadNextScene(Rules.CompetitionType competitionType)
        {
            SceneName sceneName = SceneName.Back;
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

            // Back serves as the no-match marker: any competition type not listed above publishes
            // no scene change.
            if (sceneName != SceneName.Back)
            {
                Core.InternalCommunication.CoreGameEventsManager.Publish(null, new SceneChangeEvent(sceneName));
            }
        }

        [CoreRegisterEventHandler(typeof(UnlockTeamEvent), false)]
        private void OnUnlockTeamEvent(object sender, EventArgs arg)
        {
            UnlockTeamEvent e = arg as UnlockTeamEvent;
            Task.Run(async () =>
            {
                await OnUnlockTeamEvent(e).ConfigureAwait(false);
            }).ConfigureAwait(false);
        }

        private async Task OnUnlockTeamEvent(UnlockTeamEvent e)
        {
            // Everything below runs as a queued main-thread action, so the store purchase, the
            // bindings and the popups all happen on the main thread.
            _coreMainThreadActionsQueue.Enqueue(() =>
            {
                if (_virtualStoreAssets.CheckIfPurchaseIsAllowed(e.TeamProduct))
                {
                    _virtualStoreAssets.BuyVirtualProductOffline(e.TeamProduct);
                    // Pr_IsLock is cleared before the count below, so the achievement includes the
                    // new team. For example, 7 unlocked teams before the purchase gives 8.
                    e.TeamProduct.Pr_IsLock = false;
                    ExperiencePopupHelper.RefreshTrainerExperienceValue(true);

                    // A team id is sent, not a slot position. The slots view looks the slot up by
                    // id.
                    _setPadlockInvisibleWithAnim = e.TeamInfo.Id;
                    FireOnPropertyChanged(() => this._setPadlockInvisibleWithAnim);

                    AchievementInfo achievementEvent = AchievementInfo.CreateUnlockedTeam(_gameSaveManager.CurrentCompetition.Value.CompetitionType,
                        _virtualStoreAssets.Teams.Count(t => !t.Pr_IsLock), e.TeamInfo.GenderType);
                    _achievementsManager.OnAchievementEvent(achievementEvent);

                    ReportHelper.ReportUnlockTeam(e.TeamProduct, e.TeamInfo.PolishName);
                    CoreGameEventsManager.Publish(this, new TeamUnlockedEvent());
                    // ChooseTeam is queued as an IEnumerator, so OnTeamChoose runs 0.2 s after the
                    // unlock steps above.
                    _coreMainThreadActionsQueue.Enqueue(ChooseTeam(e.TeamInfo, 0.2f));
                }
                else
                {
                    // When the purchase is not allowed, nothing is unlocked. Instead the
                    // experience popup is shown from a second queued action.
                    _coreMainThreadActionsQueue.Enqueue(() =>
                    {
                        ExperiencePopupHelper.ShowExperiencePopupEvent(ExperienceReportPlace.Achievements);
                    });
                }
            });
        }

        /// <summary>
        /// Reached either directly from TeamChooseEvent or after an unlock through ChooseTeam. It
        /// records the team, saves, then starts the server connection.
        /// </summary>
        private void OnTeamChoose(TeamInfo team)
        {
            // The same team id goes to the multiplayer cache, the competition, and the
            // competition's match data, including TeamDownId.
            _multiplayerMatchCache.ChosenTeamId = team.Id;
            _currentTeam = team;
            _gameSaveManager.CurrentCompetition.Value.PlayerTeamId = _currentTeam.Id;
            _gameSaveManager.CurrentCompetition.Value.MatchData.PlayerTeamId = _currentTeam.Id;
            _gameSaveManager.CurrentCompetition.Value.MatchData.TeamDownId = _currentTeam.Id;

            _lock = true;
            FireOnPropertyChanged(() => this._lock);

            CoreLogger.Log(this, "Wylosować stadion i uzupełnić InitBeforeMatchSceneFromQuickMatch", LogLevel.ToDo);
            _gameSaveManager.SaveGameList();
            _gameSaveManager.CurrentGameSaveInfo.DontRequireInit = true;

            _lock = false;
            FireOnPropertyChanged(() => this._lock);

            // Connecting runs off the main thread, and only a successful join queues the change to
            // WaitingForSecondPlayer. On failure, JoinToServer has already queued an error popup.
            Task.Run(async () =>
            {
                if (await JoinToServer().ConfigureAwait(false))
                {
                    _coreMainThreadActionsQueue.Enqueue(() =>
                    {
                        CoreGameEventsManager.Publish(null, new SceneChangeEvent(SceneName.WaitingForSecondPlayer));
                    });
                }
            }).ConfigureAwait(false);
        }


        /// <summary>
        /// Calls OnTeamChoose directly on whatever thread publishes the event.
        /// </summary>
        [CoreRegisterEventHandler(typeof(TeamChooseEvent), false)]
        private void OnTeamChooseEvent(object sender, EventArgs arg)
        {
            TeamChooseEvent e = arg as TeamChooseEvent;
            OnTeamChoose(e.TeamInfo);
        }

        /// <summary>
        /// Coroutine form of OnTeamChoose that waits the given number of seconds first.
        /// </summary>
        private IEnumerator ChooseTeam(TeamInfo teamInfo, float delay)
        {
            yield return new WaitForSeconds(delay);
            OnTeamChoose(teamInfo);
        }

        private async Task<bool> JoinToServer()
        {
            // Waits while the worker is still active, for at most five 300 ms delays: counter
            // takes the values 1 to 5 before ++counter < 6 fails, so about 1.5 s. Open is
            // attempted whether or not the worker became inactive.
            int counter = 0;

            try
            {
                while (_networkClientWorker.IsActive && ++counter < 6) await Task.Delay(300).ConfigureAwait(false);

                _networkClientWorker.Open(ServerInfoHolder.Info.Address, ServerInfoHolder.Info.Port);
                return true;
            }
            catch (Exception)
            {
                // If anything in the first attempt throws, a second Open is tried on the private
                // address at port 6331. If that also throws, the error is logged, an error popup
                // is queued, and false is returned.
                try
                {
                    _networkClientWorker.Open(ServerInfoHolder.Info.PrivateAddress, 6331);
                    return true;
                }
                catch (Exception e2)
                {
                    CoreLogger.Log(this, "Cannot join to local and remote server.\n" + e2,
                        LogLevel.Error);

                    _coreMainThreadActionsQueue.Enqueue(() =>
                    {
                        CoreGameEventsManager.Publish(this, new ShowPopupEvent(PopupOptions.Positive, "EXCEPTION", "MULTIPLAYER_JOIN_EXCEPTION", null, true, PopupSize.W800H600));
                    });
                }

            }

            return false;
        }

        /// <summary>
        /// Queues the same multiplayer join error popup as JoinToServer and returns false.
        /// </summary>
        private async Task<bool> OnJoinRefuse()
        {
            _coreMainThreadActionsQueue.Enqueue(() =>
            {
                CoreGameEventsManager.Publish(this, new ShowPopupEvent(PopupOptions.Positive, "EXCEPTION", "MULTIPLAYER_JOIN_EXCEPTION", null, true, PopupSize.W800H600));
            });
            return false;
        }
    }
}
