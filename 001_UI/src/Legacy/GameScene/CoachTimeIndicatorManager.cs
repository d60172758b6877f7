/*
 * Shows a per-team coach-time marker while that team is waiting for coach time, reading both flags
 * from the injected coach-time controller. The markers are re-read at start, on game resume and
 * when a team is ready for the next play. They are forced off on pause, before the motivation
 * dialog, on a scored set and on a won match. Visibility changes only on these events, so a flag
 * change in between isn't shown until the next one.
 */
using System;
using Core;
using Core.Attributes;
using Match.InGameEvents;
using UnityEngine;
using Coach;

namespace Legacy.GameScene
{
    public class CoachTimeIndicatorManager : CoreBehaviour
    {
        [SerializeField] private GameObject _coachTimeTeamUpIndicator;
        [SerializeField] private GameObject _coachTimeTeamDownIndicator;

        [CoreInject] private GameRulesCoachTimeController _controller;

        private void Start()
        {
            SetIndicatorsVisible();
        }

        [CoreRegisterEventHandler(typeof(GameResumedEvent), false)]
        private void OnGameResumedEvent(object sender, EventArgs arg)
        {
            SetIndicatorsVisible();
        }

        [CoreRegisterEventHandler(typeof(GamePausedEvent), false)]
        private void OnGamePausedEvent(object sender, EventArgs arg)
        {
            ForceHideIndicator();
        }

        [CoreRegisterEventHandler(typeof(TeamReadyForNextPlayEvent), false)]
        private void OnTeamReadyForNextPlayEvent(object sender, EventArgs arg)
        {
            SetIndicatorsVisible();
        }

        [CoreRegisterEventHandler(typeof(TeamMotivationDialogWillShowEvent), false)]
        private void OnTeamMotivationDialogWillShowEvent(object sender, EventArgs arg)
        {
            ForceHideIndicator();
        }

        [CoreRegisterEventHandler(typeof(TeamScoredSetEvent), false)]
        private void OnTeamScoredSetEvent(object sender, EventArgs arg)
        {
            ForceHideIndicator();
        }

        [CoreRegisterEventHandler(typeof(TeamWonMatchEvent), false)]
        private void OnTeamWonMatchEvent(object sender, EventArgs arg)
        {
            ForceHideIndicator();
        }

        /// <summary>
        /// Each indicator mirrors its own team's waiting flag, so both can be visible at once.
        /// </summary>
        private void SetIndicatorsVisible()
        {
            this._coachTimeTeamUpIndicator.SetActive(this._controller.CoachTimeInfo.IsWaitingTeamUp);
            this._coachTimeTeamDownIndicator.SetActive(this._controller.CoachTimeInfo.IsWaitingTeamDown);
        }

        /// <summary>
        /// Hides both whatever the controller's state; the next resume or ready event restores
        /// them.
        /// </summary>
        private void ForceHideIndicator()
        {
            this._coachTimeTeamUpIndicator.SetActive(false);
            this._coachTimeTeamDownIndicator.SetActive(false);
        }
    }
}
