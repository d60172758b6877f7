/*
 * Declares the request event for the libero-in-front notice and the component that answers it. The
 * event carries a team and a callback. The handler consumes it and calls ShowPopup, which reports
 * false when the player opted out for this set or permanently, and otherwise opens the dialog and
 * reports true. The team waits in _team until the single button is pressed. The press saves both
 * opt-out checkboxes, closes the dialog and hands the team to OnPrepareAutomaticChangesConfirm
 * rather than committing directly.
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
    public class ShowAutomaticChangeLiberoInFrontPopupEvent : Core.InternalCommunication.CoreGameEvent
    {
        public TeamScript Team { get; }
        /// <summary>
        /// Receives true if the dialog was opened and false if it was skipped; it is not called
        /// again on dismissal.
        /// </summary>
        public Action<bool> OnResult { get; }
        public ShowAutomaticChangeLiberoInFrontPopupEvent(TeamScript team, Action<bool> callback)
        {
            Team = team;
            OnResult = callback;
        }
    }
    public class AutomaticChangeLiberoInFronPopup : CoreBehaviour
    {
        /// <summary>
        /// Separate PlayerPrefs key, so opting out here does not silence the other libero popups.
        /// </summary>
        private const string KEY_DONT_SHOW_EVER = "keyAutomaticChangeLiberoInFrontPopupDontShowEver";
        [SerializeField] private GameObject _dialogObject;
        [SerializeField] private Toggle _checkBoxDontShowInSet;
        [SerializeField] private Toggle _checkBoxDontShowInGame;
        [SerializeField] private GameObject _pauseButton;
        
        [CoreInject] private GameRulesContendersChanges _gameRulesContendersChanges;

        /// <summary>
        /// Per-set opt-out, in memory only and reset by the scored-set handler.
        /// </summary>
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
            DontShowInThisSet = false;
        }

        [CoreRegisterEventHandler(typeof(ShowAutomaticChangeLiberoInFrontPopupEvent), false)]
        private void OnShowAutomaticChangeLiberoInFrontPopupEvent(object sender, EventArgs arg)
        {
            var evt = arg as ShowAutomaticChangeLiberoInFrontPopupEvent;
            evt.Consumed = true;
            ShowPopup(evt.Team, evt.OnResult);
        }
        void ShowPopup(TeamScript team, Action<bool> callback)
        {
            _team = team;
            // Either opt-out skips the dialog; the team is still stored before returning.
            if (DontShowInThisSet || DontShowEver)
            {
                callback?.Invoke(false);
                return;
            }
            SetPopupVisible(true);
            // Fires immediately on opening, not when the button is pressed.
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
            DontShowEver = _checkBoxDontShowInGame.isOn;
            SetPopupVisible(false);
            // Unlike the canceled and out popups, this press does not commit; it passes the team
            // to the confirmation preparation step.
            _gameRulesContendersChanges.OnPrepareAutomaticChangesConfirm(_team);
        }

        public void OnToggleValueChanged(bool value)
        {
            Publish(new Sounds.ButtonClickEvent());
        }
    }
}
