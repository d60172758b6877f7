/*
 * Per-player totals across a tournament, saved as XML. An entry starts either from one match's
 * save data, or with all counters at zero from a ContenderInfo. Modify then adds each later
 * match's statistics. Points is recomputed as the sum of attack, block and serve wins.
 */
using TeamsAndContenders.Single;
using System.Xml.Serialization;

namespace Saveable
{
    [XmlRoot("TournamentPlayerStatistics")]
    public class TournamentContenderStatistics
    {
        [XmlElement("PlayerId")]
        public int ContenderId { get; set; }
        [XmlElement("PlayerName")]
        public string ContenderName { get; set; }
        [XmlElement("PlayerNominalPosition")]
        public ContenderPositionName ContenderNominalPosition { get; set; }
        [XmlElement("PlayerStartingPosition")]
        public ContenderStartingPosition ContenderStartingPosition { get; set; }
        [XmlElement()]
        public int AttackWin { get; set; }
        [XmlElement("AttackAttemps")]
        public int AttackAttempts { get; set; }
        [XmlElement()]
        public int BlockWin { get; set; }
        [XmlElement()]
        public int BlockAttempts { get; set; }
        [XmlElement()]
        public int ServeWin { get; set; }
        [XmlElement()]
        public int ServeAttempts { get; set; }
        [XmlElement("Errors")]
        public int Error { get; set; }
        [XmlElement()]
        public int Points { get; set; }

        public TournamentContenderStatistics()
        {
            //do not delete this constructor! It is used by XmlSerializer
        }

        /// <summary>
        /// On a new object the counters start at 0, so using += on the attempts gives the same
        /// result as assignment. Example: 5 attack, 2 block and 1 serve wins give 8 Points.
        /// </summary>
        public TournamentContenderStatistics(GameSaveContenderInfo contender)
        {
            ContenderId = contender.Info.Id;
            ContenderName = contender.Info.Name;
            ContenderNominalPosition = contender.Info.Position;
            ContenderStartingPosition = contender.StartingPosition;

            StatisticsData statistics = contender.StatisticsData;

            AttackWin = statistics.AllAttackWin;
            AttackAttempts += statistics.AllAttackAttempt;

            BlockWin = statistics.AllBlockWin;
            BlockAttempts += statistics.AllBlockAttempt;

            ServeWin = statistics.AllServeWin;
            ServeAttempts += statistics.AllServeAttempt;

            // Error takes the opponent-error count from the match statistics.
            Error = statistics.AllOpponentError;

            Points = AttackWin + BlockWin + ServeWin;
        }

        /// <summary>
        /// Starts a player with every counter and Points at zero.
        /// </summary>
        public TournamentContenderStatistics(ContenderInfo contender)
        {
            ContenderId = contender.Id;
            ContenderName = contender.Name;
            ContenderNominalPosition = contender.Position;
            ContenderStartingPosition = contender.StartingPosition;

            AttackWin = 0;
            AttackAttempts = 0;

            BlockWin = 0;
            BlockAttempts = 0;

            ServeWin = 0;
            ServeAttempts = 0;

            Error = 0;
            Points = 0;
        }

        /// <summary>
        /// Adds one match's counts to the running totals and refreshes the name from the match
        /// data; for example, 3 attack wins and then 4 give AttackWin 7. Points is rebuilt from the
        /// totals rather than added to, so matches are not counted twice.
        /// </summary>
        public void Modify(GameSaveContenderInfo contender)
        {
            StatisticsData statistics = contender.StatisticsData;

            ContenderName = contender.Info.Name;

            AttackWin += statistics.AllAttackWin;
            AttackAttempts += statistics.AllAttackAttempt;

            BlockWin += statistics.AllBlockWin;
            BlockAttempts += statistics.AllBlockAttempt;

            ServeWin += statistics.AllServeWin;
            ServeAttempts += statistics.AllServeAttempt;

            Error += statistics.AllOpponentError;

            Points = AttackWin + BlockWin + ServeWin;
        }
    }

}
