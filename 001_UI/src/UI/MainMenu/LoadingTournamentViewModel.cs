/*
 * Handles what happens after a save slot is chosen. For a tournament slot, it shows the tournament
 * picker, sets the top bar, and pushes the slot id to the view so the view lists competitions. Any
 * other match type immediately starts a quick match in that slot. Clicking a tournament record, or
 * the quick-match path, goes through AddNewGame. AddNewGame creates the save, makes it current,
 * and publishes a scene change to the Difficulty scene. ShowHideLoadingTournamentView lets other
 * code open or close the picker. Its top-bar callbacks both publish a hide event back into this
 * class.
 */
using System;
using System.Collections.Generic;
using Core.Attributes;
using Core.InternalCommunication;
using Localization;
using MVVM;
using Rules;
using Saveable;
using UI.MainMenu.LoadingSavedGames;
using UnityEngine.SceneManagement;

namespace UI.MainMenu
{
    [CoreRegister]
    public class LoadingTournamentViewModel : ViewModelBase
    {
        /// <summary>
        /// Private properties are read by the view through PropertyBind. Each change must be
        /// followed by FireOnPropertyChanged to reach the view.
        /// </summary>
        private bool _showContent { get; set;}

        private int _reloadTournamentSlot { get; set;}

        private List<GameSaveInfo> _savedGames { get; set; }

        private readonly GameSaveManager _gameSaveManager;
        private readonly GameTranslator _gameTranslator;

        public LoadingTournamentViewModel(GameTranslator gameTranslator, GameSaveManager gameSaveManager)
        {
            _gameTranslator = gameTranslator;
            _gameSaveManager = gameSaveManager;
        }

        [CoreRegisterEventHandler(typeof(SaveSlotSelected))]
        private void OnSaveSlotSelected(object sender, EventArgs arg)
        {
            // This is a direct cast, so an arg of another type throws InvalidCastException.
            SaveSlotSelected saveSlotSelected = (SaveSlotSelected) arg;
            if (saveSlotSelected.MatchType == Match.MatchType.Tournament)
            {
                OnEnableDisable?.Invoke(true);
                _showContent = true;
                FireOnPropertyChanged(() => _showContent);

                // The top bar gets the translated picker title. Only the last callback is set, and
                // it just invokes OnEnableDisable(false).
                CoreGameEventsManager.Publish(this,
                    new Controls.TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate("SELECT_TOURNAMENT_POPUP_TITLE"), false, false, null,
                        () =>
                        {
                            OnEnableDisable?.Invoke(false);
                        }));
                
                // The slot id is pushed after the content is shown, so the view rebuilds its
                // records for this slot.
                _reloadTournamentSlot = saveSlotSelected.SlotId;
                FireOnPropertyChanged(() => _reloadTournamentSlot);
            }
            else
            {
                // Non-tournament slots skip the picker and start a quick match with the slot's
                // gender.
                AddNewGame(CompetitionType.QuickMatch, saveSlotSelected.Gender, saveSlotSelected.SlotId);
            }
        }
        
        [CoreRegisterEventHandler(typeof(TournamentGameSlotClickedEvent))]
        private void OnTournamentGameSlotClickedEvent(object sender, EventArgs arg)
        {
            TournamentGameSlotClickedEvent gameSlotClicked = arg as TournamentGameSlotClickedEvent;
            AddNewGame(gameSlotClicked.CompetitionType, gameSlotClicked.Gender, gameSlotClicked.SlotId);
        }

        /// <summary>
        /// The order matters. The game is added and made current before
        /// CreateMatchForCurrentCompetition runs, because that call works on the current
        /// competition. Only quick matches get a match created here.
        /// </summary>
        private void AddNewGame(CompetitionType competitionType, Gender.GenderType genderType, int slotId)
        {
            GameSaveInfo addedGame = _gameSaveManager.AddNewGame(competitionType, genderType, slotId);
            _gameSaveManager.SetCompetitionAsCurrent(addedGame);
            
            if (competitionType == CompetitionType.QuickMatch)
            {
                _gameSaveManager.CreateMatchForCurrentCompetition();
            }
            
            CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.Difficulty, null, null, LoadSceneMode.Single));
        }

        [CoreRegisterEventHandler(typeof(ShowHideLoadingTournamentView))]
        private void OnShowLoadingTournamentView(object sender, EventArgs arg)
        {
            // This is a direct cast, like the save-slot handler.
            bool show = ((ShowHideLoadingTournamentView)arg).Show;
            _showContent = show;
            
            OnEnableDisable?.Invoke(show);
            FireOnPropertyChanged(() => _showContent);
            
            if (show)
            {
                // Both callbacks publish a hide event that returns to this handler with show
                // false. That hides the content and disables the view without reloading the top
                // bar.
                CoreGameEventsManager.Publish(this,
                    new Controls.TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate("SELECT_TOURNAMENT_POPUP_TITLE"), false, false, 
                        ()=>
                        {
                            CoreGameEventsManager.Publish(this,
                                new ShowHideLoadingTournamentView(false));
                        }, 
                        ()=>
                        {
                            CoreGameEventsManager.Publish(this,
                                new ShowHideLoadingTournamentView(false));
                        }));
            }
        }

        /// <summary>
        /// Show selects whether the tournament picker is opened or closed.
        /// </summary>
        public class ShowHideLoadingTournamentView : CoreGameEvent
        {
            public bool Show { get; }

            public ShowHideLoadingTournamentView(bool show)
            {
                Show = show;
            }
        }
    }
}
