using System;
using System.Xml.Serialization;
using UnityEngine;

namespace Saveable
{
    // to zapisuje informacje o czasach potrzebnych dla kojarzenia składu zmiany zawodnikow z animacjami tych zmian
    // wykorzystane w TeamScript
    [Serializable]
    [XmlRoot("TeamChangePlayerInfoNew")]
    public class TeamChangeContenderInfo
    {
        [XmlElement]
        public int PlayerOutId { get; set; }
        [XmlElement]
        public int PlayerInId { get; set; }
        [XmlElement]
        public bool LiberoChange { get; set; }
        [XmlElement]
        public bool AutomaticChange { get; set; }
        [XmlElement]
        public bool AutomaticLiberoToField { get; set; }
        [XmlElement]
        public bool ChangeCantBeMade { get; set; }
        
        // wartość używana przy sortowaniu
        // 0 - zmiany o takiej samej wartości priorytetu, wykonywane kolejność
        // -1 - ta zmiana ma priorytet wyższy niż zmiana która przyszła w parametrze
        // 1 - zmiana która przyszła w parametrze jest wyższa niż ta zmiana
        public int CompareChanges(TeamChangeContenderInfo other)
        {
            // When both changes are automatic, or both manual, they compare equal. A manual change
            // sorts before an automatic one.
            if (AutomaticChange == other.AutomaticChange)
                return 0;

            if (AutomaticChange == false)
                return -1;
            else
                return 1;
        }

        /// <summary>
        /// Two changes are similar when they swap the same pair of players in either direction,
        /// e.g. out 3 in 7 matches out 7 in 3.
        /// </summary>
        public bool IsSimilarChange(TeamChangeContenderInfo other)
        {
            return (PlayerOutId == other.PlayerInId || PlayerOutId == other.PlayerOutId) && (PlayerInId == other.PlayerInId || PlayerInId == other.PlayerOutId);
        }
    }
}
