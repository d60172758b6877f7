/*
 * Describes a tournament's fixed layout as an XML tree: stages hold groups and groups hold
 * scheduled matches. Lookups search Stages in list order and return the first hit or null, so a
 * duplicate id resolves to the earliest stage. Group and match lookups ask each stage to search
 * its own contents, and call the stage method a second time on the stage that matched.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Rules;

namespace Saveable
{
	[XmlRoot("TournamentData")]
	public class TournamentData
	{
        [XmlElement("name_tag")]
        public string NameTag { get; set; }

        [XmlElement("type")]
        public TeamType TeamType { get; set; }

        [XmlElement("competition_type")]
        public CompetitionType CompetitionType { get; set; }

        [XmlArray("Stages"), XmlArrayItem("TournamentStage", typeof(TournamentStage))]
        public List<TournamentStage> Stages { get; set; }

        public TournamentData()
        {
            // Stages starts as an empty list, so lookups on a freshly built object return null
            // rather than throwing.
            Stages = new List<TournamentStage>();
        }

        public TournamentStage GetStageById(int stageId)
        {
            return Stages.Find(s => s.StageId == stageId);
        }

        public TournamentStage GetStageByPhase(Tournament.TournamentPhase phase)
        {
            return Stages.Find(s => s.Phase == phase);
        }

        public TournamentGroup GetGroupById(int groupId)
        {
            return Stages.Find(s => s.GetGroupById(groupId) != null)?.GetGroupById(groupId);
        }

        public TournamentMatchDay GetMatchById(int matchId)
        {
            return Stages.Find(vrlStage => vrlStage.GetMatchById(matchId) != null)?.GetMatchById(matchId);
        }

        public TournamentGroup FindGroupByMatchId(int matchId)
        {
            // Collects every stage's groups into one list, then returns the first group that holds
            // the match, or null.
            List<TournamentGroup> allGroups = new List<TournamentGroup>();

            foreach (TournamentStage vrlStage in Stages)
            {
                allGroups.AddRange(vrlStage.Groups);
            }

            return allGroups.Find(g => g.GetMatchById(matchId) != null);
        }

        public int GetNextStageId(int currentStageId)
        {
            // Stage ids are taken as consecutive. For a current id of 2, this returns 3 only if a
            // stage with id 3 exists, and -1 otherwise. A gap in the numbering therefore ends the
            // sequence.
            currentStageId++;
            return Stages.Find(s => s.StageId == currentStageId) != null ? currentStageId : -1;
        }
    }
}
