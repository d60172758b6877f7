/*
 * Wraps a GoogleMobileAds BannerView behind IAdBanner and keeps the banner hidden until an ad has
 * loaded and a show has been asked for. Load records whether to show when the ad arrives, then
 * requests an ad. The load callback sets IsLoaded and calls Show if either Load or an early Show
 * asked for it. Show and Hide raise the wrapper's own events, and Destroy detaches the handlers
 * before destroying the view.
 */
using System;
using GoogleMobileAds.Api;

namespace Ads
{
    public class AdMobBannerWrapper : IAdBanner
    {
        private readonly BannerView _banner;
        private bool _showIfLoaded;
        private bool _showIfLoadedInternally;

        public AdMobBannerWrapper(BannerView banner)
        {
            _banner = banner;
            // The banner is hidden at once so nothing appears before Show is called on a loaded
            // ad.
            _banner.Hide();
            _banner.OnAdLoaded += OnAdLoaded;

            // Forwards the event to the handlers that are subscribed when the banner opens.
            _banner.OnAdOpening += OnAdOpening;
        }

        public bool IsLoaded { get; private set; }

        public event EventHandler<EventArgs> OnAdShownEvent;
        public event EventHandler<EventArgs> OnAdOpeningEvent;
        public event EventHandler<EventArgs> OnAdHideEvent;

        private void OnAdLoaded(object sender, EventArgs args)
        {
            IsLoaded = true;

            if (_showIfLoaded || _showIfLoadedInternally)
            {
                Show();
            }
        }

        private void OnAdOpening(object sender, EventArgs args)
        {
            OnAdOpeningEvent?.Invoke(this, args);
        }

        private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs arg)
        {
            IsLoaded = false;
        }

        public void Destroy()
        {
            _banner.OnAdFailedToLoad -= OnAdFailedToLoad;
            _banner.OnAdLoaded -= OnAdLoaded;

            _banner.OnAdOpening -= OnAdOpening;
            _banner.Destroy();
        }

        public void Load(bool showIfLoaded)
        {
            _showIfLoaded = showIfLoaded;
            var request = new AdRequest.Builder().Build();
            _banner.LoadAd(request);
        }

        /// <summary>
        /// If no ad has loaded yet, this only remembers the request, and OnAdLoaded calls Show
        /// again later. Once the banner is shown, both flags are cleared, so later loads do not
        /// show it again by themselves.
        /// </summary>
        public void Show()
        {
            if (!IsLoaded)
            {
                _showIfLoadedInternally = true;
                return;
            }

            _showIfLoaded = false;
            _showIfLoadedInternally = false;
            _banner.Show();

            OnAdShownEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Hide cancels a pending early Show but keeps the flag set by Load, so a later load still
        /// shows the banner if Load asked for it.
        /// </summary>
        public void Hide()
        {
            _showIfLoadedInternally = false;
            _banner.Hide();

            OnAdHideEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
