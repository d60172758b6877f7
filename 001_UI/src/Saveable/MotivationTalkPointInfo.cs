/*
 * Serializable pair of a motivation-talk point value and whether its popup has already been shown.
 */
using System.Xml.Serialization;

namespace Saveable
{
    [XmlRootAttribute("MotivationTalkPointInfo")]
    public class MotivationTalkPointInfo
    {
        [XmlElement]
        public int Point { get; set; }

        /// <summary>
        /// The XML element name differs from the property name and must stay as written to read
        /// existing files.
        /// </summary>
        [XmlElement("MotivationTalkPopupShowed")]
        public bool MotivationTalkPopupShown { get; set; }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances when loading.
        /// </summary>
        public MotivationTalkPointInfo() {}

        public MotivationTalkPointInfo(int point, bool shown)
        {
            Point = point;
            MotivationTalkPopupShown = shown;
        }
    }
}
