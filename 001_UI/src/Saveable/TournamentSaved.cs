/*
 * Holds the saved progress of a whole tournament: an id, conversion flags, saved stages, starting
 * contenders and, outside the XML, the TournamentData it belongs to. Searches flatten the stages
 * into groups or matches and return the first hit, or null. The current stage is the
 * lowest-numbered stage not yet completed. The previous stage is found by subtracting one from
 * that id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Saveable
{
	[XmlRoot("TournamentSaved")]
	public class TournamentSaved
	{
        [XmlAttribute("tournament_id")]
        public int Id { get; set; }

        [XmlElement]
        public bool IsConverted { get; set; }

        [XmlElement]
        public bool IsConvertedRandom { get; set; }

        [XmlArray("Stages"), XmlArrayItem("TournamentStageSaved", typeof(TournamentStageSaved))]
        public List<TournamentStageSaved> Stages { get; set; }

        /// <summary>
        /// Has no XML attribute, so XmlSerializer writes it as an element named after the property.
        /// </summary>
        public List<GameSaveTournamentContenderInfo> StaringContenders { get; set; }

        /// <summary>
        /// Not serialized, so it is null after loading until assigned. Reading
        /// TournamentStagesCount while it is null throws NullReferenceException.
        /// </summary>
        [XmlIgnore]
        public TournamentData Tournament { get; set; }

        [XmlIgnore]
        public int TournamentStagesCount { get { return this.Tournament.Stages.Count; } }

        public TournamentSaved()
        {
            Stages = new List<TournamentStageSaved>();
            StaringContenders = new List<GameSaveTournamentContenderInfo>();
        }

        public GameSaveTournamentContenderInfo FindPlayerInfoForPlayerId(long contenderId)
        {
            // The early return only skips the search; Find on an empty list would also give null.
            if (StaringContenders.Count == 0)
                return null;

            return StaringContenders.Find(c => c.ContenderId == contenderId);
        }

        public TournamentGroupSaved FindGroupByMatchId(int matchId)
        {
            List<TournamentGroupSaved> allGroups = new List<TournamentGroupSaved>();

            foreach (TournamentStageSaved vrlStage in Stages)
            {
                allGroups.AddRange(vrlStage.Groups);
            }

            return allGroups.Find(vrlGroup => vrlGroup.GetMatchById(matchId) != null);
        }

        public TournamentGroupSaved FindGroupById(int groupId)
        {
            List<TournamentGroupSaved> allGroups = new List<TournamentGroupSaved>();

            foreach (TournamentStageSaved vrlStage in Stages)
            {
                allGroups.AddRange(vrlStage.Groups);
            }

            return allGroups.Find(g => g.GroupId == groupId);
        }

        /// <summary>
        /// Gathers group matches and direct stage matches, each only when the stage reports that it
        /// contains them. Within a stage, group matches come before direct matches, and the first
        /// match with the id is returned, or null.
        /// </summary>
        public TournamentMatchDaySaved FindMatchById(int vrpMatchID)
        {
            List<TournamentMatchDaySaved> allMatches = new List<TournamentMatchDaySaved>();

            foreach (TournamentStageSaved vrlStage in Stages)
            {
                if (vrlStage.ContainsGroups)
                {
                    foreach (TournamentGroupSaved vrlGroup in vrlStage.Groups)
                    {
                        allMatches.AddRange(vrlGroup.Matches);
                    }
                }

                if (vrlStage.ContainsMatches)
                {
                    allMatches.AddRange(vrlStage.Matches);
                }
            }

            return allMatches.Find(m => m.MatchId == vrpMatchID);
        }

        #region STAGE STUFF

        public TournamentStageSaved GetCurrentStage()
        {
            if (Stages.Count == 0)
                return null;
            // Sorts by StageId rather than relying on list order. With stages 1 and 2 where only
            // stage 1 is completed, the result is stage 2. If every stage is completed, the result
            // is null.
            return (from vrlStage in Stages orderby vrlStage.StageId ascending select vrlStage).ToList().FirstOrDefault(s => !s.StageCompleted);
        }

        public int CurrentStageId
        {
            get
            {
                TournamentStageSaved currentStage = GetCurrentStage();

                // Separates the case of no stages at all, reported as 0, from the case of every
                // stage completed, reported as -1.
                if (currentStage == null)
                {
                    if (Stages.Count == 0)
                        return 0;
                    return -1;
                }

                return currentStage.StageId;
            }
        }

        public TournamentStageSaved GetStageById(int stageId)
        {
            return Stages.Find(s => s.StageId == stageId);
        }

        public TournamentStageSaved GetPreviousStage()
        {
            // With a current stage of 3, this looks for stage 2. When every stage is complete,
            // CurrentStageId is -1 and the search is for -2.
            int stageId = CurrentStageId;
            stageId--;
            return Stages.Find(s => s.StageId == stageId);
        }

        public int PreviousStageId()
        {
            
            return GetPreviousStage()?.StageId ?? -1;
        }

        public TournamentStageSaved FinalStage
        {
            get
            {
                // Takes the last entry in list order, not the highest StageId, unlike
                // GetCurrentStage, which sorts.
                return Stages.Count > 0 ? Stages[Stages.Count - 1] : null;
            }
        }

        public int FinalStageId
        {
            get
            {
                return FinalStage?.StageId ?? -1;
            }
        }
        #endregion

        public int GetMatchesWonByTeam(int teamId)
        {
            // Adds up each stage's count for the team across the whole tournament.
            return Stages.Sum(s => s.GetMatchesWonByTeam(teamId));
        }

        public int GetMatchesLostByTeam(int teamId)
        {
            return Stages.Sum(s => s.GetMatchesLostByTeam(teamId));
        }

        public TournamentMatchDaySaved GetMatchById(int matchId)
        {
            // Uses each stage's own lookup, then calls it again on the first stage that finds the
            // match.
            return Stages.Find(s => s.GetMatchById(matchId) != null)?.GetMatchById(matchId);
        }
    }
}
