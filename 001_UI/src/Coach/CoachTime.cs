/*
 * Defines XML-serializable coach effect data: an id plus a list of motivation entries, each
 * holding a contender count and a percentage, with a helper that totals contenders across the
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

namespace Coach
{
    [XmlRoot("Effect")]
    public class CoachTimeEffect
    {
        [XmlElement("id")]
        public int Id { get; set; }

        [XmlArray("Motivations")]
        [XmlArrayItem("Motivation", typeof(CoachTimeMotivation))]
        public List<CoachTimeMotivation> Motivations { get; set; }
        
        public CoachTimeEffect()
        {
            Motivations = new List<CoachTimeMotivation>();
        }

        /// <summary>
        /// Sums PlayersQuantity over all entries, so an empty list gives 0 and entries of 2 and 3
        /// give 5.
        /// </summary>
        public int GetNumberOfPlayersToMotivation() => Motivations.Sum(c => c.PlayersQuantity);
    }
    
    [Serializable, XmlRoot("Motivation")]
    public struct CoachTimeMotivation
    {
        [XmlAttribute("contenders")]
        public int PlayersQuantity { get; set; }

        [XmlAttribute("percent")]
        public float MotivationPercent { get; set; }
    }
    
    public class PlayerCoachTimeInfo
    {
        public int ContenderId;
        public float Percent;
    }
}
