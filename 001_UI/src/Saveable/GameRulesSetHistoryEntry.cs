/*
 * Records the outcome of one finished set: its number, the winner's and the loser's point totals,
 * and the winning team id. The empty constructor is the one XmlSerializer uses, and the
 * four-argument one fills every field in a single call.
 */
using System.Xml.Serialization;

namespace Saveable
{
    [System.Serializable]
    [XmlRoot("GameRulesSetHistoryEntryNew")]
    public class GameRulesSetHistoryEntry
    {
        [XmlElement]
        public int SetNumber
        {
            get;
            set;
        }

        [XmlElement]
        public int PointsTeamWon
        {
            get;
            set;
        }

        [XmlElement]
        public int PointsTeamLose
        {
            get;
            set;
        }

        /// <summary>
        /// The converter stores team ids here, not match-local ids, after remapping the old values.
        /// </summary>
        [XmlElement]
        public int TeamIdWonSet
        {
            get;
            set;
        }

        public GameRulesSetHistoryEntry()
        {

        }

        public GameRulesSetHistoryEntry(int setNumber, int pointsTeamWon, int pointsTeamLose, int teamIdWonSet)
        {
            SetNumber = setNumber;
            PointsTeamWon = pointsTeamWon;
            PointsTeamLose = pointsTeamLose;
            TeamIdWonSet = teamIdWonSet;
        }
    }
}
