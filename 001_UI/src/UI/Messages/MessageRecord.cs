/*
 * Fills one news list entry from a CMS news item: an image, a rich-text body and a formatted
 * modification date. Clicking the entry stores the item as a scene parameter and opens the
 * single-message scene. Images are downloaded synchronously over HTTP and cached per news id in
 * NewsHolder.SpritesCache, which SingleMessageSceneManager reads and fills too. The static
 * TranslateContent and LoadImage are shared with it.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using Core;
using Core.InternalCommunication;
using TMPro;
using UnityEngine;
using Object = System.Object;

namespace UI.Messages
{
    public class MessageRecord : MonoBehaviour
    {
        /// <summary>
        /// Bold title, a blank line, then the body.
        /// </summary>
        private const string CONTENT = "<b>{0}</b>\n\n{1}";

        [SerializeField] private Sprite _defaultSpriteForNews;
        [SerializeField] private UnityEngine.UI.Image _image;
        [SerializeField] private TextMeshProUGUI _content;
        [SerializeField] private UnityEngine.UI.Text _date;

        /// <summary>
        /// Example: title "Hi" with body "a[n]b &amp;lt;i&amp;gt;" becomes
        /// "&lt;b&gt;HI&lt;/b&gt;\n\na\nb &lt;i&gt;". The unescaped angle brackets reach
        /// TextMeshPro as rich-text tags.
        /// </summary>
        public static string TranslateContent(VolleyballCMSProvider.New newMessage)
        {
            return string.Format(CONTENT, newMessage.title.ToUpper(), newMessage.body.Replace("[n]", "\n")
                                                                           .Replace("&nbsp;", " ")
                                                                           .Replace("&lt;", "<")
                                                                           .Replace("&gt;", ">"));
        }
        
        public void FillMessage(VolleyballCMSProvider.New newMessage)
        {
            // Items without media show the serialized default sprite and never touch the cache.
            if (!string.IsNullOrEmpty(newMessage.media))
            {
                if (!NewsHolder.SpritesCache.ContainsKey(newMessage.id))
                {
                    Sprite loaded = null;
                    // Only WebException is caught. The null sprite is then cached, so later
                    // lookups for this id get null without downloading again. Other exceptions
                    // leave the cache untouched and propagate out of FillMessage.
                    try
                    {
                        loaded = LoadImage(newMessage.media);
                    }
                    catch (WebException)
                    {
                    }
                    NewsHolder.SpritesCache.Add(newMessage.id, loaded);
                }

                _image.sprite = NewsHolder.SpritesCache[newMessage.id];
            }
            else
            {
                _image.sprite = _defaultSpriteForNews;
            }
            
            _content.text = TranslateContent(newMessage);
            // Uses the current culture for the date, e.g. "14:05, 03.02.2020" style output.
            _date.text = newMessage.GetModificationDate().ToString("HH:mm, dd.MM.yyyy");
            // The closure captures this item, so a click always opens the message the record was
            // filled with.
            GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                                                                           OnThisMessageClick(newMessage));
        }

        /// <summary>
        /// Coroutine variant: waits for the WWW download, sets the sprite from its texture with a
        /// bottom-left pivot, then forces a canvas rebuild.
        /// </summary>
        private IEnumerator LoadImageFromUrl(string url)
        {
            WWW www = new WWW(url);
            yield return www;
            _image.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
            Canvas.ForceUpdateCanvases();

        }

        /// <summary>
        /// Blocks the calling thread until the whole response body has been read. It returns null
        /// when there is no response or when the bytes do not decode as an image.
        /// </summary>
        public static Sprite LoadImage(string path)
        {
            HttpWebRequest request = (HttpWebRequest) WebRequest.Create(path);
            request.Method = "GET";
            if (request.GetResponse() == null)
            {
                return null;
            }

            byte[] downloadedData = DownloadFullData(request);

            // The 8x8 size is only a starting size; Texture2D.LoadImage resizes the texture to the
            // decoded image.
            Texture2D texture = new Texture2D(8, 8);

            Sprite result = null;

            if (texture.LoadImage(downloadedData))
            {
                result = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            }

            return result;
        }

        private static byte[] DownloadFullData(HttpWebRequest request)
        {
            using (var webResponse = request.GetResponse())
            {
                if (webResponse == null)
                {
                    return null;
                }

                using (var content = webResponse.GetResponseStream())
                {
                    // Copies the stream in 16 KB chunks into memory until Read returns 0.
                    var buffer = new byte[16384];
                    using (var ms = new MemoryStream())
                    {
                        int read;
                        while (content.CanRead && (read = content.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            ms.Write(buffer, 0, read);
                        }

                        return ms.ToArray();
                    }
                }
            }
        }

        private void OnThisMessageClick(VolleyballCMSProvider.New newMessage)
        {
            // The key equals MessagesSceneManager.NEW_MESSAGE, which SingleMessageSceneManager
            // reads and then removes.
            CoreSceneManager.AddParam("newMessage", newMessage);
            CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.SingleMessage));
        }
    }
}
