/*
 * Shows rewarded video ads from two providers, Unity Ads and Google Mobile Ads (AdMob), and builds
 * bottom banner views. The constructor queues both SDK initialisations onto the main-thread
 * actions queue. Callers then call IsAvailable, which rebuilds the list of providers holding a
 * ready ad, and ShowAd, which alternates between those providers and reports a ShowResult to the
 * caller's callback. AdMob reports through SDK events, so its callback is kept in a field until
 * the close event, which also starts loading the next ad.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Attributes;
using Development.Logging;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Ads
{
    [CoreRegister]
    public class AdsManager
    {
        /// <summary>
        /// Placement id used both for the readiness check and for showing the Unity ad.
        /// </summary>
        private const string REWARDER_VIDEO_ZONE = "rewardedVideo";

        private readonly IAdsKeyProvider    _adsKeyProvider;
        private readonly CoreMainThreadActionsQueue _mainThreadActionsQueue;

        private bool                        _processing;
        private bool                        _adMobaRewarded;

        /// <summary>
        /// Holds the caller's callback for the AdMob ad in flight; only one is kept, so a second
        /// ShowAdMobaAds before the close event replaces it.
        /// </summary>
        private Action<ShowResult> _advertisementShownResult;
        /// <summary>
        /// Remembered across ShowAd calls so SelectProvider can alternate.
        /// </summary>
        private AdsProvider _lastProvider = AdsProvider.NoProvider;

        private bool _isShowing;

        /// <summary>
        /// True while either a Unity ad is on screen or AdMob's opened event has fired without its
        /// closed event yet.
        /// </summary>
        public bool IsShowing => Advertisement.isShowing || _isShowing;

        private enum AdsProvider
        {
            NoProvider = -1,
            UnityAds = 1,
            AdMoba = 2
        }

        public AdsManager(IAdsKeyProvider adsKeyProvider, CoreMainThreadActionsQueue mainThreadActionsQueue)
        {
            _adsKeyProvider = adsKeyProvider;
            _mainThreadActionsQueue = mainThreadActionsQueue;

            // Filled only by IsAvailable and read by SelectProvider.
            _availableProviders = new List<AdsProvider>(3);

            // SDK setup runs from the queue rather than in the constructor; each Init method logs
            // its own exception, so a Unity Ads failure does not stop AdMob setup.
            _mainThreadActionsQueue.Enqueue(() =>
            {
                InitUnityAds();
                InitAdMoba();
            });
        }

        private readonly List<AdsProvider> _availableProviders;

        /// <summary>
        /// Must run before ShowAd, since ShowAd selects from the list built here; AdMob goes in
        /// first, so with no earlier choice it is preferred. Any exception makes it report false.
        /// </summary>
        public bool IsAvailable()
        {
            CoreLogger.Log(this, "Try to fix ads.", LogLevel.ToDo);
            try
            {
                var unityReady = Advertisement.isSupported && Advertisement.IsReady(REWARDER_VIDEO_ZONE);
                var mobaReady = RewardBasedVideoAd.Instance.IsLoaded();

                _availableProviders.Clear();
                if (mobaReady)
                {
                    _availableProviders.Add(AdsProvider.AdMoba);
                }
                if (unityReady)
                {
                    _availableProviders.Add(AdsProvider.UnityAds);
                }

                return unityReady || mobaReady;
            }
            catch
            {
                return false;
            }
        }


        #region Provider Selection

        /// <summary>
        /// With both ready the list is [AdMoba, UnityAds]: the first call picks AdMoba (no previous
        /// choice), the next picks UnityAds as the entry differing from the last, and the next
        /// picks AdMoba again. With one ready it is picked every time; with none the result is
        /// NoProvider.
        /// </summary>
        private AdsProvider SelectProvider()
        {
            if (_availableProviders.Count == 0)
            {
                _lastProvider = AdsProvider.NoProvider;
            }
            else if (_lastProvider == AdsProvider.NoProvider)
            {
                _lastProvider = _availableProviders[0];
            }
            else if (_availableProviders.Exists(x => x != _lastProvider))
            {
                _lastProvider = _availableProviders.Find(x => x != _lastProvider);
            }
            else
            {
                _lastProvider = _availableProviders[0];
            }

            return _lastProvider;
        }

        #endregion

        #region InitADS

        private void InitUnityAds()
        {
            try
            {
                if (Advertisement.isSupported)
                {
                    Advertisement.Initialize(_adsKeyProvider.UnitAdsGameId, false);
                    Advertisement.debugMode = Debug.isDebugBuild;
                }
            }
            catch (Exception e)
            {
                CoreLogger.Log(this, $"Exception occur during UNITY's ADS initialization. \n{e}", LogLevel.Error);
            }
        }

        private void InitAdMoba()
        {
            try
            {
                MobileAds.Initialize(_adsKeyProvider.AdMobGameId);
                RewardBasedVideoAd.Instance.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
                RewardBasedVideoAd.Instance.OnAdClosed += HandleRewardBasedVideoClosed;
                RewardBasedVideoAd.Instance.OnAdOpening += HandleRewardBasedVideoOpened;
                RewardBasedVideoAd.Instance.OnAdRewarded += HandleRewardBasedVideoRewarded;
                LoadAdMobaVideoAd();
            }
            catch (Exception e)
            {
                CoreLogger.Log(this, $"Exception occur during Moba ads initialization. \n{e}", LogLevel.Error);
            }
        }

        private void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            // Retries through the queue after a delay instead of reloading at once.
            _mainThreadActionsQueue.Enqueue(LoadAdMobaVideoAdWhenFailed());
        }

        private void HandleRewardBasedVideoOpened(object sender, EventArgs args)
        {
            _isShowing = true;
        }

        private void HandleRewardBasedVideoRewarded(object sender, Reward args)
        {
            _adMobaRewarded = true;
        }

        private void HandleRewardBasedVideoClosed(object sender, EventArgs args)
        {
            // Finished only if the rewarded event arrived before closing, otherwise Skipped; the
            // callback runs before the state below is reset.
            _advertisementShownResult?.Invoke(_adMobaRewarded ? ShowResult.Finished : ShowResult.Skipped);

            _processing = false;
            _isShowing = false;
            _adMobaRewarded = false;
            _advertisementShownResult = null;

            // Starts loading the next ad so a later IsAvailable can see one ready.
            LoadAdMobaVideoAd();
        }

        private void LoadAdMobaVideoAd()
        {
            var adMobAdBuilder = new AdRequest.Builder().Build();

            RewardBasedVideoAd.Instance.LoadAd(adMobAdBuilder, _adsKeyProvider.AdMobVideoId);
        }

        private IEnumerator LoadAdMobaVideoAdWhenFailed()
        {
            // Real-time seconds, so the 30-second wait ignores Time.timeScale.
            yield return new WaitForSecondsRealtime(30);

            LoadAdMobaVideoAd();
        }
        #endregion

        /// <summary>
        /// Builds the banner view and wraps it; no load request is made in this method.
        /// </summary>
        public IAdBanner ShowAdBanner()
        {
            var bannerView = new BannerView(
                _adsKeyProvider.AdMobBannerId,
                AdSize.SmartBanner,
                AdPosition.Bottom);

            var adBannerWrapper = new AdMobBannerWrapper(bannerView);

            return adBannerWrapper;
        }

        public void ShowAd(Action<ShowResult> onResult)
        {
            _processing = false;

            var provider = SelectProvider();

            switch (provider)
            {
                case AdsProvider.UnityAds:
                    ShowUnityAds(onResult);
                    break;
                case AdsProvider.AdMoba:
                    ShowAdMobaAds(onResult);
                    break;
                default:
                    // NoProvider, reached when the last IsAvailable found nothing ready or was
                    // never called, reports Failed at once.
                    onResult?.Invoke(ShowResult.Failed);
                    break;
            }
        }

        private void ShowUnityAds(Action<ShowResult> onResult)
        {
            // Readiness is checked again because it may have changed since IsAvailable built the
            // list.
            if (Advertisement.IsReady(REWARDER_VIDEO_ZONE))
            {
                _processing = true;
                var options = new ShowOptions
                    {
                        resultCallback = result =>
                        {
                            _processing = false;
                            onResult?.Invoke(result);
                        }
                    };
                Advertisement.Show(REWARDER_VIDEO_ZONE, options);
            }
            else
            {
                onResult?.Invoke(ShowResult.Failed);
            }
        }

        private void ShowAdMobaAds(Action<ShowResult> onResult)
        {
            if (RewardBasedVideoAd.Instance.IsLoaded())
            {
                _processing = true;

                _advertisementShownResult = onResult;

                RewardBasedVideoAd.Instance.Show();
            }
            else
            {
                onResult?.Invoke(ShowResult.Failed);
            }
        }
    }
}
