/*
 * Handles clicks on the main-menu bottom bar. Every handler first publishes ButtonClickEvent(true)
 * and then performs its action. The actions are: opening an external page, toggling sound and
 * music, changing scene, sharing through an Android intent, or switching language and fetching
 * news and how-to text again. The Facebook and share handlers also report achievement events to
 * AchievementsManager. Share builds its translated strings immediately and runs the intent code as
 * a coroutine placed on the main-thread actions queue.
 */
using System.Collections;
using System.Threading.Tasks;
using Achievements;
using Analytics;
using Core.Attributes;
using Core.InternalCommunication;
using Localization;
using MVVM;
using Sounds;
using UI.Bonuses;
using UI.Messages;
using UnityEngine;
using VolleyballFirebaseDBProvider;

namespace UI.MainMenu
{
    [CoreRegister]
    public class MainMenuBottomButtonsViewModel : ViewModelBase
    {
        /// <summary>
        /// Opened with Application.OpenURL by OnPrivacyPolicyButtonClick.
        /// </summary>
        private const string PRIVACY_POLICY_URL = "https://www.studio.example/policies/privacypolicy.html";
        private const string COMPANY_FB_URL = "https://www.facebook.com/examplegamepage/";
        
        private readonly GameTranslator _gameTranslator;
        private readonly AchievementsManager _achievementsManager;
        private readonly Core.CoreMainThreadActionsQueue _mainThreadActionsQueue;

        public MainMenuBottomButtonsViewModel(AchievementsManager achievementsManager, GameTranslator gameTranslator, Core.CoreMainThreadActionsQueue mainThreadActionsQueue)
        {
            _achievementsManager = achievementsManager;
            _gameTranslator = gameTranslator;
            _mainThreadActionsQueue = mainThreadActionsQueue;
        }

        private void OnFbButtonClick()
        {
            CoreGameEventsManager.Publish(this, new ButtonClickEvent(true));
            
            // An analytics event is reported before the page opens.
            GAHelper.ReportEvent("Social", "Facebook", "Example Studio", 0L);
            Application.OpenURL(COMPANY_FB_URL);

            AchievementInfo info = AchievementInfo.CreateFacebook();
            // The achievement is reported and the achievement data is then saved straight away.
            _achievementsManager.OnAchievementEvent(info);
            
            _achievementsManager.AchievementsSavedData.Save();
        }

        private void OnSoundButtonClick()
        {
            CoreGameEventsManager.Publish(this, new ButtonClickEvent(true));
            
            // The previous status is read before switching. If sound was on, it is now off and
            // music stops. Otherwise music starts.
            bool prevSoundStatus = SoundManager.SoundIsOn;
            SoundManager.SwitchSound();

            if (prevSoundStatus)
            {
                CoreGameEventsManager.Publish(this, new SoundManager.StopMusicEvent());
            }
            else
            {
                CoreGameEventsManager.Publish(this, new SoundManager.PlayMusicEvent());
            }
        }

        private void OnMoreGamesButtonClick()
        {
            CoreGameEventsManager.Publish(this, new ButtonClickEvent(true));
            
            ReportHelper.ReportMoreGamesButtonClick();
            
            CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.MoreGames ,null , null, UnityEngine.SceneManagement.LoadSceneMode.Single));
        }

        private void OnShareButtonClick()
        {
            CoreGameEventsManager.Publish(this, new ButtonClickEvent(true));

            AchievementInfo info = AchievementInfo.CreateShare();
            _achievementsManager.OnAchievementEvent(info);
            
            // The translations are taken at click time. The coroutine body runs only when the
            // queue executes it.
            _mainThreadActionsQueue.Enqueue(
                OnShareButtonClickInternal(
                    _gameTranslator.Translate("SHARE_TITLE"),
                    _gameTranslator.Translate("SHARE_MSG"),
                    _gameTranslator.Translate("SHARE_VIA")));
        }

        /// <summary>
        /// Waits for the end of the frame, then builds an ACTION_SEND intent of type text/plain.
        /// The intent's subject and title are set to title and its text to message. It is wrapped
        /// in a chooser captioned with shareViaText and started from Unity's current activity. This
        /// relies on the Android Java bridge, so it only works on an Android player.
        /// </summary>
        private IEnumerator OnShareButtonClickInternal(string title, string message, string shareViaText)
        {
            yield return new WaitForEndOfFrame();
            
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), title);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), title);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);
            
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            
            // createChooser lets the user pick which app receives the text.
            AndroidJavaObject share = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, shareViaText);
            currentActivity.Call("startActivity", share);
        }

        private void OnRewardsButtonClick()
        {
            CoreGameEventsManager.Publish(this, new ButtonClickEvent(true));
            
            // Rewards opens the EveryDayPointsLegacy scene as a single-mode load.
            CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.EveryDayPointsLegacy, null, null, UnityEngine.SceneManagement.LoadSceneMode.Single));
        }

        private void OnPrivacyPolicyButtonClick()
        {
            CoreGameEventsManager.Publish(this, new ButtonClickEvent(true));
            
            GAHelper.ReportEvent("Social", "Link", "Polityka prywatności", 0L);
            Application.OpenURL(PRIVACY_POLICY_URL);
        }

        private void OnEnglishButtonClick()
        {
            CoreGameEventsManager.Publish(this, new ButtonClickEvent(true));
            
            // RetrieveNewsAndFirebaseInfo reads LanguagesManager.CurrentLanguage. It uses the new
            // language only if this published event has already been applied by then.
            CoreGameEventsManager.Publish(this, new LanguagesManager.SetGameLanguageEvent(GameLanguage.ENG));
            
            GAHelper.ReportEvent("Menu główne", "Zmieniono język", "ENG", 0L);
            // Passing true refetches the how-to text even when some is already loaded, so it
            // matches the new language.
            RetrieveNewsAndFirebaseInfo(true);
        }

        private void OnPolishButtonClick()
        {
            CoreGameEventsManager.Publish(this, new ButtonClickEvent(true));
            
            CoreGameEventsManager.Publish(this, new LanguagesManager.SetGameLanguageEvent(GameLanguage.PL));
            
            GAHelper.ReportEvent("Menu główne", "Zmieniono język", "PL", 0L);
            RetrieveNewsAndFirebaseInfo(true);
        }

        /// <summary>
        /// Picks PL for Polish and EN for any other language. With forceHowTo false, the how-to
        /// text is fetched only when none has been loaded yet.
        /// </summary>
        private void RetrieveNewsAndFirebaseInfo(bool forceHowTo = false)
        {
            HowToKey languageKey = LanguagesManager.CurrentLanguage == GameLanguage.PL
                ? HowToKey.PL
                : HowToKey.EN;
            
            NewsHolder.Retrieve(languageKey.ToString());

            if (forceHowTo || string.IsNullOrEmpty(HowToTextHolder.HowToText))
            {
                // The fetch runs on the thread pool and is not awaited. This method returns before
                // the text arrives.
                Task.Run(async () =>
                {
                    await HowToTextHolder.RetrieveAsync(languageKey).ConfigureAwait(false);
                });
            }
        }
    }
}
