/*
 * Stores one contender's saved state: player and team ids as XML attributes, current position,
 * motivation, statistics and starting position. The live ContenderInfo is excluded from XML.
 * InitFromPlayerAndTeam copies the ids and starting position from a contender and a team, and
 * keeps a reference to the contender. The static index method gives starting positions a sort
 * order, and the three predicates sort a starting position into the stadium group, the bullpen
 * group, or the none case.
 */
using UnityEngine;
using TeamsAndContenders.Single;
using System.Xml.Serialization;

namespace Saveable
{
    [System.Serializable]
    [XmlRoot("GameSavePlayersInfo")]
    public class GameSaveContenderInfo
    {
        [XmlAttribute("PlayerId")]
        public int Id
        {
            get;
            set;
        }

        [XmlAttribute("TeamId")]
        public int TeamId
        {
            get;
            set;
        }

        /// <summary>
        /// Vector3 is a Unity struct, so XmlSerializer writes its public x, y and z fields inside
        /// this element.
        /// </summary>
        [XmlElement("CurrentPositionVector")]
        public Vector3 CurrentPosition
        {
            get;
            set;
        }

        [XmlElement("PlayerStrengthMotivation", typeof(ContenderMotivationStrength))]
        public ContenderMotivationStrength Motivation
        {
            get;
            set;
        }

        [XmlElement("StatisticsDataNew", typeof(StatisticsData))]
        public StatisticsData StatisticsData
        {
            get;
            set;
        }

        
        [XmlElement("startingPosition")]
        public ContenderStartingPosition StartingPosition
        {
            get;
            set;
        }

        [XmlIgnore]
        public ContenderInfo Info
        {
            get;
            set; 
        }

        /// <summary>
        /// Both objects are created up front so neither is null after construction. The converter
        /// writes Motivation fields without a null check, and it replaces StatisticsData only when
        /// old stats exist.
        /// </summary>
        public GameSaveContenderInfo()
        {
            Motivation = new ContenderMotivationStrength();
            StatisticsData = new StatisticsData();
        }

        /// <summary>
        /// Both arguments are dereferenced, so neither may be null. Info is not saved to XML and
        /// must be set again after a load.
        /// </summary>
        public void InitFromPlayerAndTeam(ContenderInfo contender, TeamInfo team)
        {
            TeamId = team.Id;
            Id = contender.Id;
            StartingPosition = contender.StartingPosition;
            this.Info = contender;
        }

        public static int GetStartingPositionIndexForComparer(ContenderStartingPosition startingPosition)
        {
            // The order is the front row FL, FC, FR, then the back row in reverse as BR, BC, BL,
            // then BD, then R1 to R5. For example, BR gives 3 while BL gives 5.
            switch(startingPosition)
            {
                case ContenderStartingPosition.FL:
                    return 0;
                case ContenderStartingPosition.FC:
                    return 1;
                case ContenderStartingPosition.FR:
                    return 2;
                case ContenderStartingPosition.BR:
                    return 3;
                case ContenderStartingPosition.BC:
                    return 4;
                case ContenderStartingPosition.BL:
                    return 5;
                case ContenderStartingPosition.BD:
                    return 6;
                case ContenderStartingPosition.R1:
                    return 7;
                case ContenderStartingPosition.R2:
                    return 8;
                case ContenderStartingPosition.R3:
                    return 9;
                case ContenderStartingPosition.R4:
                    return 10;
                case ContenderStartingPosition.R5:
                    return 11;
            }

            // Any value not listed, including a none value, gets 12 and therefore sorts after
            // every named position.
            return 12;
        }

        public bool IsStartingPositionOnStadium()
        {
            // BD counts as on the stadium together with the six row positions, but it is not in
            // the bullpen group.
            return StartingPosition == ContenderStartingPosition.FL ||
                StartingPosition == ContenderStartingPosition.FC ||
                StartingPosition == ContenderStartingPosition.FR ||
                StartingPosition == ContenderStartingPosition.BL ||
                StartingPosition == ContenderStartingPosition.BC ||
                StartingPosition == ContenderStartingPosition.BR ||
                StartingPosition == ContenderStartingPosition.BD;
        }

        public bool IsStartingPositionOnBullpen()
        {
            return StartingPosition == ContenderStartingPosition.R1 ||
                StartingPosition == ContenderStartingPosition.R2 ||
                StartingPosition == ContenderStartingPosition.R3 ||
                StartingPosition == ContenderStartingPosition.R4 ||
                StartingPosition == ContenderStartingPosition.R5;

        }

        public bool IsStartingPositionOnOutOfLine()
        {
            // Out-of-line is decided only by the IsNone check, not by excluding the stadium and
            // bullpen groups.
            return StartingPosition.IsNone();
        }
    }
}
