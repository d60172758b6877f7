/*
 * Hides the match view while the effects store scene is open on top of it, and restores it when
 * that scene unloads. Opening the store with LoadEffectsStoreScene sets Instance and subscribes
 * both scene handlers. The store can open an effect preview, which hides the store's own camera
 * and canvas until the preview unloads, and then runs a one-shot callback. OnSceneLoaded
 * unsubscribes itself after the next load. OnSceneUnloaded stays subscribed until the
 * effect-select scene unloads; then it runs every final callback, clears Instance and removes the
 * "keySource" scene parameter.
 */
using System.Collections.Generic;
using Core;
using Core.Attributes;
using Core.Collections;
using Core.InternalCommunication;
using Sounds;
using UI;
using UI.Experience;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Match
{
    public class EffectsStoreFromMatchHelper : CoreBehaviour
    {
        public class LoadEffectsStoreSceneEvent : CoreGameEvent
        {

        }

        /// <summary>
        /// Static, so entries outlive any one helper instance; the code here never removes them, so
        /// each stored callback runs every time the effect-select scene unloads.
        /// </summary>
        private static Dictionary<string, UnloadCallback> _finalCallback = new Dictionary<string, UnloadCallback>();
        public delegate void UnloadCallback();

        /// <summary>
        /// Set only by LoadEffectsStoreScene and cleared when the effect-select scene unloads, so
        /// it is non-null only while a store opened this way is open.
        /// </summary>
        public static EffectsStoreFromMatchHelper Instance { get; private set; }

        public Camera MatchSceneCamera;
        public Canvas PauseCanvas;
        public GameObject TouchManager;
        public Camera EffectsStoreSceneCamera;
        public Canvas EffectsStoreCanvas;

        private UnloadCallback _callback;

        public static EffectsStoreFromMatchHelper GetEffectsStoreHelper()
        {
            return Instance;
        }

        public static void AddFinalCallback(string callbackKey, UnloadCallback callback)
        {
            _finalCallback.AddOrModify(callbackKey, callback);
        }

        /// <summary>
        /// Does nothing when Instance is null. Otherwise the given camera, canvas and callback
        /// replace earlier ones, and the callback runs once when the preview scene unloads.
        /// </summary>
        public static void LoadEffectPreviewSceneIfPossible(Camera sceneCamera, Canvas canvas, UnloadCallback callback)
        {
            if (Instance != null)
            {
                Instance.EffectsStoreSceneCamera = sceneCamera;
                Instance.EffectsStoreCanvas = canvas;
                Instance._callback = callback;
                Instance.LoadEffectPreviewScene();
            }
        }

        [CoreRegisterEventHandler(typeof(LoadEffectsStoreSceneEvent))]
        private void OnLoadEffectsStoreSceneEvent(object sender, System.EventArgs arg)
        {
            LoadEffectsStoreScene();
        }

        /// <summary>
        /// Both handlers are added before the scene change is published, so they are in place when
        /// the effect-select scene loads.
        /// </summary>
        public void LoadEffectsStoreScene()
        {
            this.Publish<SoundManager.PlayMusicEvent>(new SoundManager.PlayMusicEvent());
            Instance = this;

            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.sceneUnloaded += OnSceneUnloaded;
            this.Publish<SceneChangeEvent>(new SceneChangeEvent(SceneName.EffectSelect, null, null, LoadSceneMode.Additive));
        }

        /// <summary>
        /// Only sceneLoaded is subscribed here; the preview's unload is seen only through the
        /// sceneUnloaded subscription that LoadEffectsStoreScene left in place.
        /// </summary>
        public void LoadEffectPreviewScene()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
            this.Publish<SceneChangeEvent>(new SceneChangeEvent(SceneName.EffectPreview, null, null, LoadSceneMode.Additive));
        }

        public void LoadAcademyScene()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
            // The "animationLocked" parameter set here is removed by OnSceneUnloaded when the
            // Academy scene unloads, provided that handler is still subscribed then.
            this.Publish<SceneChangeEvent>(new SceneChangeEvent(SceneName.Academy, "animationLocked", true, LoadSceneMode.Additive));
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode sceneMode)
        {
            if (scene.name.Equals(SceneName.EffectSelect.ToString()))
            {
                MatchSceneCamera?.gameObject.SetActive(false);
                PauseCanvas?.gameObject.SetActive(false);
                TouchManager?.SetActive(false);
            }

            if (scene.name.Equals(SceneName.EffectPreview.ToString()))
            {
                EffectsStoreSceneCamera?.gameObject.SetActive(false);
                EffectsStoreCanvas?.gameObject.SetActive(false);
            }

            // Removed after any scene load, whichever scene it was, so each subscription reacts to
            // exactly one load.
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        private void OnSceneUnloaded(Scene scene)
        {
            // Published on every unload that is observed; a preview unload publishes it a second
            // time below.
            this.Publish<RefreshExperienceViewEvent>(new RefreshExperienceViewEvent());

            if (scene.name.Equals(SceneName.EffectSelect.ToString()))
            {
                this.Publish<SoundManager.PlayMatchMusicEvent>(new SoundManager.PlayMatchMusicEvent());
                MatchSceneCamera?.gameObject.SetActive(true);
                PauseCanvas?.gameObject.SetActive(true);
                TouchManager?.SetActive(true);

                if (_finalCallback != null)
                {
                    foreach (UnloadCallback callback in _finalCallback.Values)
                    {
                        callback?.Invoke();
                    }
                }

                // From here on, unloads are no longer observed until LoadEffectsStoreScene runs
                // again.
                SceneManager.sceneUnloaded -= OnSceneUnloaded;
                Instance = null;
                CoreSceneManager.RemoveParam("keySource");
            }
            else if (scene.name.Equals(SceneName.EffectPreview.ToString()))
            {
                EffectsStoreSceneCamera?.gameObject.SetActive(true);
                EffectsStoreCanvas?.gameObject.SetActive(true);
                this.Publish<RefreshExperienceViewEvent>(new RefreshExperienceViewEvent());
                _callback?.Invoke();
                // Cleared so that a later preview unload cannot run the same callback again.
                _callback = null;
            }

            if (scene.name.Equals(SceneName.Academy.ToString()))
            {
                CoreSceneManager.RemoveParam("animationLocked");
            }
        }
    }
}
