/*
 * Four skill ratings of a team, read from XML, with a combined weight and two ways to copy ratings
 * from another instance.
 */
using Saveable;
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace Saveable
{
    [Serializable]
    [XmlRoot("TeamStrengthInfo")]
    public class TeamStrength
    {
        [XmlElement("defence")]
        public int Defense { get; set; }
        [XmlElement("attack")]
        public int Attack { get; set; }
        [XmlElement("block")]
        public int Block { get; set; }
        [XmlElement("serve")]
        public int Serve { get; set; }

        /// <summary>
        /// Sums the four ratings, divides by 24, scales to a percentage and truncates. A sum of 18
        /// gives 75 and a sum of 5 gives 20; sums above 24 go past 100.
        /// </summary>
        public int TeamWeight
        {
            get
            {
                return (int)(((Defense + Attack + Block + Serve) / (float)MAX) * 100);
            }
        }

        private const float MAX = 24;

        public TeamStrength()
        {

        }

        public TeamStrength(int defense, int attack, int block, int serve)
        {
            Defense = defense;
            Attack = attack;
            Block = block;
            Serve = serve;
        }

        /// <summary>
        /// Copy constructor; CopyFrom does the same onto an existing instance.
        /// </summary>
        public TeamStrength(TeamStrength strength)
        {
            Defense = strength.Defense;
            Attack = strength.Attack;
            Block = strength.Block;
            Serve = strength.Serve;
        }

        public void CopyFrom(TeamStrength strength)
        {
            Defense = strength.Defense;
            Attack = strength.Attack;
            Block = strength.Block;
            Serve = strength.Serve;
        }
    }
}
