/*
 * Describes one scheduled match: its id, date, time of day, stadium and the team slots that feed
 * it. Time is written through TimeString as TimeSpan text, such as 18:30:00, and parsed back on
 * load. The date element keeps only the day, and DateTime recombines the two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Saveable
{
    [XmlRoot("TournamentMatchDay")]
    public class TournamentMatchDay
    {
        [XmlElement("id")]
        public int MatchId { get; set; }

        [XmlIgnore]
        public TimeSpan Time { get; set; }

        [XmlElement("time")]
        public string TimeString
        {
            get
            {
                return Time.ToString();
            }
            set
            {
                // TimeSpan.Parse throws on malformed text, so a bad time element makes the load
                // fail.
                Time = TimeSpan.Parse(value);
            }
        }

        [XmlElement("date", DataType = "date")]
        public DateTime Date { get; set; }

        /// <summary>
        /// Adds the time of day to the date: a date with a Time of 18:30:00 gives that day at
        /// 18:30.
        /// </summary>
        [XmlIgnore]
        public DateTime DateTime { get { return Date.Add(Time); } }

        [XmlElement("stadium_id")]
        public int StadiumId { get; set; }

        [XmlElement("stadium_tag")]
        public string StadiumTag { get; set; }

        [XmlArray("MatchTeamList"), XmlArrayItem("TournamentMatchTeam", typeof(TournamentMatchTeam))]
        public List<TournamentMatchTeam> Teams { get; set; }

        public TournamentMatchDay()
        {
            Teams = new List<TournamentMatchTeam>();
        }

        public bool GetTeamsFromMatchId(int matchId)
        {
            // True when any team slot refers to the given match id. Slots left at -1 never match,
            // even when -1 is passed.
            return Teams.FirstOrDefault(delegate (TournamentMatchTeam t)
            {
                return t.MatchId != -1 && t.MatchId == matchId;
            }) != null;
        }
    }
}
