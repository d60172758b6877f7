/*
 * Shows a one-button notice that an automatic libero change was canceled, naming the player given
 * by the change info's PlayerOutId. The player can hide it for the current set or permanently. An
 * incoming AutomaticChangeLiberoInCanceledPopupEvent is consumed and passed to ShowPopup.
 * ShowPopup either reports through the callback that nothing was shown, or fills the text, opens
 * the dialog and reports true. The team stays in _team until the button press, which saves both
 * checkboxes, closes the dialog and commits that team's changes. A scored set clears the per-set
 * opt-out.
 */
using System;
using UnityEngine.UI;
using Core;
using Core.Attributes;
using Legacy.TeamsAndContenders;
using Saveable;
using UnityEngine;

namespace UI.Popups
{
    public class AutomaticChangeLiberoInCanceledPopup : CoreBehaviour
    {
        /// <summary>
        /// PlayerPrefs key, so the permanent opt-out survives restarts; each libero popup class
        /// here uses a different key.
        /// </summary>
        private const string KEY_DONT_SHOW_EVER = "keyAutomaticChangeLiberoInCanceledDontShowEver";
        [SerializeField] private GameObject _dialogObject;
        [SerializeField] private Toggle _checkBoxDontShowInSet;
        [SerializeField] private Toggle _checkBoxDontShowInGame;
        [SerializeField] private GameObject _pauseButton;
        [SerializeField] private Text _contentText;

        [CoreInject] private GameRulesContendersChanges _gameRulesContendersChanges;
        [CoreInject] private GameTranslator _gameTranslator;

        /// <summary>
        /// Kept in memory only; cleared when a set is scored.
        /// </summary>
        public bool DontShowInThisSet { get; private set; }
        /// <summary>
        /// Reads or writes PlayerPrefs on every access rather than caching; any nonzero stored int
        /// counts as true.
        /// </summary>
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

        [CoreRegisterEventHandler(typeof(AutomaticChangeLiberoInCanceledPopupEvent), false)]
        private void OnAutomaticChangeLiberoInCanceledPopupEvent(object sender, EventArgs arg)
        {
            var evt = arg as AutomaticChangeLiberoInCanceledPopupEvent;
            evt.Consumed = true;
            ShowPopup(evt.Team, evt.ChangeInfo, evt.OnResult);
        }
        void ShowPopup(TeamScript team, TeamChangeContenderInfo changeInfo, Action<bool> callback)
        {
            _team = team;
            // When suppressed the callback gets false, the dialog stays hidden and no commit is
            // triggered from here for this request.
            if (DontShowInThisSet || DontShowEver)
            {
                callback?.Invoke(false);
                return;
            }
            _contentText.text =
                _gameTranslator.Translate("AUTOMATIC_CHANGE_LIBERO_IN_CANCELED_MESSAGE", _team.GetContenderById(changeInfo.PlayerOutId).TextUi.DisplayText);
            SetPopupVisible(true);
            // Called right after opening, before the player answers, so true only means the dialog
            // is now on screen.
            callback?.Invoke(true);
        }

        private void SetPopupVisible(bool visible)
        {
            _dialogObject.SetActive(visible);
            // The pause button is hidden while the dialog is open and restored when it closes.
            _pauseButton.SetActive(!visible);
        }
        public void OnButtonClicked()
        {
            Publish(new Sounds.ButtonClickEvent());
            DontShowInThisSet = _checkBoxDontShowInSet.isOn;
            DontShowEver = _checkBoxDontShowInGame.isOn;
            SetPopupVisible(false);
            // Commits with true for the team captured in ShowPopup, after the checkbox choices
            // have been stored.
            _gameRulesContendersChanges.OnCommitChanges(_team, true);
        }

        public void OnToggleValueChanged(bool value)
        {
            Publish(new Sounds.ButtonClickEvent());
        }
    }
}
