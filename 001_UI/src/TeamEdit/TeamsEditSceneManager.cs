/*
 * Drives the player-name editing scene. Start builds the team carousel and the name rows, shows
 * the first team and then follows page changes of the horizontal scroll snap to switch teams. Each
 * switch saves the outgoing team, hands the new one to the row list and the restore manager, and
 * saves again. Leaving through the on-screen or hardware back button saves the current team and
 * loads the main menu, and a confirmed restore of defaults reloads the rows from the restored
 * team.
 */
using UI;
using Core;
using Core.Attributes;
using System;
using UnityEngine.SceneManagement;
using UI.Controls;
using Core.InternalCommunication;
using Saveable;
using Gender;
using UnityEngine;
using Sounds;

namespace TeamEdit
{
    public class TeamsEditSceneManager : CoreBehaviour
    {
        public const string KEY_NAMES_EDIT_FIRST_TEAM_ID = "keyNamesEditFirstCountryName";

        TeamInfo _currentTeam;

        [SerializeField]
        TeamsEditRestoreDefaultsManager _restoreDefaultsManager;
        [SerializeField]
        TeamsEditPlayersDataManager _editPlayers;
        [SerializeField]
        TeamsEditTeamSlotManager _teamSlots;
        [SerializeField]
        HorizontalScrollSnapScaler _horizontalScrollSnapScaler;

        bool _anyNameEdited;

        [CoreInject]
        private GameTranslator _gameTranslator;

        /// <summary>
        /// Order matters: slots and rows must exist before OnTeamChangedInternal reads Teams and
        /// fills rows, and _currentTeam is set to team 0 first because OnTeamChangedInternal saves
        /// the previous current team before switching.
        /// </summary>
        void Start()
        {
            _teamSlots.Init();
            _editPlayers.Init();
            _currentTeam = _teamSlots.Teams[0];
            // Called directly rather than through OnTeamChanged, so no click sound plays when the
            // scene opens.
            OnTeamChangedInternal(0);

            _horizontalScrollSnapScaler.OnSelectionPageChangedEvent.AddListener(OnTeamChanged);

            // The gender is cast from whatever value the scene loader stored under
            // "currentGender".
            GenderType gender = (GenderType)CoreSceneManager.GetParam("currentGender");

            // The title is the translated EDIT_PLAYER_NAMES format string filled with the first
            // letter of the translated gender word.
            this.Publish<TopBarViewModel.ReloadTopBarEvent>(new TopBarViewModel.ReloadTopBarEvent(string.Format(_gameTranslator.Translate("EDIT_PLAYER_NAMES"), _gameTranslator.Translate(gender == GenderType.MEN ? "MALE" : "FEMALE").Substring(0, 1)), false, true, null, this.OnButtonBack));
        }

        public void OnTeamChanged(int index)
        {
            this.Publish<Sounds.ButtonClickEvent>(new Sounds.ButtonClickEvent(true));
            OnTeamChangedInternal(index);
        }

        void OnTeamChangedInternal(int index)
        {
            // Saves the team being left; the second save further down writes the new team as it
            // was loaded.
            _currentTeam.Saving.Save();
            _currentTeam = _teamSlots.Teams[index];
            _anyNameEdited = false;
            _editPlayers.OnTeamChanged(_currentTeam);
            _restoreDefaultsManager.OnTeamChanged(_currentTeam);
            _currentTeam.Saving.Save();
        }

        [CoreRegisterEventHandler(typeof(HardwareBackButtonEvent))]
        private void OnHardwareButtonClick(object sender, EventArgs arg)
        {
            this.OnButtonBack();
        }

        public void OnButtonBack()
        {
            this.Publish<ButtonClickEvent>(new ButtonClickEvent(true));
            _currentTeam.Saving.Save();
            this.Publish<SceneChangeEvent>(new SceneChangeEvent(SceneName.MainMenu, null, null, LoadSceneMode.Single, false, false));
        }
        [CoreRegisterEventHandler(typeof(TeamRestoredEvent))]
        void OnTeamRestoredEvent(object sender, EventArgs arg)
        {
            var restored = arg as TeamRestoredEvent;
            // Only a confirmed restore reloads the rows; a cancelled popup leaves them unchanged.
            if (restored.Restored)
            {
                _anyNameEdited = false;
                _editPlayers.OnTeamChanged(_currentTeam);
            }
        }
    }
}
