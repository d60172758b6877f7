/*
 * Describes one slot in a scheduled match and where its team comes from: a group position, the
 * result of an earlier match, or the best teams across the listed groups. Each field maps to one
 * XML element or array.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Saveable
{
	[XmlRoot("TournamentMatchTeam")]
	public class TournamentMatchTeam
	{
        [XmlElement("from_group")]
        public bool FromGroup { get; set; }

        [XmlElement("group_id")]
        public int GroupId { get; set; }

        [XmlElement("team_pos")]
        public int TeamPosition { get; set; }

        [XmlElement("pos_starting")]
        public bool TeamStartingPosition { get; set; }

        [XmlElement("match_id")]
        public int MatchId { get; set; }

        [XmlElement("winning_team")]
        public bool WinningTeam { get; set; }

        [XmlElement("team_first")]
        public bool FirstTeam { get; set; }

        [XmlArray("group_id_last"), XmlArrayItem("group_id", typeof(int))]
        public List<int> GroupIdLast { get; set; }
        [XmlElement("team_pos_last")]
        public int TeamPositionLast { get; set; }

        [XmlElement("from_best_teams")]
        public bool FromBestTeams { get; set; }

        public TournamentMatchTeam()
        {
            // -1 marks each id and position as unset. TournamentMatchDay.GetTeamsFromMatchId
            // depends on this to skip slots not tied to a match. GroupIdLast is left null here.
            MatchId = -1;
            GroupId = -1;
            TeamPosition = -1;
            TeamPositionLast = -1;
		}
	}
}
