/*
 * Shows the effect selection grid and lets the player pick an effect or open a preview of a locked
 * one. Start sets the top bar, caches the effect list in _effects and fills the grid through
 * ReloadEffects, which pairs grid items with effects by index; OnEffectButtonClick later uses that
 * same index to find the clicked effect. Both the back button and a second click on the current
 * effect leave through UnloadThisScene.
 */
using Ads;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Legacy.TeamsAndContenders;
using Saveable;
using Sounds;
using UI.Controls;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UI.Effects
{
    public class ChangeEffectSceneManager : CoreBehaviour
    {
        [SerializeField]
        private GameObject _globalLock;
        [SerializeField]
        private TopBarView _topBarView;
        [SerializeField]
        private EffectGridItem[] _effectGridItems;
        [SerializeField]
        private Canvas _mainCanvas;
        [CoreInject]
        private VirtualStoreAssets _virtualStoreAssets;
        [CoreInject]
        private GameSaveManager _gameSaveManager;
        [CoreInject]
        private AdsManager _adsManager;
        [CoreInject]
        private EffectsManager _effectsManager;
        [CoreInject]
        private GameTranslator _translator;

        private System.Collections.Generic.List<EffectProduct> _effects;

        /// <summary>
        /// The top bar's back callback passes a null argument; the as-cast in the handler then
        /// yields null, so no event is marked consumed.
        /// </summary>
        private void Start()
        {
            Publish(new TopBarViewModel.ReloadTopBarEvent(_translator.Translate("CHANGE_EFFECT_TITLE"), false, false, null, () => OnHardwareBackButtonEvent(null, null)));

            _effects = _virtualStoreAssets.GetEffects();
            ReloadEffects();
        }

        [CoreRegisterEventHandler(typeof(HardwareBackButtonEvent))]
        private void OnHardwareBackButtonEvent(object sender, System.EventArgs arg)
        {
            // Back presses are ignored while an ad is showing, so the scene stays open.
            if (_adsManager.IsShowing)
                return;

            HardwareBackButtonEvent hardwareBackButtonEvent = arg as HardwareBackButtonEvent;
            if (hardwareBackButtonEvent != null)
            {
                hardwareBackButtonEvent.Consumed = true;
            }
            CoreGameEventsManager.Publish(this, new ButtonClickEvent(true));
            UnloadThisScene();
        }

        private void UnloadThisScene()
        {
            // After a Game or GameMultiplayer scene, only the EffectSelect scene is unloaded; any
            // other previous scene is left through a change to SceneName.Back.
            if (CoreSceneManager.LastSceneName == SceneName.Game || CoreSceneManager.LastSceneName == SceneName.GameMultiplayer)
            {
                Publish(new SceneUnloadEvent(SceneName.EffectSelect));
            }
            else
            {
                Publish(new SceneChangeEvent(SceneName.Back));
            }
        }

        private void ReloadEffects()
        {
            var effects = _virtualStoreAssets.GetEffects();

            int count = effects.Count;
            // There must be one grid item per effect; a mismatch in either direction throws rather
            // than leaving items empty or indexing past the array.
            if (count != _effectGridItems.Length)
                throw new System.Exception("Nieprawidlowa ilosc efektów");

            int selectedEffectId = _gameSaveManager.CurrentCompetition.Value.LastEffectId;

            for (int i = 0; i < count; i++)
            {
                var item = _effectGridItems[i];
                var effect = effects[i];

                // Each item gets its index i, the position later passed back to
                // OnEffectButtonClick, and is marked selected only when the effect id equals the
                // saved LastEffectId.
                item.SetData(this, i, effect, selectedEffectId == effect.Pr_Id);
            }
        }

        public void OnEffectButtonClick(int vrpEffectPosition)
        {
            // The position indexes the list cached in Start, so it relies on GetEffects keeping
            // the order ReloadEffects used to fill the grid.
            var effect = _effects[vrpEffectPosition];

            if (effect.Pr_IsLock)
            {
                OnLockedEffectClick(effect.Pr_Id);
                return;
            }

            // This is read before SetEffect, so it tells whether the clicked effect was already
            // chosen: a first click selects it, and a second click on the same effect closes the
            // scene.
            bool isAlredyCurrentTeam = _gameSaveManager.CurrentCompetition.Value.LastEffectId == effect.Pr_Id;
            // The second argument is true for every id except 0.
            _effectsManager.SetEffect(effect.Pr_Id, effect.Pr_Id != 0);

            _gameSaveManager.CurrentCompetition.Save();
            ReloadEffects();
            if (isAlredyCurrentTeam)
            {
                _globalLock.SetActive(true);
                UnloadThisScene();
            }
            else
                Analytics.ReportHelper.ReportChangeEffect(effect);
        }

        private void OnLockedEffectClick(int effectId)
        {
            _gameSaveManager.PreviewEffectId = effectId;

            if (CoreSceneManager.HaveScenesHistory)
            {
                // From a match, the helper gets the main camera, this canvas and ReloadEffects as
                // a callback; every other case changes to the preview scene.
                if (CoreSceneManager.LastSceneName == SceneName.Game || CoreSceneManager.LastSceneName == SceneName.GameMultiplayer)
                {
                    Match.EffectsStoreFromMatchHelper.LoadEffectPreviewSceneIfPossible(Camera.main, _mainCanvas, ReloadEffects);
                }
                else
                {
                    Publish(new SceneChangeEvent(SceneName.EffectPreview));
                }
            }
            else
            {
                Publish(new SceneChangeEvent(SceneName.EffectPreview));
            }
        }
    }
}
