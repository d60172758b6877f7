/*
 * ShowAdsEvent carries either a show request with a click URL and an image URL, or, through
 * HideEvent, a hide request. AdsViewModel handles the event. A hide plays the "hide" animation
 * once while the banner is visible. A show is ignored after the user has closed the banner.
 * Otherwise it stores the click URL, persists it with an enabled flag in PlayerPrefs, reports
 * analytics, pushes ImageUrl to the view and invokes OnEnableDisable(true).
 */
using Analytics;
using Core.Attributes;
using Core.InternalCommunication;
using MVVM;
using Sounds;
using System;
using UnityEngine;

namespace UI.Popups
{
    public class ShowAdsEvent : CoreGameEvent
    {
        public bool Show { get; }

        public string ClickUrl { get; }

        public string ImageUrl { get; }

        public ShowAdsEvent(string clickUrl, string imageUrl)
        {
            ClickUrl = clickUrl;
            ImageUrl = imageUrl;
            Show = true;
        }

        /// <summary>
        /// Each access builds a new instance with Show false and both URLs null.
        /// </summary>
        public static ShowAdsEvent HideEvent => new ShowAdsEvent();

        private ShowAdsEvent()
        {
            Show = false;
        }
    }

    [CoreRegister]
    public class AdsViewModel : ViewModelBase
    {
        /// <summary>
        /// Internal so that AdsView reads and writes the last downloaded image URL under the same
        /// key.
        /// </summary>
        internal const string KEY_IMG_PATH = "AdsMenuBannerController_ImgPath";
        private const string KEY_WEB_URL = "AdsMenuBannerController_WebURL";
        private const string KEY_ENABLE_VALUE = "AdsMenuBannerController_EnableValue";

        private string _onClickUrl;
        /// <summary>
        /// Set on close and never cleared here, so every later show event for this view model is
        /// ignored.
        /// </summary>
        private bool _userClosed;
        /// <summary>
        /// Starts true, so the first hide event plays the animation even if no show event came
        /// before it.
        /// </summary>
        private bool _visible = true;

        public string ImageUrl { get; set; }

        public string Animation { get; set; }

        public AdsViewModel() : base()
        {

        }

        public void OnAdsClick()
        {
            GAHelper.ReportEvent("Konkurs", "Przejdź do strony", "Banner: Menu główne");
            this.Publish(new ButtonClickEvent());
            // Opens the click URL from the last accepted show event.
            Application.OpenURL(_onClickUrl);
        }

        public void OnCloseButtonClick()
        {
            _userClosed = true;
            CoreSceneManager.AddParam("userCloseAdsBanner", true);
            this.Publish(new ButtonClickEvent());
            Animation = "hide";
            FireOnPropertyChanged(() => Animation);
        }

        [CoreRegisterEventHandler(typeof(ShowAdsEvent))]
        private void OnShowAdsEvent(object sender, EventArgs arg)
        {
            var @event = arg as ShowAdsEvent;
            if (!@event.Show)
            {
                // Guards against replaying "hide" when several hide events arrive in a row.
                if (_visible)
                {
                    Animation = "hide";
                    FireOnPropertyChanged(() => Animation);
                    _visible = false;
                }
                return;
            }

            if (_userClosed)
            {
                return;
            }

            _onClickUrl = @event.ClickUrl;
            _visible = true;
            PlayerPrefs.SetString(KEY_WEB_URL, @event.ClickUrl);
            PlayerPrefs.SetInt(KEY_ENABLE_VALUE, 1);

            GAHelper.ReportEvent("Konkurs", "Wyświetlenie", "Banner: Menu główne");

            ImageUrl = @event.ImageUrl;
            FireOnPropertyChanged(() => ImageUrl);
            OnEnableDisable?.Invoke(true);
        }
    }
}
