using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CommonLayer;

namespace Saveable
{
    [XmlRoot("EveryDayItems")]
    public class EveryDayItems
    {
        [XmlArray("EveryDayItemDates")]
        [XmlArrayItem("EveryDayItemDate", typeof(EveryDayItemDate))]
        public List<EveryDayItemDate> Items { get; set; }

        [XmlAttribute("lastLocalDateCheck")]
        public long LastLocalDateCheck { get; set; }

        [XmlAttribute("max_date")]
        public long MaxDate { get; set; }

        [XmlArray("stars_rewards")]
        public List<int> StarsRewardPerDay { get; set; }

        public EveryDayItems()
        {
            Items = new List<EveryDayItemDate>();
            StarsRewardPerDay = new List<int>();
        }

        public void Clear()
        {
            Items.Clear();
            StarsRewardPerDay.Clear();
        }

        /// <summary>
        /// True when no check has been recorded yet. The stored value is compared as ticks, in
        /// units of 100 ns.
        /// </summary>
        public bool CanCheckServerTime()
        {
            if (LastLocalDateCheck > 0)
            {
                // Now minus last check is the time elapsed since the stored check.
                long timeSpan = System.DateTime.UtcNow.Ticks - LastLocalDateCheck;
                return timeSpan >= TimeSpan.TicksPerDay;
            }

            return true;
        }

        /// <summary>
        /// Sets the stars reward for each day.
        /// </summary>
        /// <param name="day">current day of the cycle day (for counting offset)</param>
        /// <param name="stars">number of stars in this reward</param>
        /// <param name="totalDaysSequence">number of days with active rewards without taking into account the frozen day</param>
        public void SetRewardForDay(int day, int stars, int totalDaysSequence)
        {
            // Rewards run in cycles of 5 days. For example, with sequence 7 the cycle is 1, and
            // day 2 maps to index 2 + 5 - 1 = 6.
            int cycleNumber = (totalDaysSequence - 1) / 5;
            int rewardIndexToUpdate = day + cycleNumber * 5 - 1;

            // An existing entry at this index is overwritten.
            if (StarsRewardPerDay.Count > rewardIndexToUpdate)
            {
                StarsRewardPerDay[rewardIndexToUpdate] = stars;
            }
            else
            {
                // Past the end of the list, missing days are filled with zero so the value
                // lands at the computed index.
                while (StarsRewardPerDay.Count < rewardIndexToUpdate)
                {
                    StarsRewardPerDay.Add(0);
                }
                StarsRewardPerDay.Add(stars);
            }
        }

        /// <summary>
        /// Check if player can receive a reward for current day
        /// </summary>
        public bool CheckIfCanRewardForDay(int days, int totalDaysSequence)
        {
            // Uses the same index formula as SetRewardForDay. A negative index, a missing entry or
            // a zero entry all allow the reward.
            int cycleNumber = (totalDaysSequence - 1) / 5;
            int currentDayWithEffect = days + cycleNumber * 5 - 1;
            return currentDayWithEffect < 0 || StarsRewardPerDay.Count <= currentDayWithEffect || StarsRewardPerDay[currentDayWithEffect] == 0;
        }
    }

    [XmlRoot("EveryDayItemDate")]
    public class EveryDayItemDate
    {
        [XmlAttribute("timestamp")]
        public long Timestamp { get; set; }

        /// <summary>
        /// Time ticks when we take this item from the server
        /// </summary>
        [XmlAttribute("localtime")]
        public long LocalTime { get; set; }
        
        /// <summary>
        /// timestamp in ticks with time - when it was registered on the server (in Ticks) 
        /// </summary>
        [XmlAttribute("proctime")]
        public long ProcTime { get; set; }

        public override string ToString()
        {
            return new DateTime(LocalTime).ToString();
        }

        /// <summary>
        /// Stamps a server timestamp with the local UTC ticks and the TimeTicker real time.
        /// </summary>
        public static EveryDayItemDate Create(long timestamp)
        {
            var date = new EveryDayItemDate
            {
                LocalTime = System.DateTime.UtcNow.Ticks,
                ProcTime = TimeTicker.GetRealTime(),
                Timestamp = timestamp
            };
            return date;
        }
    }
}
