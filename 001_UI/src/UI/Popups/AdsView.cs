/*
 * Shows a banner popup whose image URL and animation trigger are bound from AdsViewModel. When the
 * view is enabled with a URL, it compares that URL with the one stored in PlayerPrefs under the
 * view model's key. If they differ, it downloads the image, records the URL and writes the texture
 * to a cache file. If they match, it loads the cached file instead. Either way it then fires the
 * "show" trigger.
 */
using MVVM;

using UnityEngine;
using UnityEngine.UI;
using Resources;
using System.Collections;
using UnityEngine.Networking;
using System.IO;

namespace UI.Popups
{
    public class AdsView : View<AdsViewModel>
    {
        [PropertyBind]
        private string ImageUrl { get; set; }

        /// <summary>
        /// The bound value is used as an animator trigger name; the getter returns an empty string,
        /// so no state is read back.
        /// </summary>
        [PropertyBind]
        private string Animation
        {
            get
            {
                return string.Empty;
            }
            set
            {
                _animator.SetTrigger(value);
            }
        }

        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private Image _bannerImage;

        [ButtonBind("OnCloseButtonClick")]
        [SerializeField]
        private Button _closeButton;

        [ButtonBind("OnAdsClick")]
        [SerializeField]
        private Button _imageButton;

        protected override void OnAwake()
        {
            base.OnAwake();
            // The popup starts inactive, so the image load and "show" trigger in OnEnable run only
            // once something activates it.
            gameObject.SetActive(false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();


            // With no URL bound, the current sprite is kept, but the show trigger below still
            // fires.
            if (!string.IsNullOrEmpty(ImageUrl))
            {
                var osSavedUrl = PlayerPrefs.GetString(AdsViewModel.KEY_IMG_PATH);

                // The stored value is the URL of the last image downloaded without error, so a
                // different URL means the cached file belongs to another banner.
                if (string.IsNullOrEmpty(osSavedUrl) || !osSavedUrl.Equals(ImageUrl))
                {
                    StartCoroutine(DownloadAndSetImg());
                }
                else
                {
                    SetImageFromFile();
                }
            }

            _animator.SetTrigger("show");
        }

        IEnumerator DownloadAndSetImg()
        {
            UnityWebRequest www = UnityWebRequestTexture.GetTexture(ImageUrl);
            yield return www.SendWebRequest();

            // On a network or HTTP error, no sprite, PlayerPrefs entry or cache file is changed,
            // so the next enable tries the download again.
            if (!www.isNetworkError && !www.isHttpError)
            {
                Texture2D myTexture = ((DownloadHandlerTexture)www.downloadHandler).texture;
                int width = myTexture.width;
                int height = myTexture.height;
                // The rect covers the whole texture and the pivot is the bottom-left corner.
                _bannerImage.sprite = Sprite.Create(myTexture, new Rect(0, 0, width, height), new Vector2(0, 0));
                PlayerPrefs.SetString(AdsViewModel.KEY_IMG_PATH, ImageUrl);

                SaveTexture(myTexture);
            }
        }

        void SetImageFromFile()
        {
            Texture2D tex = LoadTexture();

            if (tex != null)
            {
                int width = tex.width;
                int height = tex.height;
                _bannerImage.sprite = Sprite.Create(tex, new Rect(0, 0, width, height), new Vector2(0, 0));
            }
        }

        Texture2D LoadTexture()
        {
            // Uses the same fixed path as SaveTexture, so only one banner image is cached at a
            // time.
            string path = Application.temporaryCachePath + "/banner.png";
            if (System.IO.File.Exists(path))
            {
                var cacheBytes = System.IO.File.ReadAllBytes(path);
                // The 4x4 size is only a placeholder; LoadImage resizes the texture to the decoded
                // PNG.
                Texture2D transparentTexture = new Texture2D(4, 4);
                transparentTexture.LoadImage(cacheBytes);
                return transparentTexture;
            }

            return null;
        }

        private void SaveTexture(Texture2D texture)
        {
            string path = Application.temporaryCachePath + "/banner.png";
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            var bytes = texture.EncodeToPNG();
            File.WriteAllBytes(path, bytes);
        }
    }
}
