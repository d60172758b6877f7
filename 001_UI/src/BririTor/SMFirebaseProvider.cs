/*
 * Initializes Firebase, keeps its messaging token and latest dynamic link, and drives popups and
 * ad-banner events from remote config. Init resolves dependencies, then wires the messaging and
 * dynamic-link handlers, sets remote-config defaults and fetches. On a successful fetch, three
 * checks read config values. They either subscribe one-shot database listeners that publish CMS
 * popup events with the snapshot, or publish an ad event directly. The token and link callbacks
 * store the value in a property first and then raise the matching Action for subscribers such as
 * BririTorProvider.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using Development.Logging;
using Firebase;
using Firebase.Database;
using Firebase.DynamicLinks;
using Firebase.Extensions;
using Firebase.Messaging;
using Firebase.RemoteConfig;
using Localization;
using UI.CMS;
using UI.Popups;
using UnityEngine;
using VolleyballChampionshipsMultiWebServiceProvider;
using VolleyballChampionshipsMultiWebServiceProvider.Responses;
using InternalDynamicLinkString = System.String;

namespace BririTor
{
    [CoreRegister]
    public class SMFirebaseProvider
    {
        /// <summary>
        /// Remote-config keys. Their fallback values are set in InitFirebaseRemoteConfig.
        /// </summary>
        private const string KEY_FORCE_UPDATE = "update_force";
        private const string KEY_NORMAL_UPDATE = "update_normal";
        private const string KEY_INSTALL_PROMO = "install_promo";
        private const string KEY_AD_ENABLED = "new_ad_enabled";
        private const string KEY_AD_IMG_URL = "ad_img_url";
        private const string KEY_AD_URL = "ad_url";

        /// <summary>
        /// Database paths are built as updates/&lt;force|normal&gt;/&lt;language&gt; and
        /// bonus/&lt;language&gt;/&lt;platform&gt;.
        /// </summary>
        private const string REF_UPDATE = "updates";
        private const string CHILD_NORMAL = "normal";
        private const string CHILD_FORCE = "force";

        private const string REF_BONUS = "bonus";

        private const string CHILD_TITLE = "title";
        private const string CHILD_MSG = "msg";
        private const string CHILD_BTN_TEXT = "btn_text";

        private const string DB_URL = "https://championship-db.example/";

        /// <summary>
        /// Starts as UnavailableDisabled, so the first Init goes through the dependency-fix path.
        /// </summary>
        private DependencyStatus _dependencyStatus = DependencyStatus.UnavailableDisabled;
        private readonly WebServiceProvider _webServiceProvider = null;

        //events
        public Action<string> OnDynamicLinkReceived;
        public Action<string> OnAuthorizationTokenReceived;

        //props
        public InternalDynamicLinkString ReceivedDynamicLink { get; private set; }
        public InternalDynamicLinkString AuthToken { get; private set; }

        /// <summary>
        /// True only after dependencies resolved and a non-empty messaging token has arrived;
        /// either alone is not enough.
        /// </summary>
        public bool Initialized => _dependencyStatus == DependencyStatus.Available && !string.IsNullOrEmpty(AuthToken);
        
        
        public SMFirebaseProvider(WebServiceProvider webServiceProvider)
        {
            _webServiceProvider = webServiceProvider;
        }

        public void Init()
        {
            if (_dependencyStatus != DependencyStatus.Available)
            {
                // The continuation re-checks dependencies after the fix attempt and continues
                // setup only when they are Available. Otherwise it logs and leaves the provider
                // uninitialized.
                FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
                {
                    _dependencyStatus = FirebaseApp.CheckDependencies();
                    if (_dependencyStatus == DependencyStatus.Available)
                    {
                        InitFirebaseDB();
                        InitFirebaseRemoteConfig();
                        FetchData();
                    }
                    else
                    {
                        CoreLogger.Log(this, "Could not resolve all firebase dependencies: " + _dependencyStatus, LogLevel.Error);
                    }
                });
            }
            else
            {
                // Dependencies are already available, so setup runs immediately in the same order
                // as the continuation.
                InitFirebaseDB();
                InitFirebaseRemoteConfig();
                FetchData();
            }
        }

        private void InitFirebaseDB()
        {
            // The database URL is set here, before the check methods use
            // FirebaseDatabase.DefaultInstance.
            FirebaseApp.DefaultInstance.Options.DatabaseUrl = new Uri(DB_URL);
            FirebaseMessaging.TokenReceived += MessagingTokenReceived;
            DynamicLinks.DynamicLinkReceived += DynamicLinkReceived;
            FirebaseMessaging.MessageReceived += (sender, args) => CoreLogger.Log(this, "MEESAGE RECEIVED!", LogLevel.Error);
        }

        private void InitFirebaseRemoteConfig()
        {
            // With these defaults, an absent key reads as 0, false or empty. Defaults alone
            // therefore lead to no update popup, no bonus popup and a hidden ad banner.
            var defaults = new Dictionary<string, object>(6)
            {
                {KEY_NORMAL_UPDATE, 0},
                {KEY_FORCE_UPDATE, 0},
                {KEY_INSTALL_PROMO, 0},
                {KEY_AD_ENABLED, false},
                {KEY_AD_URL, ""},
                {KEY_AD_IMG_URL, ""}
            };

            FirebaseRemoteConfig.SetDefaults(defaults);
        }
        
        private void FetchData()
        {
            // The TimeSpan is twelve minutes, passed as the cache expiration.
            // ContinueWithOnMainThread runs the result handling on Unity's main thread, where the
            // checks publish their events.
            FirebaseRemoteConfig.FetchAsync(new TimeSpan(0, 12, 0)).ContinueWithOnMainThread(task =>
            {
                var info = FirebaseRemoteConfig.Info;
                var fetchStatus = info.LastFetchStatus;

                switch (fetchStatus)
                {
                    case LastFetchStatus.Success:
                        // Fetched values are activated before the checks read them; otherwise the
                        // checks would still see earlier or default values.
                        FirebaseRemoteConfig.ActivateFetched();

                        CheckIfRequireShowUpdate();
                        CheckIfRequireShowBonusPopup();
                        CheckIfRequireShowAdBanner();

                        break;
                    case LastFetchStatus.Failure:
                        // Failure reasons other than Error and Throttled are not logged.
                        switch (info.LastFetchFailureReason)
                        {
                            case FetchFailureReason.Error:
                                CoreLogger.Log(this, "Fetch failed for unknown reason.", LogLevel.Error);
                                break;
                            case FetchFailureReason.Throttled:
                                CoreLogger.Log(this, "Fetch throttled until " + info.ThrottledEndTime, LogLevel.Error);
                                break;
                        }
                        break;
                    case LastFetchStatus.Pending:
                        CoreLogger.Log(this, "Latest Fetch call still pending." + info.ThrottledEndTime, LogLevel.Error);
                        break;
                }
            });
        }
        
        private void CheckIfRequireShowUpdate()
        {
            // Both values are read as long, cast to int and compared with current, and force wins
            // over normal. For example, force 0 with normal 2_000_000 subscribes to the normal
            // message, while force 2_000_000 subscribes to the force message whatever normal is.
            var force = (int) FirebaseRemoteConfig.GetValue(KEY_FORCE_UPDATE).LongValue;
            var normal = (int) FirebaseRemoteConfig.GetValue(KEY_NORMAL_UPDATE).LongValue;
            var current = 2_000_000;

            const string EN = "en", PL = "pl";
            const int POLISH_CODE = 0;
            // The language whose enum value is 0 selects "pl"; any other selects "en".
            var prefix = (int) LanguagesManager.CurrentLanguage == POLISH_CODE ? PL : EN;

            CoreLogger.Log(this, $"FORCE UPDATE : {force} NORMAL UPDATE : {normal} CURRENT : {current}", LogLevel.Debug);

            var db = FirebaseDatabase.DefaultInstance;
            if (force >= current)
            {
                // The listener removes itself in its handler, so each subscription yields at most
                // one popup.
                db.GetReference(REF_UPDATE).Child(CHILD_FORCE).Child(prefix).ValueChanged += OnDbForceUpdateValueChanged;
            }
            else if (normal >= current)
            {
                db.GetReference(REF_UPDATE).Child(CHILD_NORMAL).Child(prefix).ValueChanged += OnDBNormalUpdateValueChanged;
            }
        }

        private void OnDBNormalUpdateValueChanged(object sender, ValueChangedEventArgs e)
        {
            const string EN = "en", PL = "pl";
            const int POLISH_CODE = 0;
            var prefix = (int) LanguagesManager.CurrentLanguage == POLISH_CODE ? PL : EN;

            // The prefix is rebuilt from the current language. It must equal the prefix used when
            // subscribing for the removal to target the same node.
            FirebaseDatabase.DefaultInstance.GetReference(REF_UPDATE).Child(CHILD_NORMAL).Child(prefix).ValueChanged -= OnDBNormalUpdateValueChanged;

            if (e.DatabaseError != null)
            {
                CoreLogger.Log(this, "Firebase DB value changed exception occur: " + e.DatabaseError.Message, LogLevel.Error);
                return;
            }

            // On a database error the method returns without a popup. The listener is already
            // removed, so the read is not retried.
            ShowCmsMsgPopup(e.Snapshot, force: false);
        }
        
        private void CheckIfRequireShowBonusPopup()
        {
            var value = (int) FirebaseRemoteConfig.GetValue(KEY_INSTALL_PROMO).LongValue;

            const string EN = "en", PL = "pl";
            const int POLISH_CODE = 0;
            
            var prefix = (int) LanguagesManager.CurrentLanguage == POLISH_CODE ? PL : EN;

            // Any platform other than the iPhone player maps to "android".
            var plat = Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android";
            // Requires a non-zero promo value and a PlayerPrefs int under the same key that is not
            // 1. That flag is never written in this class.
            if (value != 0 && PlayerPrefs.GetInt(KEY_INSTALL_PROMO, 0) != 1)
            {
                FirebaseDatabase.DefaultInstance.GetReference(REF_BONUS).Child(prefix).Child(plat).ValueChanged += OnBonusPopupValueChanged;
            }
        }
        
        private void CheckIfRequireShowAdBanner()
        {
            var adEnabled = FirebaseRemoteConfig.GetValue(KEY_AD_ENABLED).BooleanValue;

            if (adEnabled)
            {
                var adUrl = FirebaseRemoteConfig.GetValue(KEY_AD_URL).StringValue;
                var adImgUrl = FirebaseRemoteConfig.GetValue(KEY_AD_IMG_URL).StringValue;

                // Every successful fetch publishes either a show event with both URLs or the
                // shared HideEvent, so the banner state is always set.
                CoreGameEventsManager.Publish(this, new UI.Popups.ShowAdsEvent(adUrl, adImgUrl));
            }
            else
            {
                CoreGameEventsManager.Publish(this, ShowAdsEvent.HideEvent);
            }
        }
        
        private void OnBonusPopupValueChanged(object sender, ValueChangedEventArgs e)
        {
            const string EN = "en", PL = "pl";
            const int POLISH_CODE = 0;
            var prefix = (int) LanguagesManager.CurrentLanguage == POLISH_CODE ? PL : EN;
            var plat = Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android";
            FirebaseDatabase.DefaultInstance.GetReference(REF_BONUS).Child(prefix).Child(plat).ValueChanged -= OnBonusPopupValueChanged;
            
            if (e.DatabaseError != null)
            {
                CoreLogger.Log(this, "Firebase DB value changed error: " + e.DatabaseError.Message, LogLevel.Error);
                return;
            }

            ShowBonusPopup(e.Snapshot);
        }
        
        private void ShowBonusPopup(DataSnapshot snapShot)
        {
            CoreGameEventsManager.Publish(this, new ShowCmsBonusPopupEvent(snapShot));
        }
        
        private void OnDbForceUpdateValueChanged(object sender, ValueChangedEventArgs e)
        {
            var db = FirebaseDatabase.DefaultInstance;
            
            const string EN = "en", PL = "pl";
            const int POLISH_CODE = 0;
            
            var prefix = (int) LanguagesManager.CurrentLanguage == POLISH_CODE ? PL : EN;

            // Removed with the same rebuilt path as at subscription, making this listener one-shot
            // as well.
            db.GetReference(REF_UPDATE).Child(CHILD_FORCE).Child(prefix).ValueChanged -= OnDbForceUpdateValueChanged;

            if (e.DatabaseError != null)
            {
                CoreLogger.Log(this, "Firebase DB value changed err : " + e.DatabaseError.Message, LogLevel.Error);
                return;
            }

            ShowCmsMsgPopup(e.Snapshot, force: true);
        }
        
        private void ShowCmsMsgPopup(DataSnapshot snapShot, bool force)
        {
            CoreGameEventsManager.Publish(this, new ShowCmsMsgPopupEvent(snapShot, force));
        }
        
        private void DynamicLinkReceived(object sender, EventArgs arg)
        {
            // If arg is not ReceivedDynamicLinkEventArgs, the stored link becomes null and
            // subscribers are invoked with null.
            var eventArgs = arg as ReceivedDynamicLinkEventArgs;
            CoreLogger.Log(this, "Received dynamic link: " + eventArgs?.ReceivedDynamicLink.Url.OriginalString, LogLevel.Warning);
            ReceivedDynamicLink = eventArgs?.ReceivedDynamicLink.Url.OriginalString;

            OnDynamicLinkReceived?.Invoke(ReceivedDynamicLink);
        }

        private void MessagingTokenReceived(object sender, EventArgs arg)
        {
            var eventArgs = arg as TokenReceivedEventArgs;

            CoreLogger.Log(this, "Assigned firebase authorization token.", LogLevel.Error);

            // The token is stored before the Action is invoked, so Initialized and subscribers see
            // it. An args object of another type stores null.
            AuthToken = eventArgs?.Token;
            OnAuthorizationTokenReceived?.Invoke(AuthToken);
        }
        /// <summary>
        /// Returns null when the web service reports failure. On success, it builds a Uri from the
        /// returned shareable URL string.
        /// </summary>
        public async Task<Uri> GetThisAppShareLink(string userId)
        {
            var response = await _webServiceProvider.GetShareableUrl(_webServiceProvider.GetClientAuthorizationRequest(userId)).ConfigureAwait(true);
            if (response.IsSuccessful)
            {
                return new Uri(response.Value.ShareableUrl);
            }
            else
            {
                return null;
            }
        }
    }
}
