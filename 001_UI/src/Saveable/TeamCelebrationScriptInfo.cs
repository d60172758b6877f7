/*
 * XML-serialized flags for a team celebration's progress; a new instance starts with players ready
 * and the other three flags false.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace Saveable
{
    [XmlRoot("TeamCelebrationScriptInfo")]
    public class TeamCelebrationScriptInfo  
    {
        [XmlElement]
        public bool PlayersReady { get; set; }
        [XmlElement]
        public bool CelebrationFinished { get; set; }
        [XmlElement]
        public bool Confirm {get;set;}
        [XmlElement]
        public bool JudgeCelebration {get;set;}

        public TeamCelebrationScriptInfo()
        {
            PlayersReady = true;
        }
    }
}
