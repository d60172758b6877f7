/*
 * Shows rewarded video ads from two networks, Unity Ads and AdMob, plus AdMob banners, through one
 * persistent manager object. Awake keeps a single instance, takes ad keys from
 * AdsKeyProviderFactory and starts both networks. IsAvailable must be called before ShowAd,
 * because it rebuilds the static list of ready networks that SelectProvider rotates through. Unity
 * Ads results go straight to the caller's callback, while AdMob events only set flags that Update
 * later turns into the callback and the next ad load. A failed AdMob load leads to another attempt
 * after 30 seconds.
 */
using GoogleMobileAds.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Picks the ad key set. iPhone player builds get the iOS providers, and every other platform, the
/// editor included, gets the Android ones. Debug builds get the debug variant in both cases.
/// </summary>
class AdsKeyProviderFactory
{
    public static I_AdsKeyProvider GetKeyProvider()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return Debug.isDebugBuild ? new AdsIosProviderDebug() : (I_AdsKeyProvider) new AdsIosProvider();
        }

        if (Debug.isDebugBuild)
        {
            return new AdsAndroidProviderDebug();
        }
        else
        {
            return new AdsAndroidProvider();
        }
    }
}

public class AdsManager : MonoBehaviour
{
    public static string REWARDER_VIDEO_ZONE = "rewardedVideo";

    private static AdsManager vrcInstance;
    /// <summary>
    /// Caller's callback for the AdMob ad now showing. Update invokes it and clears it after the ad
    /// closes.
    /// </summary>
    private Action<ShowResult> vrcReferencedCallback;

    private static RewardBasedVideoAd vrsAdMobaInstanceVideo;

    private I_AdsKeyProvider vrsKeyProvider;

    /// <summary>
    /// Networks that were ready at the last IsAvailable call, with AdMob first when both are ready.
    /// SelectProvider reads this list.
    /// </summary>
    private static List<En_AdsProvider> vrsAvailableProviders = new List<En_AdsProvider>();
    /// <summary>
    /// Network chosen by the previous ShowAd, kept so the next pick can alternate.
    /// </summary>
    private static En_AdsProvider vrsLastProvider = En_AdsProvider.NO_PROVIDER;

    private bool vrcProcessing = false;
    /// <summary>
    /// These flags are written by the AdMob event handlers and consumed in Update. The rewarded
    /// flag decides Finished versus Skipped, the call-callback flag marks a closed ad, and the
    /// reload flag marks a failed load.
    /// </summary>
    private bool vrcAdMobaRewarded = false;
    private bool vrcCallCallback = false;
    private bool vrcReloadAdMoba = false;

    /// <summary>
    /// True between AdMob's opening and closed events. IsShowing combines it with Unity's own flag.
    /// </summary>
    private static bool vrsIsShowing = false;
    private static bool vrsIsDebugBuild = false;

    void Awake()
    {
        vrsIsDebugBuild = Debug.isDebugBuild;

        // A duplicate manager destroys its object and returns before any initialization, so the
        // networks start and AdMob events are subscribed only once.
        if (vrcInstance != null && vrcInstance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            vrcInstance = this;
        }

        DontDestroyOnLoad(this.gameObject);

        vrsKeyProvider = AdsKeyProviderFactory.GetKeyProvider();

        InitUnityAds();
        InitAdMoba();
    }

    void InitAdMoba()
    {
        MobileAds.Initialize(vrsKeyProvider.getAdMobGameId());

        vrsAdMobaInstanceVideo = RewardBasedVideoAd.Instance;
        vrsAdMobaInstanceVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        vrsAdMobaInstanceVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        vrsAdMobaInstanceVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        vrsAdMobaInstanceVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;

        LoadAdMobaVideoAd();
    }

    void LoadAdMobaVideoAd()
    {
        if (vrsIsDebugBuild)
        {
            Debug.Log("LOADING AD MOBA VIDEO");
        }
        AdRequest request = new AdRequest.Builder().Build();
        vrsAdMobaInstanceVideo.LoadAd(request, vrsKeyProvider.getAdMobVideoId());
    }

    IEnumerator LoadAdMobaVideoAdWhenFailed()
    {
        // The wait uses realtime, so the load is retried even while timeScale is 0.
        yield return new WaitForSecondsRealtime(30);
        LoadAdMobaVideoAd();
    }

    void InitUnityAds()
    {
        // On unsupported platforms Unity Ads is never initialized, and IsAvailable then reports it
        // as not ready.
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(vrsKeyProvider.getUnitAdsGameId(), false);

            if (Debug.isDebugBuild)
            {
                Advertisement.debugMode = true;
            }
        }
    }

    /// <summary>
    /// Returns true if either network has a rewarded video ready. As a side effect it rebuilds the
    /// provider list that ShowAd picks from.
    /// </summary>
    public static bool IsAvailable()
    {
        bool vrpUnityAvalable = false;
        bool vrpAdMobaAvailable = false;

        vrpUnityAvalable = Advertisement.isSupported && Advertisement.IsReady(REWARDER_VIDEO_ZONE);
        vrpAdMobaAvailable = vrsAdMobaInstanceVideo.IsLoaded();

        vrsAvailableProviders = new List<En_AdsProvider>();

        if (vrpAdMobaAvailable)
        {
            vrsAvailableProviders.Add(En_AdsProvider.AD_MOBA);
        }
        if (vrpUnityAvalable)
        {
            vrsAvailableProviders.Add(En_AdsProvider.UNITY_ADS);
        }

        if (vrpUnityAvalable)
            return vrpUnityAvalable;

        return vrpAdMobaAvailable;
    }

    /// <summary>
    /// Returns the chosen provider as an int. With NO_PROVIDER, or a provider no longer ready,
    /// nothing is shown and the callback gets Failed.
    /// </summary>
    public static int ShowAd(Action<ShowResult> vrpCallback = null)
    {
        if (vrcInstance)
        {
            vrcInstance.vrcProcessing = false;
        }

        En_AdsProvider vrpCurrentProvider = SelectProvider();

        switch (vrpCurrentProvider)
        {
            case En_AdsProvider.NO_PROVIDER:

                if (vrpCallback != null)
                    vrpCallback(ShowResult.Failed);

                break;

            case En_AdsProvider.UNITY_ADS:

                ShowUnityAds(vrpCallback);

                break;

            case En_AdsProvider.AD_MOBA:

                ShowAdMobaAds(vrpCallback);

                break;
        }

        return (int)vrpCurrentProvider;
    }

    /// <summary>
    /// Alternates between ready networks. Example with both ready, so the list is [AD_MOBA,
    /// UNITY_ADS]: the first call picks AD_MOBA, the next picks UNITY_ADS because it differs from
    /// the last pick, and the third picks AD_MOBA again. A single ready network is picked every
    /// time, and with none, NO_PROVIDER is stored and returned.
    /// </summary>
    static En_AdsProvider SelectProvider()
    {
        if(vrsAvailableProviders.Count == 0)
        {
            vrsLastProvider = En_AdsProvider.NO_PROVIDER;
        }

        if (vrsAvailableProviders.Count > 0)
        {
            if (vrsLastProvider == En_AdsProvider.NO_PROVIDER)
            {
                vrsLastProvider = vrsAvailableProviders[0];
            }
            else if(vrsAvailableProviders.Exists((x) => x != vrsLastProvider))
            {
                vrsLastProvider = vrsAvailableProviders.Find((x) => x != vrsLastProvider);
            }
            else
            {
                vrsLastProvider = vrsAvailableProviders[0];
            }
        }

        return vrsLastProvider;
    }

    public static bool IsShowing
    {
        get
        {
            return Advertisement.isShowing || vrsIsShowing;
        }
    }

    private static bool ShowUnityAds(Action<ShowResult> vrpCallback)
    {
        if (Advertisement.IsReady(REWARDER_VIDEO_ZONE))
        {
            if (vrcInstance)
            {
                vrcInstance.vrcProcessing = true;
            }

            Advertisement.Show(REWARDER_VIDEO_ZONE, new ShowOptions
            {
                resultCallback = (ShowResult result) =>
                {
                    if (vrcInstance)
                    {
                        vrcInstance.vrcProcessing = false;
                    }
                    if(vrpCallback != null)
                        vrpCallback(result);
                }
            });

            return true;
        }

        if (vrpCallback != null)
            vrpCallback(ShowResult.Failed);

        return false;
    }

    private static bool ShowAdMobaAds(Action<ShowResult> vrpCallback)
    {
        if (vrsAdMobaInstanceVideo.IsLoaded())
        {
            if (vrcInstance)
            {
                vrcInstance.vrcProcessing = true;
                // The callback is not invoked here, because Update calls it after the closed
                // event. Without a live instance the callback is not stored, and no result is
                // delivered for this ad.
                vrcInstance.vrcReferencedCallback = vrpCallback;
            }

            vrsAdMobaInstanceVideo.Show();

            return true;
        }

        if (vrpCallback != null)
            vrpCallback(ShowResult.Failed);

        return false;
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        if(vrcInstance != null)
        {
            vrcInstance.vrcReloadAdMoba = true;
        }
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        vrsIsShowing = true;
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        if(vrcInstance != null)
        {
            vrcInstance.vrcProcessing = false;

            vrcInstance.vrcCallCallback = true;
        }

        vrsIsShowing = false;
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        if(vrcInstance != null)
        {
            vrcInstance.vrcAdMobaRewarded = true;
        }
    }

    void Update()
    {
        if(vrcInstance != null)
        {
            if(vrcInstance.vrcCallCallback)
            {
                if (vrcInstance.vrcReferencedCallback != null)
                {
                    // Finished only if the rewarded event fired before the ad closed; closing
                    // without it counts as Skipped.
                    vrcInstance.vrcReferencedCallback(vrcInstance.vrcAdMobaRewarded ? ShowResult.Finished : ShowResult.Skipped);
                }

                vrcInstance.vrcCallCallback = false;
                vrcInstance.vrcAdMobaRewarded = false;
                vrcInstance.vrcReferencedCallback = null;

                // Each closed AdMob ad is followed by loading the next one, so IsLoaded can become
                // true again.
                LoadAdMobaVideoAd();
            }

            if (vrcInstance.vrcReloadAdMoba)
            {
                vrcInstance.vrcReloadAdMoba = false;

                // A failed load schedules one delayed retry. If that retry also fails, the handler
                // sets the flag again and the cycle repeats.
                StartCoroutine(LoadAdMobaVideoAdWhenFailed());
            }
        }
    }

    /// <summary>
    /// Returns null while no manager instance exists.
    /// </summary>
    public static I_AdBanner ShowAdBanner(int leftTopX = 0, int leftTopY = 0, bool forceBottom = true)
    {
        if (vrcInstance != null)
        {
            return vrcInstance.RequestAdBanner(leftTopX, leftTopY, forceBottom);
        }
        
        return null;
    }

    public I_AdBanner RequestAdBanner(int leftTopX, int leftTopY, bool forceBottom)
    {
        return RequestAdMobaBanner(leftTopX, leftTopY, forceBottom);
    }

    I_AdBanner RequestAdMobaBanner(int leftTopX, int leftTopY, bool forceBottom)
    {
        BannerView bannerView;
        // With forceBottom the coordinates are ignored and a smart banner is docked at the bottom.
        // Otherwise the banner is placed at the given top-left point.
        if (forceBottom)
        {
            bannerView = new BannerView(vrsKeyProvider.getAdMobBannerId(), AdSize.SmartBanner, AdPosition.Bottom);
        }
        else
        {
            bannerView = new BannerView(vrsKeyProvider.getAdMobBannerId(), AdSize.SmartBanner, leftTopX, leftTopY);
        }

        return new AdMobBannerWrapper(bannerView);
    }
}
