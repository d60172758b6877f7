/*
 * Opens the Academy scene additively over a running match when a LoadShopScene event arrives, and
 * restores the match when that scene unloads. While the Academy scene is open, the match camera
 * and pause button are hidden and the general music event is published. On unload, the match music
 * event is published and the pause button regains its earlier visibility.
 */
using System;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Sounds;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Match
{
    public class ShopFromMatchHelper : CoreBehaviour
    {
        [SerializeField]
        private Camera _matchSceneCamera;
        [SerializeField]
        private Button _pauseButton;

        private bool _showPauseWhenShopUnloaded;

        [CoreRegisterEventHandler(typeof(LoadShopScene))]
        private void OnLoadShopScene(object sender, EventArgs arg)
        {
            var data = arg as LoadShopScene;

            Publish(new SoundManager.PlayMusicEvent());
            // The visibility is saved before hiding, so a pause button that was already hidden
            // stays hidden on return.
            _showPauseWhenShopUnloaded = _pauseButton.gameObject.activeSelf;
            _pauseButton.gameObject.SetActive(false);
            Publish(new SceneChangeEvent(SceneName.Academy, "keySource", data.Source, LoadSceneMode.Additive, false, false));
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        void OnSceneLoaded(Scene scene, LoadSceneMode param)
        {
            if (scene.name.Equals(SceneName.Academy.ToString()))
            {
                _matchSceneCamera.gameObject.SetActive(false);
            }
            // The handler removes itself after the first scene load of any name, so it reacts once
            // per shop opening; the unload handler below does the same.
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        void OnSceneUnloaded(Scene vrpScene)
        {
            if (vrpScene.name.Equals(SceneName.Academy.ToString()))
            {
                Publish(new SoundManager.PlayMatchMusicEvent());
                _matchSceneCamera.gameObject.SetActive(true);
                _pauseButton.gameObject.SetActive(_showPauseWhenShopUnloaded);
            }
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
        }

        public class LoadShopScene : CoreGameEvent
        {
            public string Source { get; }
            public LoadShopScene(string source)
            {
                Source = source;
            }
        }
    }
}
