/*
 * Holds the XML-saved score state of one match: points and sets won by the up and down teams, the
 * set and tie-break point limits, which team scored and served, the last point event and a list of
 * finished sets. XmlSerializer needs the parameterless constructor, and it delegates to the
 * capacity constructor, so deserialized and newly built objects start from the same defaults.
 * CurrentSet is computed from the two set counters and is never written to XML.
 */
using TeamsAndContenders;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Saveable
{
    [System.Serializable]
    [XmlRoot("GameRulesPointsInfo")]
    public class GameRulesPointsInfo
    {
        /// <summary>
        /// XmlSerializer stores the string in the attribute, not the property name. Renaming the
        /// property keeps existing saves readable, but changing the string does not.
        /// </summary>
        [XmlElement("PointsTeamUp")]
        public int TeamUpPoints
        {
            get;
            set;
        }

        [XmlElement("PointsTeamDown")]
        public int TeamDownPoints
        {
            get;
            set;
        }

        [XmlElement("SetsTeamUp")]
        public int TeamUpSets
        {
            get;
            set;
        }

        [XmlElement("SetsTeamDown")]
        public int TeamDownSets
        {
            get;
            set;
        }

        [XmlElement]
        public int MaxSets
        {
            get;
            set;
        }

        [XmlElement("MaxPointsInSet")]
        public int MaxPointsInSet
        {
            get;
            set;
        }

        [XmlElement]
        public int MaxPointsInTieBreak
        {
            get;
            set;
        }

        [XmlElement("TeamScoredPointBeforeCurrent")]
        public int TeamScoredPointBeforeCurrent
        {
            get;
            set;
        }

        [XmlElement("TeamIdLastScoredPoint")]
        public int LastScoredPointTeamId
        {
            get;
            set;
        }

        [XmlElement("LastServingTeamId")]
        public int LastServingTeamId
        {
            get;
            set;
        }

        [XmlElement("ServingTeamIdOnSet")]
        public int OnSetServingTeamId
        {
            get;
            set;
        }

        [XmlElement("GameRulesPointsEventInfo", typeof(GameRulesPointsEventInfo))]
        public GameRulesPointsEventInfo ScoredPointEvent
        {
            get;
            set;
        }

        [XmlElement]
        public bool LastPointChanged
        {
            get;
            set;
        }

        /// <summary>
        /// The list is written as one SetHistoryEntry wrapper element, with one
        /// GameRulesSetHistoryEntryNew child per finished set.
        /// </summary>
        [XmlArray("SetHistoryEntry")]
        [XmlArrayItem("GameRulesSetHistoryEntryNew", typeof(GameRulesSetHistoryEntry))]
        public List<GameRulesSetHistoryEntry> SetsHistory
        {
            get;
            set;
        }

        [XmlIgnore]
        public int CurrentSet
        {
            get
            {
                // This is the total number of sets won by both teams. A fresh match gives 0, and
                // after each team has won one set it gives 1 + 1 = 2.
                return TeamDownSets + TeamUpSets;
            }
        }

        [XmlElement]
        public bool ChallengeTaken
        {
            get;
            set;
        }

        public GameRulesPointsInfo() : this(12)
        {

        }

        /// <summary>
        /// historyCapacity only presizes the list and does not limit it. Because it is a byte, it
        /// can be at most 255.
        /// </summary>
        public GameRulesPointsInfo(byte historyCapacity = 12)
        {
            SetsHistory = new List<GameRulesSetHistoryEntry>(historyCapacity);
            ScoredPointEvent = GameRulesPointsEventInfo.GetDefault();
            // The defaults are 3 sets, 25 points per set and 15 points in a tie-break. Loaded XML
            // values replace them.
            MaxSets = 3;
            MaxPointsInSet = 25;
            MaxPointsInTieBreak = 15;
            TeamDownSets = 0;
            TeamUpSets = 0;
            TeamDownPoints = 0;
            TeamUpPoints = 0;
            // -1 marks a team id that has not been set yet. Real team ids are the values copied
            // from team data, such as in the converter.
            TeamScoredPointBeforeCurrent = -1;
            LastServingTeamId = -1;
            LastScoredPointTeamId = -1;
            OnSetServingTeamId = -1;
            LastPointChanged = false;
            ChallengeTaken = false;
        }
    }
}
