/*
 * Drives the coach-time button and waiting overlay on the in-match pause screen from state held by
 * GameRulesCoachTimeController. The remaining-time label is filled on Start and again on every
 * pause; the overlay is shown while either team waits for coach time and is refreshed on pause and
 * when a team is ready for the next play.
 */
using Coach;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Match.InGameEvents;
using UnityEngine;
using UnityEngine.UI;
using UI.Popups;

namespace Legacy.GameScene
{
    public class CoachTimePauseOptionController : CoreBehaviour
    {
        /// <summary>
        /// True while either team's waiting flag is set; CoachTimeManager.Hide clears both.
        /// </summary>
        private bool IsWaiting => _coachTimeController.CoachTimeInfo.IsWaitingTeamDown ||
                                  _coachTimeController.CoachTimeInfo.IsWaitingTeamUp;

        #region editor field

        [SerializeField]
        private GameObject _waitingOverlay;

        [SerializeField]
        private Text _trainerTimeLeftText;
        
        [CoreInject]
        private GameRulesCoachTimeController _coachTimeController;
        
        #endregion

        private void Start()
        {
            _trainerTimeLeftText.text = _coachTimeController.TimeLeftText(textColor:"<color=#55C7F0>/</color>");
        }

        public void OnTrainerTimeBtnClick()
        {
            // Only the TeamDown count is checked; at zero a popup is shown, otherwise this click
            // does nothing here.
            if (_coachTimeController.CoachTimeInfo.TeamDownCoachTimesLeft == 0)
            {
                this.Publish(new ShowPopupEvent(PopupOptions.Positive,
                    null, "COACH_TIME_NO_AVAILABLE_DIALOG_MSG", null));
            }
        }
        
        [CoreRegisterEventHandler(typeof(TeamReadyForNextPlayEvent))]
        private void OnTeamReadyForNextPlayEvent(object sender, System.EventArgs arg)
        {
            _waitingOverlay.SetActive(IsWaiting);
        }
        
        [CoreRegisterEventHandler(typeof(GamePausedEvent))]
        private void OnGamePausedEvent(object sender, System.EventArgs arg)
        {
            
            _waitingOverlay.SetActive(IsWaiting);
            _trainerTimeLeftText.text = _coachTimeController.TimeLeftText(textColor:"<color=#55C7F0>/</color>");
        }
    }
}
