/*
 * Static store for news fetched from the CMS. Retrieve reads the known-message count from
 * PlayerPrefs, aborts a fetch thread that is still alive and starts a new one. That thread awaits
 * CmsProvider.GetNews, keeps only items whose first category name equals the language key, and
 * assigns News. The setter updates NewMessagesCount and invokes OnNewsAssigned off Unity's main
 * thread. SpritesCache maps news ids to downloaded sprites for the message scenes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using UI.Controls;
using UnityEngine;
using VolleyballCMSProvider;

namespace UI.Messages
{
    public static class NewsHolder
    {
        public const string KNOWN_MESSAGES_KEY = "knownMessagesQuantity";

        private static News _news;
        public static int NewMessagesCount;

        private static int _knownMessagesCount;
        private static Thread _workingThread;
        public static Action<News> OnNewsAssigned;

        public static News News
        {
            get => _news;
            private set
            {
                _news = value;
                // Counts only growth beyond the known count, e.g. 10 items with 7 known gives 3;
                // otherwise the previous value stays.
                if (_news.news.Length > _knownMessagesCount)
                {
                    NewMessagesCount = _news.news.Length - _knownMessagesCount;
                }

                // Runs in the fetch continuation, so subscribers are not on Unity's main thread.
                OnNewsAssigned?.Invoke(value);
            }
        }

        public static void Retrieve(string languageKey)
        {
            // Returns 0 when the key was never written, so every item then counts as new.
            _knownMessagesCount = PlayerPrefs.GetInt(KNOWN_MESSAGES_KEY);
            if (_workingThread != null && _workingThread.IsAlive)
            {
                _workingThread.Abort();
            }

            // ThreadStart is void, so this lambda is async void. The thread returns at the first
            // incomplete await and GetNews continues on the thread pool because of
            // ConfigureAwait(false).
            _workingThread = new Thread(async () => await GetNews(languageKey).ConfigureAwait(false))
                {IsBackground = true};
            _workingThread.Start();
        }

        public static void Dispose()
        {
            if (_workingThread != null)
            {
                _workingThread.Abort();
            }
        }

        private static async Task GetNews(string languageKey)
        {
            var news = await CmsProvider.GetNews().ConfigureAwait(false);
            // First throws InvalidOperationException for an item whose category list is empty,
            // which ends GetNews before News is assigned.
            news.news = news.news.Where(n => n.category.First().name == languageKey).ToArray();
            News = news;
        }

        /// <summary>
        /// The 12 is only an initial capacity; the dictionary grows as more ids are added.
        /// </summary>
        public static Dictionary<int, Sprite> SpritesCache = new Dictionary<int, Sprite>(12);
    }
}
