/*
 * Defines the request event for the libero-out notice and the component that displays it. The
 * handler consumes the event and passes its team and callback to ShowPopup. If the player opted
 * out for this set or for good, ShowPopup returns false through the callback without showing
 * anything. Otherwise it opens the dialog and returns true. The team is held in _team until the
 * single button is pressed, which saves both opt-out checkboxes, closes the dialog, restores the
 * pause button and commits the team's changes with true.
 */
using System;
using Core;
using Core.Attributes;
using Legacy.TeamsAndContenders;
using Saveable;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Popups
{
    public class ShowAutomaticChangeLiberoOutPopupEvent : Core.InternalCommunication.CoreGameEvent
    {
        public TeamScript Team { get; }
        /// <summary>
        /// Told only whether the dialog opened; it learns nothing about when the player dismisses
        /// it.
        /// </summary>
        public Action<bool> OnResult { get; }
        public ShowAutomaticChangeLiberoOutPopupEvent(TeamScript team, Action<bool> callback)
        {
            Team = team;
            OnResult = callback;
        }
    }
    public class AutomaticChangeLiberoOutPopup : CoreBehaviour
    {
        /// <summary>
        /// Own PlayerPrefs key, independent of the other libero popups.
        /// </summary>
        private const string KEY_DONT_SHOW_EVER = "keyAutomaticChangeLiberoOutPopupDontShowEver";
        [SerializeField] private GameObject _dialogObject;
        [SerializeField] private Toggle _checkBoxDontShowInSet;
        [SerializeField] private Toggle _checkBoxDontShowInGame;
        [SerializeField] private GameObject _pauseButton;
        
        [CoreInject] private GameRulesContendersChanges _gameRulesContendersChanges;

        public bool DontShowInThisSet { get; private set; }
        private bool DontShowEver
        {
            get => PlayerPrefs.GetInt(KEY_DONT_SHOW_EVER, 0) != 0;
            set => PlayerPrefs.SetInt(KEY_DONT_SHOW_EVER, value ? 1 : 0);
        }

        private TeamScript _team;

        [CoreRegisterEventHandler(typeof(Match.InGameEvents.TeamScoredSetEvent), false)]
        private void OnTeamScoredSetEvent(object sender, EventArgs arg)
        {
            // Only the per-set opt-out resets on a new set; the permanent one stays in
            // PlayerPrefs.
            DontShowInThisSet = false;
        }

        [CoreRegisterEventHandler(typeof(ShowAutomaticChangeLiberoOutPopupEvent), false)]
        private void OnShowAutomaticChangeLiberoOutPopupEvent(object sender, EventArgs arg)
        {
            var evt = arg as ShowAutomaticChangeLiberoOutPopupEvent;
            evt.Consumed = true;
            ShowPopup(evt.Team, evt.OnResult);
        }
        void ShowPopup(TeamScript team, Action<bool> callback)
        {
            _team = team;
            if (DontShowInThisSet || DontShowEver)
            {
                callback?.Invoke(false);
                return;
            }
            SetPopupVisible(true);
            callback?.Invoke(true);
        }

        private void SetPopupVisible(bool visible)
        {
            _dialogObject.SetActive(visible);
            _pauseButton.SetActive(!visible);
        }
        public void OnButtonClicked()
        {
            Publish(new Sounds.ButtonClickEvent());
            DontShowInThisSet = _checkBoxDontShowInSet.isOn;
            // Once true is stored, ShowPopup returns early on every later call, so this dialog is
            // not shown again to change it.
            DontShowEver = _checkBoxDontShowInGame.isOn;
            SetPopupVisible(false);
            _gameRulesContendersChanges.OnCommitChanges(_team, true);
        }

        public void OnToggleValueChanged(bool value)
        {
            Publish(new Sounds.ButtonClickEvent());
        }
    }
}
