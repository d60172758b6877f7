using Core;
using Core.Attributes;
using Saveable;
using Sounds;
using UI.Controls;
using UI.Experience;
using UI.Popups;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UI.EveryDayPointsLegacy
{
    /// <summary>
    /// Once initialized (auto), update the daysSequence
    /// corresponding to the current date.
    /// </summary>
    // ReSharper disable once CheckNamespace
    [RequireComponent(typeof(EveryDayPointsTimer))]
    [RequireComponent(typeof(EveryDayPointsGridManagerLegacy))]
    public class EveryDayPointsSceneManagerLegacy : CoreBehaviour
    {
        #region Exposed

        /// <summary>
        /// Only gates the days-sequence log.
        /// </summary>
        private bool
            ShowDebug =
                false; // Change it only for debugging purpose, else it will spam on the console. On live must be false.

        public GameObject RewardBar;
        public Text RewardBarText;
        public GameObject TimeBar;

        #endregion

        public EveryDayPointsManagerLegacy PointsManager { get; internal set; }

        EveryDayPointsTimer _timer;
        EveryDayPointsGridManagerLegacy _gridManager;

        #region Injected

        [CoreInject] private GameTranslator _gameTranslator;
        [CoreInject] private VirtualStoreAssets _virtualStoreAssets;

        #endregion

        protected override void OnAwake()
        {
            base.OnAwake();

            // Get manager
            PointsManager = FindObjectOfType<EveryDayPointsManagerLegacy>();

            // Get managers
            _timer = GetComponent<EveryDayPointsTimer>();
            _gridManager = GetComponent<EveryDayPointsGridManagerLegacy>();
        }

        void Start()
        {
            // Top bar
            this.Publish(new TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate("EVERY_DAY_POINTS_TITLE"), true, true));

            // Without a points manager, the grid, timer and reward bar are never initialized.
            if (PointsManager == null)
            {
                return;
            }

            if (_gridManager != null)
            {
                _gridManager.Init(this);
            }

            if (_timer != null)
            {
                _timer.Ev_TimerCompleted += OnTimerCompleted;
                _timer.Init(PointsManager);
            }

            CheckIfCanRewardForDay();
        }

        private void OnTimerCompleted()
        {
            // The one-shot subscription is removed in the handler, so each timer completion gets
            // exactly one update.
            PointsManager.OnDaysSequenceSet += OnTimerSequenceUpdate;
            PointsManager.Check();
        }

        private void OnTimerSequenceUpdate()
        {
            PointsManager.OnDaysSequenceSet -= OnTimerSequenceUpdate;

            int daysSequence = PointsManager.DaysSequence;
            if (ShowDebug)
            {
                Debug.Log("DAYS SEQUENCE = " + daysSequence);
            }

            // If 1 then we go back to 1 day, meaning that the progression will restart from 0. Can happen with dev tools.
            if (daysSequence == 1)
            {
                // A sequence back at 1 means progress restarted, so every day is redrawn, not just
                // one.
                _gridManager.ReloadAllDays();
            }
            else
            {
                _gridManager.ReloadDay(daysSequence);
            }

            CheckIfCanRewardForDay();

            // Update timer, as the days sequence has been fixed.
            _timer.RefreshTimer();
        }


        /// <summary>
        /// Triggered by the Timer event OnTimerCompleted, we update the days sequence (which mean to make up to) the current day.
        /// Then we need to check if we can reward the player for the current day i.e.  if the player has reached the time required
        /// from start of the challenge (or since previous reward next day).
        /// </summary>
        public void CheckIfCanRewardForDay()
        {
            // Shows either the reward bar or the time bar, never both.
            var daySequence = PointsManager.DaysSequence;
            if (PointsManager.CheckIfCanRewardForDay(daySequence))
            {
                var rewardBarText = _gameTranslator.Translate("EVERY_DAY_POINTS_REWARD_BAR_TEXT");
                RewardBarText.text = string.Format(rewardBarText, daySequence);
                RewardBar.SetActive(true);
                TimeBar.SetActive(false);
            }
            else
            {
                TimeBar.SetActive(true);
                RewardBar.SetActive(false);
            }
        }

        public void SetRewardForDay(int day)
        {
            // The currency key comes from the current sequence, not from the day parameter, so
            // both should match.
            var currentDaySequence = PointsManager.DaysSequence;

            string virtualCurrency =
                string.Format("currency_from_every_day_points_day_{0}", currentDaySequence);
            int reward = VirtualStoreAssets.GetVirtualCurrencyAmountFromAction(virtualCurrency);
            PointsManager.SetRewardForDay(day, reward);
            _virtualStoreAssets.AddVirtualCurrency(virtualCurrency);

            this.Publish(new ExperienceGainedEvent());

            // Day 5 ends the series with a popup; the bars refresh only after it is closed.
            if (day == 5)
            {
                // Congratulations popup !
                this.Publish(new ShowPopupEvent(PopupOptions.Positive,
                        "EVERY_DAY_POINTS_CONGRATULATIONS_POPUP_TITLE", "EVERY_DAY_POINTS_CONGRATULATIONS_POPUP_MSG",
                    OnCongratulationsPopupBtnClick));
            }
            else
            {
                CheckIfCanRewardForDay();
            }
        }

        private void OnCongratulationsPopupBtnClick(PopupResult result)
        {
            CheckIfCanRewardForDay();
        }
    }
}
