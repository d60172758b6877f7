/*
 * Runs a hold-to-fast-forward control for single-player matches. Challenges, motivation talks,
 * contender changes and trainer time enable a skip button. Scored points, the motivation dialog
 * and both teams reaching serve positions disable it. While the hold button is pressed and the
 * skip button is active, time runs four times faster; otherwise it runs at normal speed.
 */
using System;
using Core.Attributes;
using Match.InGameEvents;
using Rules;
using UI.Controls;
using UnityEngine;

namespace Legacy.GameScene
{
    public class HoldUpToSpeed : Core.CoreBehaviour
    {
        [SerializeField] private bool _isMultiplayer;

        [SerializeField] private HoldButton _holdUpButton;

        [SerializeField] private GameObject _skipButton;

        [CoreInject] private GameRules _gameRules;

        private void SetButtonSkipEnabled(bool enable)
        {
            // In multiplayer this class never changes the skip button, so it keeps whatever state
            // the scene gave it.
            if (_isMultiplayer)
            {
                return;
            }

            // Hiding a visible button also resets timeScale to 1. Without this, a press still held
            // when the button disappears would leave the game running at 4x.
            if (!enable && _skipButton.activeInHierarchy)
            {
                Time.timeScale = 1;
            }
            _skipButton.SetActive(enable);
        }

        private void Start()
        {
            _holdUpButton.PressedStateChanged += OnButtonPressedStateChanged;
        }

        [CoreRegisterEventHandler(typeof(TeamScoredPointUpdateEvent))]
        private void OnTeamScoredPointUpdatedEvent(object sender, EventArgs arg)
        {
            SetButtonSkipEnabled(false);
        }

        [CoreRegisterEventHandler(typeof(TeamTookChallengeEvent))]
        private void OnTeamTookChallengeEvent(object sender, EventArgs arg)
        {
            SetButtonSkipEnabled(true);
        }

        [CoreRegisterEventHandler(typeof(TeamMotivationTalkStartedEvent))]
        private void OnTeamMotivationTalkStartedEvent(object sender, EventArgs arg)
        {
            SetButtonSkipEnabled(true);
        }

        [CoreRegisterEventHandler(typeof(TeamChangedContenderStartedEvent))]
        private void OnTeamChangedContenderStartedEvent(object sender, EventArgs arg)
        {
            SetButtonSkipEnabled(true);
        }

        [CoreRegisterEventHandler(typeof(TeamTrainerTimeStartedEvent))]
        private void OnTeamTrainerTimeStartedEvent(object sender, EventArgs arg)
        {
            SetButtonSkipEnabled(true);
        }

        [CoreRegisterEventHandler(typeof(GameServingOnPositionsEvent))]
        private void OnGameServingOnPositionsEvent(object sender, EventArgs arg)
        {
            // The button is disabled only once both teams are in position. If only one team has
            // arrived, the button stays as it was.
            if (_gameRules.TeamDown.ServePositions.IsTeamOnServingPositions &&
                _gameRules.TeamUp.ServePositions.IsTeamOnServingPositions)
            {
                SetButtonSkipEnabled(false);
            }
        }

        [CoreRegisterEventHandler(typeof(TeamMotivationDialogWillShowEvent))]
        private void OnTeamMotivationDialogWillShow(object sender, EventArgs arg)
        {
            SetButtonSkipEnabled(false);
        }

        private void OnButtonPressedStateChanged(bool pressing)
        {
            // The speed is recomputed on every press change. For example, pressing while the skip
            // button is hidden gives 1, not 4.
            Time.timeScale = pressing && _skipButton.activeInHierarchy ? 4 : 1;
        }
    }
}
