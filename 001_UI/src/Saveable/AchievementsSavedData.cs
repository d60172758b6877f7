/*
 * Keeps achievement progress as an XML list plus a dictionary keyed by id that is not serialized.
 * After loading, the dictionary is empty until CreateDictionary runs, so CreateDictionary must be
 * called before GetOrAddAchievementId, or lookups miss the loaded entries.
 */
namespace Saveable
{
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using Core.Collections;

    [XmlRoot("AchievementsSavedData")]
    public class AchievementsSavedData
    {
        [XmlArray("AchievementsSavedDataList")]
        [XmlArrayItem("AchievementUserData", typeof(AchievementUserData))]
        public List<AchievementUserData> SavedData { get; set; }

        [XmlIgnore]
        public Dictionary<long, AchievementUserData> SavedDataMap;

        public AchievementsSavedData()
        {
            SavedData = new List<AchievementUserData>();
            SavedDataMap = new Dictionary<long, AchievementUserData>();
        }

        /// <summary>
        /// Returns the entry for the id if the map holds it. Otherwise it creates one and adds it
        /// to both the list and the map, which keeps the two in step.
        /// </summary>
        public AchievementUserData GetOrAddAchievementId(int id)
        {
            AchievementUserData achievementUserData;
            if (SavedDataMap.GetIfExists(id, out achievementUserData))
            {
                return achievementUserData;
            }

            achievementUserData = new AchievementUserData {Id = id};
            SavedData.Add(achievementUserData);
            SavedDataMap.Add(id, achievementUserData);

            return achievementUserData;
        }

        public void CreateDictionary()
        {
            var list = SavedData;
            // A null list leaves the map unchanged.
            if (list == null)
            {
                return;
            }

            list.Each(e => SavedDataMap.AddIfNotExists(e.Id, e));
        }
    }
}
