/*
 * A start-up action, with order 5 and run once per app session, that fetches "what's new" text. It
 * asks the web service for news newer than the version stored in PlayerPrefs, in Polish or English
 * depending on the current language. When news is available, it stores the returned version and
 * shows a popup. Closing that popup invokes OnFinalize, which lets the executor continue. Every
 * other outcome invokes OnFinalize straight away, including a failed response, another status, or
 * an exception.
 */
using System;
using System.Threading.Tasks;
using Achievements;
using Core.Attributes;
using Core.InternalCommunication;
using UI.Popups;
using VolleyballChampionshipsMultiCommonTypes;
using VolleyballChampionshipsMultiWebServiceProvider;
using VolleyballChampionshipsMultiWebServiceProvider.Requests;
using VolleyballChampionshipsMultiWebServiceProvider.Responses;

namespace UI.MainMenu
{
    [CoreRegister]
    public class MainMenuOrderedActionWhatsNewPopup : MainMenuInitializationAction
    {
        public override int ExecutionOrder { get; protected set; } = 5;
        public override bool ExecuteOnlyOnce { get; protected set; } = true;
        
        private const string LAST_SEEN_NEWS_VERSION = "lastSeenNewsVersion";
        /// <summary>
        /// Read once when the instance is created, and 0 when the key has never been stored.
        /// </summary>
        private int LastSeenNewsVersion =
            UnityEngine.PlayerPrefs.GetInt(LAST_SEEN_NEWS_VERSION, 0);

        
        /// <summary>
        /// Guards a second Execute call on the same instance.
        /// </summary>
        private bool _executed;
        
        private readonly WebServiceProvider _webServiceProvider;

        public MainMenuOrderedActionWhatsNewPopup(WebServiceProvider webServiceProvider)
        {
            _webServiceProvider = webServiceProvider;
        }

        private void SetLastSeenNewsVersion(int version)
        {
            UnityEngine.PlayerPrefs.SetInt(LAST_SEEN_NEWS_VERSION, version);
            // Save writes the preferences to disk immediately, rather than waiting for the
            // application to quit.
            UnityEngine.PlayerPrefs.Save();
        }

        /// <summary>
        /// This method is async void, so the catch below is the only place its exceptions are
        /// handled. ConfigureAwait(true) resumes on the captured context, so the PlayerPrefs, popup
        /// and OnFinalize calls that follow run back on that context.
        /// </summary>
        public override async void Execute()
        {
            if (_executed && ExecuteOnlyOnce)
            {
                return;
            }

            _executed = true;
            
            try
            {
                WebServiceResponse<WhatsNewResponse> webResponse =
                    await _webServiceProvider.GetsNews(GetRequest()).ConfigureAwait(true);

                // A failed response, or a status other than AvailableNews, ends the step below; the
                // pop-up ends it when it is closed.
                if (webResponse.IsSuccessful)
                {
                    if (webResponse.Value.Status == WhatsNewStatus.AvailableNews)
                    {
                        // The version is stored before the popup opens, so this news isn't
                        // requested again even if the popup is never closed.
                        SetLastSeenNewsVersion(webResponse.Value.NewsVersion);
                        ShowNewsPopup(webResponse.Value.NewsText);
                        return;
                    }
                    Development.Logging.CoreLogger.Log(this, 
                        "There is no news available. News response status: " + webResponse.Value.Status.ToString(),
                        Development.Logging.LogLevel.DevelopmentInfo);
                }
                OnFinalize?.Invoke();
            }
            catch (Exception e)
            {
                Development.Logging.CoreLogger.Log(this, 
                    $"Exception occur during retrieving news from web service. \n{e}.",
                    Development.Logging.LogLevel.ServiceNetworkError);
                
                Development.Logging.CoreLogger.Log(this, 
                    "Cannot retrieve news from web service.", 
                    Development.Logging.LogLevel.ServiceNetworkError);
                
                OnFinalize?.Invoke();
            }
        }

        private GetWhatsNewRequest GetRequest()
        {
            if (Localization.LanguagesManager.CurrentLanguage == Localization.GameLanguage.PL)
            {
                return new GetWhatsNewRequest(LastSeenNewsVersion, Language.PL);
            }
            
            // Any language other than Polish requests English news.
            return new GetWhatsNewRequest(LastSeenNewsVersion, Language.EN);
        }
        
        private void ShowNewsPopup(string content)
        {
            // The result argument is ignored, so any way of closing the popup finalizes the step.
            ShowPopupEvent showPopupEvent = 
                new ShowPopupEvent(PopupOptions.Positive, null, content,
                    (result) =>
                    {
                        OnFinalize?.Invoke();
                    }, true, PopupSize.W800H600);
                        
            CoreGameEventsManager.Publish(this, showPopupEvent);
        }
    }
}
