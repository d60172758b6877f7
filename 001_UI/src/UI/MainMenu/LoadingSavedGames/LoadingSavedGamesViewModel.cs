/*
 * Drives the saved-games picker. A ShowLoadingSavedGamesViewEvent supplies the saves list and a
 * tournament flag. The handler stores them, picks a translated title, fires change notifications
 * and then asks the view to activate, which rebuilds its records. Remove events delete a save both
 * locally and in the save manager, then cycle the view. Resume events make the save current and
 * start loading it. The hardware back button is handled only while the view is active.
 */
using System;
using System.Collections.Generic;
using Core.Attributes;
using Core.InternalCommunication;
using Core.Reflection;
using Match;
using MVVM;
using Rules;
using Saveable;
using UnityEngine.SceneManagement;

namespace UI.MainMenu.LoadingSavedGames
{
    [CoreRegister]
    public class LoadingSavedGamesViewModel : ViewModelBase
    {
        private readonly GameSaveManager _gameSaveManager;
        private GameSaveManagerComponent _gameSaveManagerComponent;
        private GameTranslator _gameTranslator;
        /// <summary>
        /// Read by the view to choose the default match type for empty slots.
        /// </summary>
        public bool IsTournament { get; private set; }

        #region Properties

        private List<GameSaveInfo> _savedGames { get; set; }

        private string _titleContent { get; set; }

        private bool _loadingScreen { get; set; }

        #endregion

        public LoadingSavedGamesViewModel(
            GameSaveManager gameSaveManager,
            GameTranslator gameTranslator )
        {
            _gameTranslator = gameTranslator;
            _gameSaveManager = gameSaveManager;
        }

        /// <summary>
        /// Ties back-button handling to the active state: each change pairs a subscribe with an
        /// unsubscribe.
        /// </summary>
        public override void SetIsActiveIndicator(bool value)
        {
            base.SetIsActiveIndicator(value);
            if (value)
            {
                CoreGameEventsManager.Subscribe<HardwareBackButtonEvent>(OnHardwareBackButtonClickEvent);
            }
            else
            {
                CoreGameEventsManager.Unsubscribe<HardwareBackButtonEvent>(OnHardwareBackButtonClickEvent);
            }
        }

        internal void Initialize(GameSaveManagerComponent gameSaveManagerComponent)
        {
            _gameSaveManagerComponent = gameSaveManagerComponent;
        }

        #region CoreGameEvents

        /// <summary>
        /// Marks the event consumed, then closes the view the same way the close button does.
        /// </summary>
        private void OnHardwareBackButtonClickEvent(object sender, EventArgs arg)
        {
            (arg as HardwareBackButtonEvent).Consumed = true;
            OnCloseButton();
        }

        #endregion

        private void OnCloseButton()
        {
            OnEnableDisable?.Invoke(false);
        }

        [CoreRegisterEventHandler(typeof(ShowLoadingSavedGamesViewEvent))]
        private void OnShowLoadingSavedGamesViewEvent(object sender, EventArgs arg)
        {
            var coreEvent = arg as ShowLoadingSavedGamesViewEvent;
            _savedGames = coreEvent.Games;
            IsTournament = coreEvent.Tournament;
            _titleContent = coreEvent.Tournament ? _gameTranslator.Translate("TOURNAMENT") : _gameTranslator.Translate("QUICK_MATCH");
            // Refresh must come before activation, because the view spawns records from the bound
            // list as it turns on.
            Refresh();
            OnEnableDisable?.Invoke(true);
        }

        public override void Refresh()
        {
            base.Refresh();
            FireOnPropertyChanged(() => this._savedGames);
            FireOnPropertyChanged(() => this._loadingScreen);
            FireOnPropertyChanged(() => this._titleContent);
        }

        [CoreRegisterEventHandler(typeof(SavedGameRecord.RemoveSavedGameEvent))]
        private void RemoveSavedGameEvent(object sender, EventArgs arg)
        {
            var coreEvent = arg as SavedGameRecord.RemoveSavedGameEvent;
            _savedGames.Remove(coreEvent.SaveInfo);
            _gameSaveManager.RemoveGame(coreEvent.SaveInfo, true);
            Refresh();
            // Hiding and then reshowing makes the view rebuild its records. The view reopens only
            // while the save manager still holds any game. That check counts all saves, not just
            // the listed ones, so deleting the last tournament save while a quick match save
            // exists still reopens an empty tournament grid.
            OnEnableDisable?.Invoke(false);
            if (_gameSaveManager.SavedGames.Value.Games.Count > 0)
            {
                OnEnableDisable?.Invoke(true);
            }
        }

        [CoreRegisterEventHandler(typeof(ResumeGameEvent))]
        private void OnResumeGameEvent(object sender, EventArgs arg)
        {
            var coreEvent = arg as ResumeGameEvent;
            var save = coreEvent.Save;
            
            CoreSceneManager.AddParam("currentGender", save.GenderType);
            _gameSaveManager.SetCompetitionAsCurrent(save);
            // The loader's boolean result becomes the loading-screen flag, and the notification
            // below pushes it to the view.
            _loadingScreen = _gameSaveManagerComponent.LoadCurrentCompetitionAndGoToScene();
            CoreGameEventsManager.Publish(this, new LoadingTournamentViewModel.ShowHideLoadingTournamentView(false));
            FireOnPropertyChanged(() => this._loadingScreen);
        }
    }
    public class ShowLoadingSavedGamesViewEvent : CoreGameEvent
    {
        public bool Tournament { get; }
        public List<GameSaveInfo> Games { get; }

        /// <summary>
        /// Tournament defaults to false, which selects the quick match title and the quick match
        /// default type.
        /// </summary>
        public ShowLoadingSavedGamesViewEvent(List<GameSaveInfo> games, bool tournament = false)
        {
            Games = games;
            Tournament = tournament;
        }
    }
}
