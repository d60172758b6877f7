/*
 * Holds the root list of achievement definitions from XML, with an indexer that finds one by id.
 * MergeWithAchievementSaver links each definition with a non-negative id to its entry in the save.
 * For achievements scoped to BOTH it also copies the men's progress fields over the women's, so
 * both stay identical. It returns true when any save field was rewritten, which tells the caller
 * the save data differs from what was loaded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Core.Collections;

namespace Saveable
{
    [XmlRoot("AchievementsRoot")]
    public class AchievementsRoot
    {
        [XmlArray("Achievements")]
        [XmlArrayItem(typeof(Achievement), ElementName = "Achievement")]
        public List<Achievement> Achievements { get; set; }

        /// <summary>
        /// Returns the first definition with the id, or null when none matches or the list is null.
        /// </summary>
        public Achievement this[int id] => 
            Achievements?.FirstOrDefault(a => a.Id == id);

        public AchievementsRoot()
        {
            Achievements = new List<Achievement>();
        }

        /// <summary>
        /// Merges with achievement save.
        /// </summary>
        /// <param name="save">Save.</param>
        /// <returns>True if save data has been modified</returns>
        public bool MergeWithAchievementSaver(AchievementsSavedData save)
        {
            bool changed = false;
            // With no definitions or no save, nothing is linked and false is returned.
            if (Achievements == null || save == null)
                return changed;
            foreach (Achievement achievement in Achievements)
			{
				// Negative ids, including the constructor's default of -1, have no save entry.
				if(achievement.Id < 0)
					continue;
				AchievementUserData achievementSave = save.GetOrAddAchievementId(achievement.Id);
				achievement.SavedAchievement = achievementSave;
				if(achievement.Gender == AchievementGender.BOTH)
				{
					// Passing the current flag in keeps it true once any earlier achievement
					// changed something.
					changed = CopyFromManValuesFromWomenIfAny(achievementSave, changed);
				}
			}
			Achievements?.Each(e => e.Id >= 0, e => e.SavedAchievement = save.GetOrAddAchievementId(e.Id));
            return changed;
        }

        /// <summary>
        /// Men's values always win: only the women's fields are written. For example, CompletedEasy
        /// true and CompletedEasyWomen false sets the women's flag to true and returns true. If
        /// every pair already matches, defaultValue comes back unchanged.
        /// </summary>
        private bool CopyFromManValuesFromWomenIfAny(AchievementUserData save, bool defaultValue)
        {
            var returnValue = defaultValue;
            if (save.CompletedEasy != save.CompletedEasyWomen)
            {
                save.CompletedEasyWomen = save.CompletedEasy;
                returnValue = true;
            }
            if (save.CompletedNormal != save.CompletedNormalWomen)
            {
                save.CompletedNormalWomen = save.CompletedNormal;
                returnValue = true;
            }
            if (save.CompletedHard != save.CompletedHardWomen)
            {
                save.CompletedHardWomen = save.CompletedHard;
                returnValue = true;
            }
            if (save.CurrentValueEasy != save.CurrentValueEasyWomen)
            {
                save.CurrentValueEasyWomen = save.CurrentValueEasy;
                returnValue = true;
            }
            if (save.CurrentValueNormal != save.CurrentValueNormalWomen)
            {
                save.CurrentValueNormalWomen = save.CurrentValueNormal;
                returnValue = true;
            }
            if (save.CurrentValueHard != save.CurrentValueHardWomen)
            {
                save.CurrentValueHardWomen = save.CurrentValueHard;
                returnValue = true;
            }

            return returnValue;
        }
    }
}
