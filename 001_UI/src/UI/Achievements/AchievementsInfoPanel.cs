/*
 * Shows a popup with an achievement's title and description, plus a progress line for achievements
 * that need several steps. ShowForAchievement fills the texts, subscribes to the hardware back
 * button event and activates the panel. Closing through the close button or the back key
 * unsubscribes and hides it. A subscription is added on every show and removed on every close, so
 * shows and closes need to stay paired.
 */
using System;
using System.Text;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Saveable;
using Sounds;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Achievements
{
    public class AchievementsInfoPanel : CoreBehaviour
    {
        [SerializeField]
        private GameObject _panel;
        [SerializeField]
        private Text _title;
        [SerializeField]
        private Text _content;

        [CoreInject]
        private GameTranslator _gameTranslator;

        public void ShowForAchievement(Achievement achievement)
        {
            _title.text = achievement.GetAchievementTitleForCurrentLanguage();
            _content.text = GetContentText(achievement);
            CoreGameEventsManager.Subscribe<HardwareBackButtonEvent>(OnHardwareButtonClickedEvent);
            _panel.SetActive(true);
        }

        /// <summary>
        /// Progress is appended only when Value is above 1, Id is not 14, a saved record exists and
        /// the hard level is not completed. Gender 0 reads the plain counters and any other gender
        /// reads the Women counters.
        /// </summary>
        private string GetContentText(Achievement achievement)
        {
            string text = achievement.GetAchievementDescriptionForCurrentLanguage();
            var sb = new StringBuilder(text);
            if (achievement.Value > 1 && achievement.Id != 14 && achievement.SavedAchievement != null && !achievement.SavedAchievement.CompletedHard)
            {
                if (!achievement.CompletionOnDifficultyLevels)
                {

                    // For example with Value 5 and CurrentValueHard 3, %X1 becomes 3 and %X2
                    // becomes 5 in the translated text.
                    string contentText = _gameTranslator.Translate("ACHIEV_ALREADY_DONE");
                    int currents = (((int)achievement.Gender == 0) ? achievement.SavedAchievement.CurrentValueHard : achievement.SavedAchievement.CurrentValueHardWomen);
                    contentText = contentText.Replace("%X1", currents.ToString());
                    contentText = contentText.Replace("%X2", achievement.Value.ToString());
                    sb.Append(Environment.NewLine);
                    sb.Append(contentText);
                    text = sb.ToString();
                
                }
                else
                {

                    // The difficulty template takes three pairs: X for easy, Y for normal and Z
                    // for hard, each with Value as its target.
                    string contentText = _gameTranslator.Translate("ACHIEV_ALREADY_DONE_DIFFICULTY");
                    int current = (((int)achievement.Gender == 0) ? achievement.SavedAchievement.CurrentValueEasy : achievement.SavedAchievement.CurrentValueEasyWomen);
                    contentText = contentText.Replace("%X1", current.ToString());
                    contentText = contentText.Replace("%X2", achievement.Value.ToString());

                    current = (((int)achievement.Gender == 0) ? achievement.SavedAchievement.CurrentValueNormal : achievement.SavedAchievement.CurrentValueNormalWomen);
                    contentText = contentText.Replace("%Y1", current.ToString());
                    contentText = contentText.Replace("%Y2", achievement.Value.ToString());

                    current = (((int)achievement.Gender == 0) ? achievement.SavedAchievement.CurrentValueHard : achievement.SavedAchievement.CurrentValueHardWomen);
                    contentText = contentText.Replace("%Z1", current.ToString());
                    contentText = contentText.Replace("%Z2", achievement.Value.ToString());

                    sb.Append(Environment.NewLine);
                    sb.Append(contentText);
                    text = sb.ToString();
                
                }
            }
            return text;
        }

        public void OnCloseButtonClicked()
        {
            ButtonClickEvent buttonClickEvent = new ButtonClickEvent(true);
            Publish(buttonClickEvent);
            CoreGameEventsManager.Unsubscribe<HardwareBackButtonEvent>(OnHardwareButtonClickedEvent);
            _panel.SetActive(false);
        }

        /// <summary>
        /// The back event is marked consumed even when the panel is hidden; the panel is closed
        /// only if it is active.
        /// </summary>
        private void OnHardwareButtonClickedEvent(object sender, EventArgs arg)
        {
            (arg as HardwareBackButtonEvent).Consumed = true;
            if (_panel.activeInHierarchy)
            {
                OnCloseButtonClicked();
            }
        }
    }
}
