/*
 * Sets up the main menu scene on awake. It starts music and exposes the scene's input-lock object
 * through a static field. It also resets pause state and time scale, requests news and, when
 * needed, how-to text, and clears the contenders cache. News arrivals update the messages
 * indicator through the main thread queue.
 */
using System.Threading.Tasks;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Legacy.GameScene;
using Localization;
using Multi;
using Resources;
using Sounds;
using Tutorials;
using UI.Bonuses;
using UI.Messages;
using UnityEngine;
using UnityEngine.UI;
using VolleyballCMSProvider;
using VolleyballFirebaseDBProvider;
namespace UI.MainMenu
{
    public class MainMenuViewManager : CoreBehaviour
    {
        [SerializeField] private GameObject _globalLock;
        [SerializeField] private MessagesIndicator _messagesIndicator;

        /// <summary>
        /// Static so that view models can call SetGlobalLock without a reference; it points at the
        /// lock of the most recently awakened instance.
        /// </summary>
        private static GameObject _staticLock;

        [CoreInject] private CoreMainThreadActionsQueue _coreMainThreadActionsQueue;
        [CoreInject] private PauseRequestHolder _pauseRequestHolder;

        protected override void OnAwake()
        {
            base.OnAwake();
            Publish(new SoundManager.PlayMusicEvent());
            _staticLock = _globalLock;
            HandleNetworkCommunication();
            ContendersCache.Contenders.Clear();
        }

        public static void SetGlobalLock()
        {
           _staticLock.SetActive(true);
        }

        private void HandleNetworkCommunication()
        {
            // An existing handler is discarded so that only this instance's callback remains. In
            // that case news may already be held, so the indicator is updated at once from the
            // stored count.
            if (NewsHolder.OnNewsAssigned == null)
            {
                NewsHolder.OnNewsAssigned += OnNewsRetrieved;
            }
            else
            {
                NewsHolder.OnNewsAssigned = null;
                NewsHolder.OnNewsAssigned += OnNewsRetrieved;
                _coreMainThreadActionsQueue.Enqueue(() =>
                {
                    _messagesIndicator.SetActive(NewsHolder.NewMessagesCount);
                });
            }

            // Resets the pause flag and the time scale to normal speed.
            _pauseRequestHolder.PauseActive = false;
            Time.timeScale = 1;
            RetrieveNewsAndFirebaseInfo();
        }

        /// <summary>
        /// Polish uses the PL key; every other language falls back to EN. The how-to text is
        /// fetched only when forced or not held yet.
        /// </summary>
        private void RetrieveNewsAndFirebaseInfo(bool forceHowTo = false)
        {
            var languageKey = LanguagesManager.CurrentLanguage == GameLanguage.PL ? HowToKey.PL : HowToKey.EN;
            NewsHolder.Retrieve(languageKey.ToString());
            if (forceHowTo || string.IsNullOrEmpty(HowToTextHolder.HowToText))
            {
                // Runs on a worker thread without being awaited, so awake does not wait for the
                // text.
                Task.Run(async () =>
                {
                    await HowToTextHolder.RetrieveAsync(languageKey).ConfigureAwait(false);
                }).ConfigureAwait(false);
            }
        }

        private void OnNewsRetrieved(News news)
        {
            // The indicator update goes through the main thread queue rather than running inside
            // the callback.
            _coreMainThreadActionsQueue.Enqueue(() =>
            {
                _messagesIndicator.SetActive(NewsHolder.NewMessagesCount);
            });
        }
    }
}
