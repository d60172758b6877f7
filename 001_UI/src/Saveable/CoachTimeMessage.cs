/*
 * Describes one coach-time message read from XML: an id plus translations per language. The
 * translation for the current game language is chosen from these.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Localization;

namespace Saveable
{
    
    [XmlRoot("CoachTimeMsg")]
    public class CoachTimeMessage
    {
        [XmlAttribute("id")]
        public int Id { get; set; }

        [XmlArray("Translations")]
        [XmlArrayItem("Translate", typeof(CoachTimeMsgTranslate))]
        public List<CoachTimeMsgTranslate> DisplayTexts { get; set; }

        public CoachTimeMessage()
        {
            DisplayTexts = new List<CoachTimeMsgTranslate>();
        }

        public CoachTimeMsgTranslate GetTranslateForCurrentLanguage()
        {
            if (DisplayTexts == null || DisplayTexts.Count == 0)
            {
                return null;
            }

            // Returns null when no translation has the current language. If a language appears
            // twice, the first match wins.
            return DisplayTexts.FirstOrDefault(x => x.Language == LanguagesManager.CurrentLanguage);
        }
    }

    [XmlRoot("Translate")]
    public class CoachTimeMsgTranslate
    {
        [XmlAttribute("lang")]
        public GameLanguage Language { get; set; }

        [XmlElement("text")]
        public string Text { get; set; }

        public CoachTimeMsgTranslate()
        {
        }
    }
}
