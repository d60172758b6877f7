/*
 * Fades a canvas group in over _delayTime seconds and then publishes a scene change; ChangeScene
 * starts the coroutine that does both.
 */
using System.Collections;
using UnityEngine;

namespace UI.Bonuses {
    public class ChangeSceneDelayedPanel : MonoBehaviour {
        [SerializeField]
        private float _delayTime;
        [SerializeField]
        private CanvasGroup _canvasGroup;

        public void ChangeScene(SceneName sceneName) {
            StartCoroutine(DelayedChangeScene(sceneName));
        }

        private IEnumerator DelayedChangeScene(SceneName sceneName) {
            float time = 0;
            // With _delayTime 2 at 60 frames per second, alpha rises about 0.008 per frame and the
            // event fires after roughly 120 frames; a delay of zero or less skips the loop and
            // changes scene at once.
            while (time < _delayTime) {
                yield return null;
                time += Time.deltaTime;
                _canvasGroup.alpha = time / _delayTime;
            }
            // The panel is a plain MonoBehaviour, so it publishes through the static events
            // manager with itself as sender.
            Core.InternalCommunication.CoreGameEventsManager.Publish(this, new SceneChangeEvent(sceneName));
        }
    }
}
