/*
 * Holds one achievement definition read from XML: its id, unlock state, optional position, target
 * value, unlock price, per-language texts, competition types and gender scope. SavedAchievement
 * and Reward are not in the XML and are filled in at runtime, SavedAchievement by AchievementsRoot
 * when it merges with save data. The title and description getters search the translations for the
 * current language and return null when there are none or none match.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Localization;

namespace Saveable
{
    [XmlRoot("Achievement")]
    public class Achievement
    {
        [XmlAttribute("id")]
        public int Id { get; set; }

        [XmlAttribute("unlocked")]
        public bool Unlocked { get; set; }

        [XmlElement("position", IsNullable = true)]
        public int? Position { get; set; }


        [XmlAttribute("value")]
        public int Value { get; set; }
        
        [XmlArray("Translations")]
        [XmlArrayItem(typeof(AchievementTranslate), ElementName = "Translate")]
        public List<AchievementTranslate> DisplayTexts { get; set; }

        [XmlAttribute("unlock_price")]
        public int UnlockPrice { get; set; }

        [XmlAttribute("completion_levels")]
        public bool CompletionOnDifficultyLevels { get; set; }

        [XmlArray("Competitions")]
        [XmlArrayItem(typeof(AchievementCompetition), ElementName = "CompetitionInfo")]
        public List<AchievementCompetition> CompetitionTypes { get; set; }
        
        [XmlIgnore]
        public AchievementUserData SavedAchievement { get; set; }

        [XmlAttribute("gender")]
        public AchievementGender Gender { get; set; }
        
        /// <summary>
        /// Value of reward for particular platform.
        /// </summary>
        [XmlIgnore]
        public int Reward { get; set; }

        public Achievement()
        {
            DisplayTexts = new List<AchievementTranslate>();
            // A definition without an id attribute keeps -1, and AchievementsRoot skips ids below
            // zero, so it is never linked to save data.
            Id = -1;
            SavedAchievement = null;
            // Without a gender attribute, the achievement applies to both genders and shares
            // progress between them.
            Gender = AchievementGender.BOTH;
        }

        private AchievementTranslate GetTranslateForCurrentLanguage()
        {
            if (DisplayTexts == null || DisplayTexts.Count == 0)
            {
                return null;
            }

            // Find returns the first entry for the language, or null when that language has no
            // entry.
            return DisplayTexts.Find(x => x.Language == LanguagesManager.CurrentLanguage);
        }

        public string GetAchievementTitleForCurrentLanguage()
        {
            // The null-conditional turns a missing translation into a null title instead of an
            // exception.
            return GetTranslateForCurrentLanguage()?.Title;
        }

        public string GetAchievementDescriptionForCurrentLanguage()
        {
            return GetTranslateForCurrentLanguage()?.Description;
        }
    }
}
