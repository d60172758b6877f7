/*
 * Counts for one set: attack, block and serve attempts and wins, opponent errors, and whether the
 * contender played in that set.
 */
using System.Xml.Serialization;

namespace Saveable
{
    [XmlRootAttribute("StatisticsSetDataNew")]
    public class StatisticsSetData
    {
        [XmlElement]
        public int SetNumber { get; set; }

        [XmlElement]
        public bool WasPlaying { get; set; }
        
        /// <summary>
        /// The Pr_ element names are the stored format. If they were renamed, older files would
        /// load these counts as zero.
        /// </summary>
        [XmlElement("Pr_AttackAttempt")]
        public int AttackAttempt { get; set; }

        [XmlElement("Pr_BlockAttempt")]
        public int BlockAttempt { get; set; }

        [XmlElement("Pr_ServeAttempt")]
        public int ServeAttempt { get; set; }
        
        [XmlElement("Pr_AttackWin")]
        public int AttackWin { get; set; }

        [XmlElement("Pr_BlockWin")]
        public int BlockWin { get; set; }

        [XmlElement("Pr_ServeWin")]
        public int ServeWin { get; set; }

        [XmlElement("Pr_OpponentError")]
        public int OpponentError { get; set; }
    }
}
