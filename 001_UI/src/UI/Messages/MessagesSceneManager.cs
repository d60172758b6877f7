/*
 * Builds the news list scene. On awake a coroutine waits up to 8 seconds of accumulated frame time
 * for NewsHolder.News, which a background fetch fills. It then creates one MessageRecord per item
 * under the content view, hides the loading popup, stores the item count as known and clears the
 * new-message count. If the wait runs out, the failed popup is shown instead. The back button and
 * hardware back go to the main menu.
 */
using System.Collections;
using UI.Controls;
using UnityEngine;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using ReloadTopBarEvent = UI.Controls.TopBarViewModel.ReloadTopBarEvent;
using UnityEngine.SceneManagement;

namespace UI.Messages
{
    public class MessagesSceneManager : CoreBehaviour
    {
        /// <summary>
        /// Scene parameter key shared by MessageRecord and SingleMessageSceneManager.
        /// </summary>
        public const string NEW_MESSAGE = "newMessage";

        [SerializeField] private GameObject _messagePrefab;
        [SerializeField] private Transform _contentView;
        [SerializeField] private GameObject _failedPopup;
        [SerializeField] private GameObject _loadingPopup;

        [CoreInject]
        private GameTranslator _gameTranslator;

        protected override void OnAwake()
        {
            base.OnAwake();
            StartCoroutine(LoadNews(8f));
        }
        
        private void Start()
        {
            Publish(new ReloadTopBarEvent(_gameTranslator.Translate("MESSAGES"), false, true));
        }

        private IEnumerator LoadNews(float timeout)
        {
            float time = 0f;

            // The time grows by one frame's delta per pass, so at 60 fps the 8 second limit is
            // about 480 frames, and news arriving earlier is used on the next frame.
            while ((time += Time.deltaTime) < timeout)
            {
                if (NewsHolder.News == null)
                {
                    yield return null;
                    continue;
                }

                // Runs once; yield break follows, so the list is never built twice.
                foreach (var newsInfo in NewsHolder.News.news)
                {
                    GameObject record = Instantiate(_messagePrefab);
                    record.GetComponent<MessageRecord>().FillMessage(newsInfo);
                    record.transform.SetParent(_contentView, false);
                }

                _loadingPopup.SetActive(false);
                // NewsHolder.Retrieve reads this back as the known count. With 10 items stored
                // now, a later fetch of 12 reports 2 new.
                PlayerPrefs.SetInt(NewsHolder.KNOWN_MESSAGES_KEY, NewsHolder.News.news.Length);
                NewsHolder.NewMessagesCount = 0;
                yield break;
            }

            _loadingPopup.SetActive(false);
            _failedPopup.SetActive(true);
        }

        public void OnBackButtonClick()
        {
            CoreGameEventsManager.Publish(this, new Sounds.ButtonClickEvent());
            CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.MainMenu));
        }

        /// <summary>
        /// Unlike MatchLengthViewModel, this handler leaves the event's Consumed flag untouched.
        /// </summary>
        [CoreRegisterEventHandler(typeof(HardwareBackButtonEvent))]
        private void OnHardwareBackButtonEvent(object sender, System.EventArgs arg)
        {
            OnBackButtonClick();
        }
    }
}
