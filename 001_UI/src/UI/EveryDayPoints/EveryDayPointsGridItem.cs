/*
 * Drives one day cell of the daily-reward grid. On awake it reads its day's state and reward from
 * the injected manager and shows one of three layers: regular background, pick-up button or
 * grabbed marker. Clicking the pick-up button publishes a GrabDailyRewardEvent for that day. The
 * answer comes back as a DailyRewardGrabbedEvent, which every cell receives but only the cell with
 * the matching day acts on, cross-fading to the picked-up look. The two event classes carry the
 * day between a cell and whatever handles the grab.
 */
using System;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Development.Logging;
using Sounds;
using UnityEngine;
using UnityEngine.UI;
using VolleyballChampionshipsMultiWebServiceProvider.Types;

namespace UI.EveryDayPoints
{
    /// <summary>
    /// Request published by a cell when its pick-up button is clicked; it carries only the day.
    /// </summary>
    public class GrabDailyRewardEvent : CoreGameEvent
    {
        public RewardDay Day { get; }

        public GrabDailyRewardEvent(RewardDay day)
        {
            Day = day;
        }
    }

    /// <summary>
    /// Answer to a grab request; when Grabbed is false the cell only logs and keeps its current
    /// look.
    /// </summary>
    public class DailyRewardGrabbedEvent : CoreGameEvent
    {
        public RewardDay Day { get; }

        public bool Grabbed { get; }

        public DailyRewardGrabbedEvent(RewardDay rewardDay, bool grabbed)
        {
            Grabbed = grabbed;
            Day = rewardDay;
        }
    }

    public class EveryDayPointsGridItem : CoreBehaviour
    {
        #region UnityEditor

        [SerializeField] private Transform _regularActiveBackground;
        [SerializeField] private Transform _pickUpReward;
        [SerializeField] private Transform _grabbedReward;
        /// <summary>
        /// Day this cell shows, set in the Inspector and used in OnAwake as the key into both
        /// manager dictionaries, so each cell in the grid needs its own value.
        /// </summary>
        [SerializeField] private RewardDay _rewardDay;

        #endregion

        #region Injected

        [CoreInject]
        private EveryDayPointsManager _everyDayPointsManager;

        #endregion

        #region UnityEvents

        protected override void OnAwake()
        {
            base.OnAwake();
            
            // Both dictionaries are indexed directly, so the manager must already hold entries for
            // this day when the cell wakes.
            Initialize(_rewardDay,_everyDayPointsManager.RewardsStates[_rewardDay],_everyDayPointsManager.RewardPerDay[_rewardDay]);
        }

        #endregion

        public void Initialize(RewardDay rewardDay, DayRewardState rewardState, DailyReward reward = null)
        {
            _rewardDay = rewardDay;
            switch (rewardState)
            {
                case DayRewardState.Active:
                    _regularActiveBackground.gameObject.SetActive(false);

                    _pickUpReward.gameObject.SetActive(true);
                    // Only the Active state subscribes alpha-based visibility on the pick-up
                    // group; the other two states unsubscribe it before hiding the button.
                    _pickUpReward.GetComponent<CanvasGroup>().SubscribeAlphaBasedVisibility();
                    _grabbedReward.gameObject.SetActive(false);

                    // The click listener exists only in the Active state; both other branches
                    // remove all listeners, so an inactive or picked-up day can no longer publish
                    // a grab request.
                    _pickUpReward.GetComponent<Button>().onClick.AddListener(OnActiveClick);
                    break;
                case DayRewardState.NonActive:
                    _regularActiveBackground.gameObject.SetActive(true);

                    _pickUpReward.GetComponent<CanvasGroup>().UnsubscribeAlphaBasedVisibility();
                    _pickUpReward.gameObject.SetActive(false);
                    _grabbedReward.gameObject.SetActive(false);

                    _pickUpReward.GetComponent<Button>().onClick.RemoveAllListeners();
                    break;
                case DayRewardState.PickedUp:
                    _regularActiveBackground.gameObject.SetActive(false);

                    _pickUpReward.GetComponent<CanvasGroup>().UnsubscribeAlphaBasedVisibility();
                    // The pick-up layer fades out over 0.4 s and is deactivated only in the
                    // completion callback, so the fade stays visible; meanwhile the grabbed layer
                    // is forced to zero alpha and faded in over 0.4 s, giving a cross-fade.
                    _pickUpReward.gameObject.GetComponent<CanvasGroup>().Hide(0.4f,
                        () => { _pickUpReward.gameObject.SetActive(false); });

                    _grabbedReward.gameObject.SetActive(true);
                    _grabbedReward.gameObject.GetComponent<CanvasGroup>().Hide(0.0f);
                    _grabbedReward.gameObject.GetComponent<CanvasGroup>().Show(0.4f);

                    _pickUpReward.GetComponent<Button>().onClick.RemoveAllListeners();
                    break;
            }
        }

        #region Internal Events

        [CoreRegisterEventHandler(typeof(DailyRewardGrabbedEvent))]
        private void OnDailyRewardGrabbedEvent(object sender, EventArgs arg)
        {
            // Every cell receives this broadcast; the day comparison leaves all other cells
            // untouched.
            if (arg is DailyRewardGrabbedEvent cast && cast.Day == _rewardDay)
            {
                if (cast.Grabbed)
                {
                    CoreLogger.Log(this, "Grabbed !", LogLevel.Error);
                    Initialize(cast.Day, DayRewardState.PickedUp);
                }
                else
                {
                    CoreLogger.Log(this, "Grabb failed.", LogLevel.ServiceNetworkError);
                }
            }
        }

        #endregion

        #region Buttons

        private void OnActiveClick()
        {
            // The click sound event is published before the grab request.
            this.Publish(new ButtonClickEvent(false));
            this.Publish(new GrabDailyRewardEvent(_rewardDay));
        }
        
        #endregion
    }
}
