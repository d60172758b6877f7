/*
 * Wraps a GoogleMobileAds BannerView behind I_AdBanner and re-raises the SDK's loaded, failed,
 * opening and closing callbacks as its own events, with itself as sender. The banner is hidden on
 * construction and becomes visible only through Show, which waits for a successful load. Load, or
 * a Show that arrives before loading, sets a pending flag, and OnAdLoaded checks that flag to show
 * the banner once the ad arrives. Destroy removes the handlers before it destroys the underlying
 * view.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;

internal class AdMobBannerWrapper : I_AdBanner {

    private BannerView vrcBanner;
    private bool vrcShowIfLoaded;
    /// <summary>
    /// Set when Show is called before a load has succeeded. Hide clears it, so a Hide in between
    /// cancels the deferred show.
    /// </summary>
    private bool vrcShowIfLoadedInternally;

    /* --------------------------------------------
     * Constructor
     */
    public AdMobBannerWrapper(BannerView banner) {
        vrcBanner = banner;
        // Hidden at once so the banner stays invisible until Show runs after a successful load.
        banner.Hide();
        vrcBanner.OnAdClosed += OnAdClosed;
        vrcBanner.OnAdFailedToLoad += OnAdFailedToLoad;
        vrcBanner.OnAdLoaded += OnAdLoaded;
        vrcBanner.OnAdOpening += OnAdOpeining;
    }

    /* --------------------------------------------
     * Properties.
     */
    public bool Pr_IsLoaded {
        get;
        internal set;
    }

    public event EventHandler<EventArgs> Ev_OnAdLoaded;

    public event EventHandler<AdBannerFailedToLoadEventArgs> Ev_OnAdFailedToLoad;

    public event EventHandler<EventArgs> Ev_OnAdOpening;

    public event EventHandler<EventArgs> Ev_OnAdClosed;

    public event EventHandler<EventArgs> Ev_OnAdLeavingApplication;

    public event EventHandler<EventArgs> Ev_OnAdShown;

    public event EventHandler<EventArgs> Ev_OnAdHidden;

    /* --------------------------------------------
     * Events Handlers Registration.
     */
    private void OnAdLoaded(object sender, EventArgs args) {
        // Set before the event is raised and before Show is called, because Show returns early
        // while this is false.
        Pr_IsLoaded = true;
        if (Ev_OnAdLoaded != null) {
            Ev_OnAdLoaded(this, args);
        }

        if (vrcShowIfLoaded || vrcShowIfLoadedInternally) {
            Show();
        }
    }

    private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs arg) {
        Pr_IsLoaded = false;
        if (Ev_OnAdFailedToLoad != null) {
            // The SDK's argument type is turned into the wrapper's own event args, carrying only
            // its Message.
            Ev_OnAdFailedToLoad(this, new AdBannerFailedToLoadEventArgs(arg.Message));
        }
    }

    private void OnAdOpeining(object sender, EventArgs args) {
        if (Ev_OnAdOpening != null) {
            Ev_OnAdOpening(this, args);
        }
    }

    private void OnAdClosed(object sender, EventArgs args) {
        if (Ev_OnAdClosed != null) {
            Ev_OnAdClosed(this, args);
        }
    }

    private void OnAdLeavlingApplication(object sender, EventArgs args) {
        if (Ev_OnAdLeavingApplication != null) {
            Ev_OnAdLeavingApplication(this, args);
        }
    }

    /* --------------------------------------------
     * Methods.
     */
    public void Destroy() {
        // Unsubscribed before the view is destroyed so its callbacks no longer reach this wrapper.
        vrcBanner.OnAdClosed -= OnAdClosed;
        vrcBanner.OnAdFailedToLoad -= OnAdFailedToLoad;
        vrcBanner.OnAdLoaded -= OnAdLoaded;
        vrcBanner.OnAdOpening -= OnAdOpeining;
        vrcBanner.Destroy();
    }

    public void Load(bool showIfLoaded) {
        vrcShowIfLoaded = showIfLoaded;
        AdRequest vrlAdRequest = new AdRequest.Builder().Build();
        vrcBanner.LoadAd(vrlAdRequest);
    }

    public void Show() {
        // Not loaded yet, so the request is only remembered; OnAdLoaded calls Show again when the
        // ad arrives.
        if (!Pr_IsLoaded) {
            vrcShowIfLoadedInternally = true;
            return;
        }

        // Both flags are cleared so a later reload does not show the banner again by itself.
        vrcShowIfLoaded = false;
        vrcShowIfLoadedInternally = false;
        vrcBanner.Show();

        if (Ev_OnAdShown != null) {
            Ev_OnAdShown(this, EventArgs.Empty);
        }
    }

    public void Hide() {
        vrcShowIfLoadedInternally = false;
        vrcBanner.Hide();

        if (Ev_OnAdHidden != null) {
            Ev_OnAdHidden(this, EventArgs.Empty);
        }
    }
}
