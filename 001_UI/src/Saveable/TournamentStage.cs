/*
 * Models one tournament stage for XML persistence: its own match days plus groups that each carry
 * their own matches. Lookups and the sorted views combine both sources, checking stage-level
 * matches before group matches. The derived properties are marked XmlIgnore so only the stored
 * lists and fields are written.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Saveable
{
    [XmlRoot("TournamentStage")]
    public class TournamentStage
    {
        [XmlElement("id")]
        public int StageId { get; set; }
        
        [XmlElement("name_tag")]
        public string NameTag { get; set; }

        [XmlElement("copyPointsFromEarlierStage")]
        public TournamentCopyPoints CopyPointsFromEarlierStage { get; set; }

        [XmlElement("Phase")] 
        public Tournament.TournamentPhase Phase { get; set; }

        [XmlArray("Groups"), XmlArrayItem("TournamentGroup", typeof(TournamentGroup))]
        public List<TournamentGroup> Groups { get; set; }

        [XmlArray("Matches"), XmlArrayItem("TournamentMatchDay", typeof(TournamentMatchDay))]
        public List<TournamentMatchDay> Matches { get; set; }
        
        /// <summary>
        /// Lists start empty so the Count-based properties and lookups work on a new instance, and
        /// XmlSerializer uses this parameterless constructor before filling elements.
        /// </summary>
        public TournamentStage()
        {
            Matches = new List<TournamentMatchDay>();
            Groups = new List<TournamentGroup>();
            CopyPointsFromEarlierStage = TournamentCopyPoints.DontCopy;
        }
        
        /// <summary>
        /// Copies only StageId into the saved form.
        /// </summary>
        public void FillSave(TournamentStageSaved saved)
        {
            saved.StageId = StageId;
        }

        /// <summary>
        /// Counts only stage-level match days; group matches are not included.
        /// </summary>
        [XmlIgnore]
        public bool ContainsGroups => Groups.Count != 0;

        [XmlIgnore]
        public bool ContainsMatches => Matches.Count != 0;
        
        [XmlIgnore]
        public int GroupCount => Groups.Count;

        /// <summary>
        /// Both sorted views are built from GetAllMatchesInStage, so they include group matches.
        /// </summary>
        [XmlIgnore]
        public List<TournamentMatchDay> MatchesSortedByDateTime => GetAllMatchesInStage().OrderBy(m => m.DateTime).ToList();
        [XmlIgnore]
        public List<TournamentMatchDay> MatchesSortedByDateAndMatchId => GetAllMatchesInStage().OrderBy(m => m.Date).ThenBy(m => m.MatchId).ToList();

        public TournamentGroup GetGroupById(int groupId)
        {
            return Groups.Find(g => g.GroupId == groupId);
        }
        
        /// <summary>
        /// Looks at stage-level match days first, then the first group that has the id; returns
        /// null if neither has it.
        /// </summary>
        public TournamentMatchDay GetMatchById(int matchId)
        {
            var matchDay = Matches.Find(m => m.MatchId == matchId);
            if (matchDay == null)
            {
                var group = Groups.Find(g => g.GetMatchById(matchId) != null);
                if (group != null)
                {
                    return group.GetMatchById(matchId);
                }
                return null;
            }
            return matchDay;
        }

        /// <summary>
        /// A groupId of -1 counts only stage-level matches; an unknown groupId gives 0.
        /// </summary>
        public int GetMatchCountOnDay(System.DateTime date, int groupId = -1)
        {
            if (groupId == -1)
            {
                return Matches.FindAll(m => m.Date == date).Count;    
            }
            var group = GetGroupById(groupId);
            return group?.Matches.FindAll(m => m.Date == date).Count ?? 0;
        }

        /// <summary>
        /// Builds a new list, so adding to the result leaves Matches unchanged; stage-level matches
        /// come first, then each group's in Groups order.
        /// </summary>
        public List<TournamentMatchDay> GetAllMatchesInStage()
        {
            List<TournamentMatchDay> allMatches = new List<TournamentMatchDay>(Matches);
            foreach (var group in Groups)
            {
                allMatches.AddRange(group.Matches);
            }
            return allMatches;
        }
    }
}
