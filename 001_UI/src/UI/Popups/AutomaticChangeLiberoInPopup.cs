/*
 * Asks the player whether to accept an automatic libero substitution. ShowPopup reports both
 * whether the dialog opened and the remembered answer. A consumed
 * AutomaticChangeLiberoInPopupEvent reaches ShowPopup, which skips the dialog when a decision is
 * remembered for the set or permanently. In both cases it passes a bool2: x says whether the
 * dialog opened, y carries LastDecision. Confirm and Cancel both go through OnButtonClicked, which
 * saves the checkboxes, records the answer and commits the team's changes with it. A scored set
 * clears the per-set memory.
 */
using System;
using Core;
using Core.Attributes;
using Legacy.TeamsAndContenders;
using Saveable;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Popups
{
    public class AutomaticChangeLiberoInPopupEvent : Core.InternalCommunication.CoreGameEvent
    {
        public TeamScript Team { get; }
        public TeamChangeContenderInfo ChangeInfo { get; }
        /// <summary>
        /// x tells whether the dialog opened; y is the stored earlier decision, not the answer to
        /// this prompt, which is given later through the commit.
        /// </summary>
        public Action<bool2> OnResult { get; }
        public AutomaticChangeLiberoInPopupEvent(TeamScript team, TeamChangeContenderInfo changeInfo, Action<bool2> callback)
        {
            Team = team;
            ChangeInfo = changeInfo;
            OnResult = callback;
        }
    }
    public class AutomaticChangeLiberoInPopup : CoreBehaviour
    {
        public const string KEY_DONT_SHOW_EVER = "keyAutomaticChangeLiberoInPopupDontShowEver";
        /// <summary>
        /// Holds the accept or reject answer that is replayed while the permanent opt-out is set.
        /// </summary>
        public const string KEY_DONT_SHOW_EVER_DECISION = "keyAutomaticChangeLiberoInPopupDontShowEverDECISION";
        [SerializeField] private GameObject _dialogObject;
        [SerializeField] private Toggle _checkBoxDontShowInSet;
        [SerializeField] private Toggle _checkBoxDontShowInGame;
        [SerializeField] private GameObject _pauseButton;
        
        [CoreInject] private GameRulesContendersChanges _gameRulesContendersChanges;

        /// <summary>
        /// Static, so it is shared by every instance and outlives this object; it changes only on a
        /// scored set or a button press.
        /// </summary>
        public static bool RememberDecisionInThisSet { get; set; }

        public bool DontShowInThisSet { get; private set; }
        private bool DontShowEver
        {
            get => PlayerPrefs.GetInt(KEY_DONT_SHOW_EVER, 0) != 0;
            set => PlayerPrefs.SetInt(KEY_DONT_SHOW_EVER, value ? 1 : 0);
        }
        private bool DontShowEverDecision
        {
            get => PlayerPrefs.GetInt(KEY_DONT_SHOW_EVER_DECISION, 0) != 0;
            set => PlayerPrefs.SetInt(KEY_DONT_SHOW_EVER_DECISION, value ? 1 : 0);
        }

        /// <summary>
        /// With the permanent opt-out off, the getter returns the in-memory answer, which starts
        /// false; with it on, it returns the persisted answer. The setter always updates memory but
        /// writes to PlayerPrefs only while the opt-out is already on.
        /// </summary>
        public bool LastDecision
        {
            get => !DontShowEver ? _lastDecision : DontShowEverDecision;
            set
            {
                if (DontShowEver)
                {
                    DontShowEverDecision = value;
                }
                _lastDecision = value;
            }
        }
        
        private TeamScript _team;
        private bool _lastDecision;

        [CoreRegisterEventHandler(typeof(Match.InGameEvents.TeamScoredSetEvent), false)]
        private void OnTeamScoredSetEvent(object sender, EventArgs arg)
        {
            DontShowInThisSet = false;
            RememberDecisionInThisSet = false;
        }

        [CoreRegisterEventHandler(typeof(AutomaticChangeLiberoInPopupEvent), false)]
        private void OnAutomaticChangeLiberoInPopupEvent(object sender, EventArgs arg)
        {
            var evt = arg as AutomaticChangeLiberoInPopupEvent;
            evt.Consumed = true;
            ShowPopup(evt.Team, evt.ChangeInfo, evt.OnResult);
        }
        void ShowPopup(TeamScript team, TeamChangeContenderInfo changeInfo, Action<bool2> callback)
        {
            _team = team;
            // Example: the player ticked the permanent box and pressed Cancel; every later request
            // skips the dialog and receives bool2(false, false).
            if (RememberDecisionInThisSet || DontShowEver)
            {
                callback?.Invoke(new bool2(false, LastDecision));
                return;
            }
            SetPopupVisible(true);
            // y here is the answer from the previous prompt, since the current one has not been
            // given yet.
            callback?.Invoke(new bool2(true, LastDecision));
        }

        private void SetPopupVisible(bool visible)
        {
            _dialogObject.SetActive(visible);
            _pauseButton.SetActive(!visible);
        }

        private void OnButtonClicked(bool accept)
        {
            Publish(new Sounds.ButtonClickEvent());
            RememberDecisionInThisSet = _checkBoxDontShowInSet.isOn;
            // Must run before LastDecision is assigned, because the setter persists the answer
            // only if the permanent opt-out is already on; with the order swapped, a first-time
            // tick would leave no stored decision.
            DontShowEver = _checkBoxDontShowInGame.isOn;
            SetPopupVisible(false);
            LastDecision = accept;
            // accept is passed through, so Cancel commits with false and Confirm with true.
            _gameRulesContendersChanges.OnCommitChanges(_team, accept);
        }

        public void OnToggleValueChanged(bool value)
        {
            Publish(new Sounds.ButtonClickEvent());
        }

        public void OnConfirmButtonClicked()
        {
            OnButtonClicked(true);
        }

        public void OnCancelButtonClicked()
        {
            OnButtonClicked(false);
        }
    }
}
