/*
 * Shows a sprite full screen, fading it in and letting the screen rotate while it is visible, and
 * fades it out on a tap before deactivating itself. SetImage activates the object, unlocks
 * rotation and starts the fade-in coroutine. The button listener locks portrait and starts the
 * fade-out, which ends by disabling the object. Disabling or destroying the object also forces
 * portrait, so the lock holds however the image goes away.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Messages {

    [RequireComponent(typeof(CanvasGroup))]
    public class FullScreenImage : MonoBehaviour {
        [SerializeField] private Image _image;
        [SerializeField] private Button _button;
        [SerializeField] private CanvasGroup _canvasGroup;
        /// <summary>
        /// Fade duration in seconds. At 0 neither fade loop runs, so the image hides on the next
        /// frame without fading.
        /// </summary>
        [SerializeField, Range(0f, 3f)] private float _showingTime = 1.4f;

        private void Awake() {
            _button.onClick.AddListener(OnImageClick);
        }

        private void OnDisable() {
            Screen.orientation = ScreenOrientation.Portrait;
        }

        private void OnDestroy() {
            Screen.orientation = ScreenOrientation.Portrait;
        }

        public void SetImage(Sprite sprite) {
            gameObject.SetActive(true);
            Screen.orientation = ScreenOrientation.AutoRotation;
            StartCoroutine(SetActive(sprite));
        }

        private void OnImageClick() {
            Screen.orientation = ScreenOrientation.Portrait;
            StartCoroutine(Disable());
        }

        private IEnumerator Disable() {
            var time = _showingTime;

            while(time > 0f) {
                time -= Time.deltaTime;
                // Alpha falls linearly from 1 toward 0. With 1.4 s and 0.1 s frames it drops by
                // about 0.07 each frame.
                _canvasGroup.alpha = time / _showingTime;
                yield return null;
            }

            gameObject.SetActive(false);
        }

        private IEnumerator SetActive(Sprite sprite) {
            float time = 0f;

            _image.sprite = sprite;

            while(time < _showingTime) {
                time += Time.deltaTime;
                // The first frame sets alpha to deltaTime / _showingTime, so the image starts
                // almost transparent without resetting alpha beforehand.
                _canvasGroup.alpha = time  / _showingTime;
                yield return null;
            }
        }
    }
}
