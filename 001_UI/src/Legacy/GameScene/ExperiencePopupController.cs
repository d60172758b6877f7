/*
 * Handles the experience popup's buttons. Each click publishes a click-sound event and hides the
 * content panel. It then opens the shop scene, shows a no-ads info popup, or starts the ad-based
 * experience flow. When the shop is opened, a one-shot sceneUnloaded handler watches for the
 * Academy scene to unload and then publishes an experience-gained event.
 */
using Ads;
using Core.Attributes;
using Match;
using Sounds;
using UI;
using UI.Experience;
using UI.Popups;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Match.EffectsStoreFromMatchHelper;
using static Match.ShopFromMatchHelper;

namespace Legacy.GameScene
{
    public class ExperiencePopupController : Core.CoreBehaviour
    {
        [SerializeField] private GameObject _contentPanel;

        [SerializeField] private ExperiencePopup _experiencePopup;

        [CoreInject] private AdsManager _adsManager;

        public void OnAcademyButtonClickMatchScene()
        {
            Publish(new ButtonClickEvent(true));
            Hide();

            // The handler is subscribed before the load request, so the Academy unload is caught.
            // It removes itself on the first scene unload of any name, so an earlier unload of
            // another scene ends the watch.
            SceneManager.sceneUnloaded += OnSceneUnloaded;
            _academyLoadedFromMatchScene = true;
            var choosenSkill = "Brak środków: Rozmowa motywacyjna";
            Publish(new LoadShopScene(choosenSkill));
        }

        private bool _academyLoadedFromMatchScene = true;
        private void OnSceneUnloaded(Scene scene)
        {
            if (scene.name == SceneName.Academy.ToString())
            {
                _academyLoadedFromMatchScene = false;
                Publish(new ExperienceGainedEvent());
            }

            SceneManager.sceneUnloaded -= OnSceneUnloaded;
        }

        public void OnNoAdsButtonClick()
        {
            Publish(new ButtonClickEvent(true));
            Hide();
            Publish(new ShowPopupEvent(PopupOptions.Positive, "NO_ADS_POPUP_TITLE", "NO_ADS_POPUP_TEXT", null));
        }

        public void OnAdsButtonClick()
        {
            Publish(new ButtonClickEvent(true));
            Hide();
            // This passes the origin flag stored by ExperiencePopup.Show, so Show must run before
            // this button can be used.
            ExperiencePopupHelper.ShowExperiencePopupEventForMatchScene(ExperienceReportPlace.MotivationTalk, _experiencePopup.FromBar);
        }

        private void Hide()
        {
            _contentPanel.SetActive(false);
        }
    }
}
