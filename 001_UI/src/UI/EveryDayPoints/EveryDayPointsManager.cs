/*
 * Keeps the daily reward definitions and the per-day states for days 1 to 5, and claims a day's
 * reward from the web service. AssertAppropriateRewardsStates downloads the definitions, saving
 * them or falling back to the last saved copy, then marks each day Active or NonActive from the
 * login response and queues each day's token into PlayerPrefs. A GrabDailyRewardEvent reads that
 * token, runs GrabReward on a background task and publishes DailyRewardGrabbedEvent through the
 * main-thread queue. AssertAppropriateRewardsStates has to finish before any grab, because
 * IsActiveReward indexes RewardsStates and a missing day throws.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Core;
using Core.Attributes;
using Core.Collections;
using Core.InternalCommunication;
using Development.Logging;
using Saveable;
using VolleyballChampionshipsMultiWebServiceProvider;
using VolleyballChampionshipsMultiWebServiceProvider.Requests;
using VolleyballChampionshipsMultiWebServiceProvider.Responses;
using VolleyballChampionshipsMultiWebServiceProvider.Types;
using UnityEngine;
using ClientNetworkLayer.Logic;
using GameSaver = Saveable.GameSaver;

namespace UI.EveryDayPoints
{
    [CoreRegister]
    public class EveryDayPointsManager
    {
        private const string DAILY_REWARDS_FILE_NAME = "savedDailyRewards";
        /// <summary>
        /// Save record holding the reward definitions; it is replaced on every
        /// AssertAppropriateRewardsStates call.
        /// </summary>
        private Saveable.GameSaver.SaveRecord<DailyRewards> _dailyRewards;
        private readonly WebServiceProvider _webServiceProvider;
        private readonly ClientCache _clientCache;
        private readonly StoreAssets _storeAssets;
        private readonly CoreMainThreadActionsQueue _mainThreadActionsQueue;
        
        public Dictionary<RewardDay, DailyReward> RewardPerDay { get; private set; }
        public Dictionary<RewardDay, DayRewardState> RewardsStates { get; private set; }
        /// <summary>
        /// True after a successful download, or when the saved copy loaded with a non-null value.
        /// </summary>
        public bool DailyRewardsAvailable { get; private set; }

        /// <summary>
        /// One PlayerPrefs key per reward day, indexed by day minus one: day 3 uses index 2,
        /// "pointsDay3".
        /// </summary>
        private static readonly string[] _pointsDaysPrefsKeys = new string[] { "pointsDay1", "pointsDay2", "pointsDay3", "pointsDay4", "pointsDay5" };

        public EveryDayPointsManager(WebServiceProvider webServiceProvider, ClientCache clientCache, StoreAssets storeAssets, CoreMainThreadActionsQueue mainThreadActionsQueue)
        {
            _webServiceProvider = webServiceProvider;
            _clientCache = clientCache;
            _storeAssets = storeAssets;
            RewardPerDay = new Dictionary<RewardDay, DailyReward>(5);
            RewardsStates = new Dictionary<RewardDay, DayRewardState>(5);
            _mainThreadActionsQueue = mainThreadActionsQueue;

            CoreGameEventsManager.Subscribe<GrabDailyRewardEvent>(OnGrabDailyRewardEvent, true);
        }

        public async Task AssertAppropriateRewardsStates(LoginResponse loginResponse)
        {
            WebServiceResponse<List<DailyReward>> webResponse = await _webServiceProvider.GetDailyRewards();
            if (webResponse.IsSuccessful)
            {
                DailyRewards newDailyRewards = new DailyRewards()
                {
                    Rewards = webResponse.Value
                };

                // A successful response overwrites the saved file, so the fallback path later
                // loads the latest downloaded list.
                _dailyRewards = new GameSaver.SaveRecord<DailyRewards>(DAILY_REWARDS_FILE_NAME, newDailyRewards);
                _dailyRewards.Save();

                DailyRewardsAvailable = true;
            }                
            else
            {
                _dailyRewards = new GameSaver.SaveRecord<DailyRewards>(DAILY_REWARDS_FILE_NAME);
                _dailyRewards.Load();

                DailyRewardsAvailable = _dailyRewards.Value != null;
            }
            
            if (_dailyRewards.Value != null && _dailyRewards.Value.Rewards != null)
            {
                foreach (DailyReward reward in _dailyRewards.Value.Rewards)
                {
                    RewardPerDay.AddIfNotExists((RewardDay)reward.RewardDay, reward);
                }
            }

            // Runs for i = 1 to 5; Add throws for a day already in RewardsStates, so the states
            // are built only once per manager.
            for (int i = 1; i < 6; i++)
            {
                // A day counts as available only when the login response has an entry for it with
                // a non-empty token.
                bool isAvailable = loginResponse.DailyRewards.Any(r => r.RewardDay == i && !string.IsNullOrEmpty(r.RewardToken));

                // The queued lambda gets a copy of the loop variable because a for-loop shares i
                // across iterations; a lambda run after the loop would read 6 and index
                // _pointsDaysPrefsKeys[5], past the end.
                int tmp = i;
                _mainThreadActionsQueue.Enqueue
                (
                    () =>
                    {
                        string key = _pointsDaysPrefsKeys[tmp - 1];
                        // An unavailable day stores an empty string, which overwrites any token
                        // left from an earlier login.
                        string token = isAvailable ? loginResponse.DailyRewards.FirstOrDefault(d => d.RewardDay == tmp).RewardToken : string.Empty;
                        PlayerPrefs.SetString(key, token);
                        PlayerPrefs.Save();
                    }
                );

                RewardsStates.Add((RewardDay)i, isAvailable ? DayRewardState.Active : DayRewardState.NonActive);
            }
        }

        private void OnGrabDailyRewardEvent(object sender, System.EventArgs arg)
        {
            GrabDailyRewardEvent grabRewardEvent = arg as GrabDailyRewardEvent;
            // The token is read here, before the work moves to a background task; day 1 reads key
            // index 0.
            string token = PlayerPrefs.GetString(_pointsDaysPrefsKeys[(int)grabRewardEvent.Day - 1]);
            // The task is discarded, so nothing awaits it; the async overload's own try/catch logs
            // any failure.
            _ = Task.Run(async () => await OnGrabDailyRewardEvent(grabRewardEvent, token).ConfigureAwait(false)).ConfigureAwait(false);
        }

        private async Task OnGrabDailyRewardEvent(GrabDailyRewardEvent grabRewardEvent, string token)
        {
            try
            {
                // ConfigureAwait(false) lets the rest run off the calling context, which is why
                // both event publishes below go through the main-thread queue.
                bool grabSuccess = await GrabReward(grabRewardEvent.Day, token).ConfigureAwait(false);
                if (grabSuccess)
                {
                    _mainThreadActionsQueue.Enqueue
                    (
                        () =>
                        {
                            CoreGameEventsManager.Publish(this, new DailyRewardGrabbedEvent(grabRewardEvent.Day, true));
                        }
                    );
                }
                else
                {
                    _mainThreadActionsQueue.Enqueue
                   (
                       () =>
                       {
                           CoreGameEventsManager.Publish(this, new DailyRewardGrabbedEvent(grabRewardEvent.Day, false));
                       }
                   );
                }
            }
            catch(System.Exception ex)
            {
                // When an exception occurs, no DailyRewardGrabbedEvent is published; only this log
                // entry is written.
                CoreLogger.Log(this, $"Exception occur during grabbing daily reward. \n{ex}.", LogLevel.ServiceNetworkError);
            }
        }

        /// <summary>
        /// Returns false without a request when the day is not Active or the token is empty, and
        /// returns false when the response is unsuccessful.
        /// </summary>
        public async Task<bool> GrabReward(RewardDay rewardDay, string token)
        {
            if(!IsActiveReward(rewardDay))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(token))
            {

                WebServiceResponse<DailyReward> response = await _webServiceProvider.GrabDailyReward(new GrabDailyRewardRequest(_clientCache.AuthorizationToken, token)).ConfigureAwait(false);
                if (response.IsSuccessful)
                {
                    CoreLogger.Log(this, $"Grabbed reward response succressful.", LogLevel.Error);
                    // The currency, state and PlayerPrefs changes run later on the main thread,
                    // but true is returned before they run, so until then RewardsStates still
                    // shows the day as Active.
                    _mainThreadActionsQueue.Enqueue
                    (
                        () =>
                        {
                            _storeAssets.AddStars(response.Value.Currency.Quantity, true);
                            RewardsStates[rewardDay] = DayRewardState.PickedUp;
                            // Clearing the stored token means a later grab for this day sends no
                            // request.
                            PlayerPrefs.SetString(_pointsDaysPrefsKeys[(int)rewardDay - 1], string.Empty);
                            PlayerPrefs.Save();

                        }
                    );                    
                    return true;
                }
            }
            return false;
        }              

        public bool IsActiveReward(RewardDay rewardDay)
        {
            return RewardsStates[rewardDay] == DayRewardState.Active;
        }
    }
}
