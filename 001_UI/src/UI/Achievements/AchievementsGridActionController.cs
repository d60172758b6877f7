/*
 * Builds the achievements grid and handles buying locked achievements. Start sets the top bar
 * title and instantiates one AchievementGridRecord per achievement under _content, passing itself
 * so each record can reach InfoPanel and OnAchievementClick. A click on a locked record either
 * shows the experience popup when the price cannot be paid, or buys and unlocks the achievement,
 * refreshes that record and opens its info panel.
 */
using System;
using Ads;
using Achievements;
using Core.Attributes;
using Core;
using Saveable;
using Sounds;
using UI.Popups;
using UI.Controls;
using UI.Experience;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using static UI.Controls.TopBarViewModel;

namespace UI.Achievements
{
    public class AchievementsGridActionController : CoreBehaviour
    {        
        [SerializeField]
        private Transform _content;
        [SerializeField]
        private AchievementGridRecord _achievementGridRecordPrefab;
        public AchievementsInfoPanel InfoPanel;

        [CoreInject]
        private GameTranslator _gameTranslator;
        [CoreInject]
        private AchievementsManager _achievementsManager;
        [CoreInject]
        private AdsManager _adsManager;
        [CoreInject]
        private VirtualStoreAssets _virtualStoreAssets;
        private const string ACHIEVEMENTS_GRID_TITLE = "ACHIEV_GRID_TITLE";

        private void OnBackButtonClick()
        {
            // Ignored while an ad is on screen; otherwise the main menu is loaded in single mode,
            // replacing the open scenes.
            if (_adsManager.IsShowing)
                return;
            
            Publish(new SceneChangeEvent(SceneName.MainMenu, null, null, LoadSceneMode.Single));
        }

        private void Start()
        {
            Publish(new ReloadTopBarEvent(_gameTranslator.Translate(ACHIEVEMENTS_GRID_TITLE), true, true, null, null));

            foreach (Achievement achievement in _achievementsManager.Achievements)
            {
                var achievementGridRecordPrefab = Instantiate(_achievementGridRecordPrefab, Vector3.zero, Quaternion.identity, _content);
                achievementGridRecordPrefab.Init(achievement, this, _achievementsManager, _gameTranslator);
            }
        }

        public void OnAchievementClick(Achievement achievement, AchievementGridRecord record)
        {
            // When the unlock price cannot be paid, only a click sound event and the experience
            // popup follow; nothing is bought.
            if (!_virtualStoreAssets.CheckIfPurchaseIsAllowed(achievement.UnlockPrice))
            {
                ButtonClickEvent buttonClickEvent = new ButtonClickEvent(true);
                Publish(buttonClickEvent);
                ExperiencePopupHelper.ShowExperiencePopupEvent(ExperienceReportPlace.Achievements);
                return;
            }
            // Charges first, then unlocks, so RefreshState below reads the unlocked state before
            // OnInfoClicked opens the panel for it.
            _virtualStoreAssets.BuyAchievement(achievement);
            _achievementsManager.UnlockAchievement(achievement);
            Publish(new ExperienceGainedEvent());
            record.RefreshState();
            record.OnInfoClicked();
        }
    }
}
