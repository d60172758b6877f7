/*
 * Keeps a contender's statistics as one StatisticsSetData per set and sums them into totals on
 * demand. The totals are get-only, so XmlSerializer neither writes nor reads them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Saveable
{
    [XmlRootAttribute("StatisticsDataNew")]
    public class StatisticsData
    {
        [XmlArray("StatsSetData")]
        [XmlArrayItem("StatisticsSetDataNew", typeof(StatisticsSetData))]
        public List<StatisticsSetData> StatsInSet { get; set; }

        public StatisticsData()
        {
            StatsInSet = new List<StatisticsSetData>();
        }

        /// <summary>
        /// Appends entries for set numbers 0 to 4. Calling it on a filled list adds another five,
        /// and the totals then count them twice.
        /// </summary>
        public void InitStats()
        {
            for (int i = 0; i < 5; i++)
                AddNewStatsForSet(i);
        }

        private void AddNewStatsForSet(int setsNumber)
        {
            StatsInSet.Add(new StatisticsSetData { SetNumber = setsNumber });
        }

        /// <summary>
        /// For example, ServeWin of 2 in set 0 and 3 in set 1 gives 5. An empty list gives 0.
        /// </summary>
        public int AllServeWin => StatsInSet.Sum(c => c.ServeWin);

        public int AllAttackWin => StatsInSet.Sum(c => c.AttackWin);

        public int AllBlockWin => StatsInSet.Sum(c => c.BlockWin);
        
        public int AllServeAttempt => StatsInSet.Sum(c => c.ServeAttempt);

        public int AllBlockAttempt => StatsInSet.Sum(c => c.BlockAttempt);

        public int AllAttackAttempt => StatsInSet.Sum(c => c.AttackAttempt);

        public int AllOpponentError => StatsInSet.Sum(c => c.OpponentError);
    }
}
