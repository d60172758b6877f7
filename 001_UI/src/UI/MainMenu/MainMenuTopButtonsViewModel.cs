/*
 * Backs the main menu's top buttons. Most click handlers publish a click event, set the global
 * input lock, clear the static polling flag and then publish a scene change or view event. Refresh
 * fetches server info once and then polls it every ten seconds while the flag stays true. Each
 * result is applied through the main thread queue and re-notifies CanClickMulti. New tournaments
 * and quick matches start directly once the tutorial has been seen; otherwise a popup first offers
 * the tutorial.
 */
using System;
using System.Threading.Tasks;
using Analytics;
using Saveable;
using Sounds;
using VolleyballChampionshipsMultiWebServiceProvider;
using VolleyballChampionshipsMultiWebServiceProvider.Lobby;
using ClientNetworkLayer.Types;
using UnityEngine.SceneManagement;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Core.Reflection;
using Development.Logging;
using Match;
using MVVM;
using Tutorials;
using UI.Popups;

namespace UI.MainMenu
{
    [CoreRegister]
    public class MainMenuTopButtonsViewModel : ViewModelBase
    {
        private readonly INetworkClientWorker _networkClientWorker;
        private readonly WebServiceProvider _webServiceProvider;
        private readonly CoreMainThreadActionsQueue _mainThreadActionsQueue;
        private readonly GameSaveManager _gameSaveManager;

        /// <summary>
        /// Static, so every instance shares it. The constructor sets it, and destroying the view
        /// model or leaving the menu clears it, which ends the polling loop.
        /// </summary>
        private static bool _isActive;

        /// <summary>
        /// A single reusable click event, published by most handlers.
        /// </summary>
        private readonly ButtonClickEvent _buttonClickEvent = new ButtonClickEvent(true);

        public MainMenuTopButtonsViewModel(INetworkClientWorker networkClientWorker,
            WebServiceProvider webServiceProvider, CoreMainThreadActionsQueue mainThreadActionsQueue,
           GameSaveManager gameSaveManager )
        {
            _networkClientWorker = networkClientWorker;
            _webServiceProvider = webServiceProvider;
            _mainThreadActionsQueue = mainThreadActionsQueue;
            _gameSaveManager = gameSaveManager;
            _isActive = true;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _isActive = false;
        }

        /// <summary>
        /// The flag is checked only before each delay, so clearing it during a wait still lets one
        /// more fetch run once the ten seconds end.
        /// </summary>
        private async Task KeepRefreshing()
        {
            while (_isActive)
            {
                await Task.Delay(10000).ConfigureAwait(false);
                await RefreshServerInfo().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// An async void method that nothing awaits; its own execution does not finish until
        /// polling stops.
        /// </summary>
        public override async void Refresh()
        {
            base.Refresh();
            await RefreshServerInfo();
            await KeepRefreshing();
        }

        private async Task RefreshServerInfo()
        {
            try
            {
                
            var response = await _webServiceProvider.GetServer();
            if (response.IsSuccessful)
            {
                // After ConfigureAwait(false) in the polling loop, this code may run off the main
                // thread. Results are therefore handed to the main thread queue before the shared
                // info changes or notifications fire.
                _mainThreadActionsQueue.Enqueue(() =>
                {
                    ServerInfoHolder.Info = response.Value;
                    FireOnPropertyChanged(() => CanClickMulti);
                });
            }
            else
            {
                _mainThreadActionsQueue.Enqueue(() =>
                {
                    // A failed response clears the info, which makes CanClickMulti false until a
                    // later poll succeeds.
                    ServerInfoHolder.Info = null;
                    FireOnPropertyChanged(() => CanClickMulti);
                });
            }
            }
            catch (Exception e)
            {
                // Exceptions are only logged, so RefreshServerInfo never throws and the polling
                // loop keeps going.
                CoreLogger.Log(this, "Exception occur during retrieving available servers. " + e.Message,
                    LogLevel.ServiceNetworkError);
            }
        }

        private void OnMultiClickNew()
        {
            // Starts a multiplayer quick match and fixes its settings before moving to team
            // selection: difficulty marked as chosen and set to hard, set length 12, tie-break
            // length 8.
            _gameSaveManager.StartNewMultiplayerQuickMatch();
            _gameSaveManager.CurrentCompetition.Value.DifficultySelected = true;
            _gameSaveManager.CurrentCompetition.Value.DifficultyLevel = global::TeamsAndContenders.Single.DifficultyLevel.HARD;
            _gameSaveManager.CurrentCompetition.Value.SetLength = 12;
            _gameSaveManager.CurrentCompetition.Value.TieBreakLength = 8;
            _isActive = false;
            CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.SelectTeamMulti));
        }

        private void OnMessagesClick()
        {
            CoreGameEventsManager.Publish(this, new ButtonClickEvent(true));
            _isActive = false;
            CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.Messages));
        }

        private void OnTournamentClick()
        {
            _buttonClickEvent.Publish();
            GoToNewTournament();
        }

        private void OnQuickMatchClick()
        {
            _buttonClickEvent.Publish();
            GoToQuickMatch();
        }

        private void OnAchievementsClick()
        {
            _buttonClickEvent.Publish();
            // Locks menu input before leaving; the lock object is held statically by
            // MainMenuViewManager.
            MainMenuViewManager.SetGlobalLock();
            _isActive = false;
            CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.Achievements));
        }

        private void OnTutorialClick()
        {
            _buttonClickEvent.Publish();
            MainMenuViewManager.SetGlobalLock();
            _isActive = false;
            CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.Tutorial));
        }

        private void OnTeamsClick()
        {
            _buttonClickEvent.Publish();
            MainMenuViewManager.SetGlobalLock();
            _isActive = false;
            // Opens gender selection in quick match mode with the arguments 0 and true, instead of
            // changing scene.
            CoreGameEventsManager.Publish(this, new Gender.ShowGenderSelectViewEvent(MatchType.QuickMatch, 0, true));
        }

        private void OnAcademyClick()
        {
            _buttonClickEvent.Publish();
            MainMenuViewManager.SetGlobalLock();
            _isActive = false;
            CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.Academy));   
        }

        private bool CanClickMulti => ServerInfoHolder.Info != null;

        #region API

        public void GoToNewTournament()
        {
            GAHelper.ReportEvent("Menu główne", "Turniej", "Nowy", 0);
            // Once the tutorial has been seen, the tournament starts at once; otherwise
            // OnTournamentTutorialPopupResult handles the popup's answer.
            if (TutorialsManager.PlayerSawTutorial)
            {
                _gameSaveManager.StartNewTournament();
            }
            else
            {
                CoreGameEventsManager.Publish(this,
                    new ShowPopupEvent(PopupOptions.PositiveNegative, null, "NEW_TOURNAMENT_TUTORIAL",
                        OnTournamentTutorialPopupResult, false, PopupSize.W800H600));
            }
        }

        /// <summary>
        /// Reached after gender selection for a quick match; it locks input and moves to the
        /// difficulty scene.
        /// </summary>
        [CoreRegisterEventHandler(typeof(GoToQuickMatchAfterGenderSelectedEvent))]
        private void OnGoToQuickMatchAfterGenderSelectedEvent(object sender, EventArgs arg)
        {
            MainMenuViewManager.SetGlobalLock();
            _isActive = false;
            CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.Difficulty));
        }

        public void GoToQuickMatch()
        {
            ReportHelper.ReportEvent("Menu główne", "Szybki mecz", "Nowy", 0);
            if (TutorialsManager.PlayerSawTutorial)
            {
                 _gameSaveManager.StartNewQuickMatch();
            }
            else
            {
                CoreGameEventsManager.Publish(this,
                    new ShowPopupEvent(PopupOptions.PositiveNegative, null, "NEW_TOURNAMENT_TUTORIAL",
                        OnQuickMatchTutorialPopupResult, false, PopupSize.W800H600));
            }
        }

        #endregion

        private void OnTournamentTutorialPopupResult(PopupResult resultType)
        {
            // A positive answer opens the tutorial scene without marking it seen. A negative
            // answer marks it seen and calls GoToNewTournament again, which now takes the direct
            // start branch, so the popup does not repeat.
            if (resultType.ResultType == PopupResultType.Positive)
            {
                _isActive = false;
                CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.Tutorial));
            }
            else
            {
                TutorialsManager.PlayerSawTutorial = true;
                GoToNewTournament();
            }
        }

        private void OnQuickMatchTutorialPopupResult(PopupResult resultType)
        {
            // Both answers mark the tutorial seen. A positive answer opens the tutorial scene; a
            // negative one re-enters GoToQuickMatch, which then starts the match directly.
            if (resultType.ResultType == PopupResultType.Positive)
            {
                TutorialsManager.PlayerSawTutorial = true;
                _isActive = false;
                CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.Tutorial));
            }
            else
            {
                TutorialsManager.PlayerSawTutorial = true;
                GoToQuickMatch();
            }
        }
    }
}
