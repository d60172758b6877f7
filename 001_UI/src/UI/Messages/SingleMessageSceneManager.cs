/*
 * Shows one news item. On Start it sets the top bar title with a back action and starts a
 * coroutine. After the end of the frame, the coroutine takes the item stored under
 * MessagesSceneManager.NEW_MESSAGE, removes that parameter, and fills the image, rich-text content
 * and date as MessageRecord does. Tapping the image passes the sprite to the full-screen viewer;
 * back returns to the previous scene.
 */
using System.Collections;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ReloadTopBarEvent = UI.Controls.TopBarViewModel.ReloadTopBarEvent;

namespace UI.Messages
{
    public class SingleMessageSceneManager : CoreBehaviour
    {
        [SerializeField] private TextMeshProUGUI _content;
        [SerializeField] private UnityEngine.UI.Text _date;
        [SerializeField] private UnityEngine.UI.Image _image;
        [SerializeField] private UnityEngine.UI.Button _imageButton;
        [SerializeField] private FullScreenImage _fullScreenImage;
        [SerializeField] private Sprite _defaultImage;

        [CoreInject]
        private GameTranslator _gameTranslator;

        private void Start()
        {
            Publish(new ReloadTopBarEvent(_gameTranslator.Translate("MESSAGES"), false, false, backButtonAction: OnBackButtonClicked));

            StartCoroutine(LoadMessage());
        }

        private IEnumerator LoadMessage()
        {
            yield return new WaitForEndOfFrame();

            VolleyballCMSProvider.New newMessage =
                (VolleyballCMSProvider.New) CoreSceneManager.GetParam(MessagesSceneManager.NEW_MESSAGE);
            // Removed right after reading, so the item is consumed once.
            CoreSceneManager.RemoveParam(MessagesSceneManager.NEW_MESSAGE);

            if (!string.IsNullOrEmpty(newMessage.media))
            {
                if (!NewsHolder.SpritesCache.ContainsKey(newMessage.id))
                {
                    // No WebException is caught here. A failed download ends the coroutine before
                    // the content, date and image button are set up.
                    NewsHolder.SpritesCache.Add(newMessage.id, MessageRecord.LoadImage(newMessage.media));
                }

                // A null cached after a failed download in MessageRecord is used as is, not
                // replaced by the default image.
                _image.sprite = NewsHolder.SpritesCache[newMessage.id];
            }
            else
            {
                _image.sprite = _defaultImage;
            }

            _content.text = MessageRecord.TranslateContent(newMessage);
            _date.text = newMessage.GetModificationDate().ToString("HH:mm, dd.MM.yyyy");
            _imageButton.onClick.AddListener(
                () =>
                {
                    // Reads the sprite at click time, so it shows whatever the image holds then.
                    _fullScreenImage.SetImage(_image.sprite);
                });
        }

        public void OnBackButtonClicked()
        {
            CoreGameEventsManager.Publish(this, new Sounds.ButtonClickEvent());
            CoreGameEventsManager.Publish(this,
                new SceneChangeEvent(SceneName.Back));
        }

        [CoreRegisterEventHandler(typeof(HardwareBackButtonEvent))]
        private void OnHardwareBackButtonEvent(object sender, System.EventArgs arg)
        {
            OnBackButtonClicked();
        }
    }
}
