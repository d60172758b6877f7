/*
 * Holds one group's fixed definition: its id, name, team count, comparator and scheduled matches,
 * written as XML elements. FillSave copies only the group id into the saved-progress record.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Saveable
{
	[XmlRoot("TournamentGroup")]
	public class TournamentGroup
	{
        [XmlElement("id")]
        public int GroupId { get; set; }

        [XmlElement("name")]
        public string GroupName { get; set; }

        [XmlElement("teams_count")]
        public int TeamsCount { get; set; }

        [XmlElement("comparator")]
        public GroupComparator Comparator { get; set; }

        [XmlArray("Matches"), XmlArrayItem("TournamentMatchDay", typeof(TournamentMatchDay))]
        public List<TournamentMatchDay> Matches { get; set; }

        public TournamentGroup()
        {
            // Matches starts empty so that GetMatchById works on a new instance. Find returns null
            // when no match has the id.
            Matches = new List<TournamentMatchDay>();
        }

        public void FillSave(TournamentGroupSaved saved)
        {
            saved.GroupId = GroupId;
        }

        public TournamentMatchDay GetMatchById(int matchId)
        {
            return Matches.Find(m => m.MatchId == matchId);
        }
    }
}
