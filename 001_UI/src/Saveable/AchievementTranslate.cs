/*
 * Gives one language's title and description for an achievement, keyed by the lang attribute.
 * Achievement picks the entry whose language equals the current one. Entries can also carry their
 * own nested Translations list of the same type.
 */
using Localization;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Saveable
{
    [XmlRoot("Translate")]
    public class AchievementTranslate
    {
        [XmlAttribute("lang")]
        public GameLanguage Language { get; set; }

        [XmlElement("descr")]
        public String Description { get; set; }

        [XmlElement("title")]
        public String Title { get; set; }

        [XmlArray("Translations")]
        [XmlArrayItem(typeof(AchievementTranslate), ElementName = "Translate")]
        public List<AchievementTranslate> DisplayTexts { get; set; }
    }
}
