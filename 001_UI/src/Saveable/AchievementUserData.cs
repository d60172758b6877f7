/*
 * Holds one player's saved progress for one achievement, matched to a definition by Id. It keeps
 * completion flags and current values for easy, normal and hard, with a separate women's set of
 * each. For achievements whose gender is BOTH, AchievementsRoot overwrites the women's fields with
 * the men's when merging, so only the men's fields count there.
 */
using System.Xml.Serialization;

namespace Saveable
{
    [XmlRoot("AchievementUserData")]
    public class AchievementUserData
    {
        /// <summary>
        /// This is a long, while Achievement.Id is an int; lookups pass the definition's int id.
        /// </summary>
        [XmlAttribute("id")]
        public long Id { get; set; }

        [XmlElement("completed_easy")]
        public bool CompletedEasy { get; set; }

        [XmlElement("completed_normal")]
        public bool CompletedNormal { get; set; }

        [XmlElement("completed_hard")]
        public bool CompletedHard { get; set; }

        [XmlElement("completed_easyWomen")]
        public bool CompletedEasyWomen { get; set; }

        [XmlElement("completed_normalWomen")]
        public bool CompletedNormalWomen { get; set; }

        [XmlElement("completed_hardWomen")]
        public bool CompletedHardWomen { get; set; }

        [XmlAttribute("unlocked")]
        public bool Unlocked { get; set; }
        
        [XmlAttribute("value_easy")]
        public int CurrentValueEasy { get; set; }
        
        [XmlAttribute("value_normal")]
        public int CurrentValueNormal { get; set; }
        
        [XmlAttribute("value_hard")]
        public int CurrentValueHard { get; set; }

        /// <summary>
        /// Unlike the men's values, the women's values are elements rather than attributes, so
        /// moving either changes the XML layout that existing saves are read with.
        /// </summary>
        [XmlElement("value_easyWomen")]
        public int CurrentValueEasyWomen { get; set; }
        
        [XmlElement("value_normalWomen")]
        public int CurrentValueNormalWomen { get; set; }
        
        [XmlElement("value_hardWomen")]
        public int CurrentValueHardWomen { get; set; }
    }
}
