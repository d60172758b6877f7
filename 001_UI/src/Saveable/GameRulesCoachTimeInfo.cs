/*
 * Holds per-match coach-time state for XML: times left per team (two each after a reset), each
 * team's streak of scored points, and per-team waiting flags.
 */
namespace Saveable
{
    using System.Xml.Serialization;

    [XmlRoot("GameRulesTrainerTimeInfo")]
    public class GameRulesCoachTimeInfo
    {
        public GameRulesCoachTimeInfo()
        {
            this.ResetTrainerTimes();
        }

        [XmlElement]
        public int TeamUpCoachTimesLeft { get; set; }

        [XmlElement]
        public int TeamDownCoachTimesLeft { get; set; }

        [XmlElement]
        public int MaxTrainerTimesPerTeam { get; set; }

        [XmlElement]
        public int TeamUpScoredPointSequence { get; set; }

        [XmlElement]
        public int TeamDownScoredPointSequence { get; set; }

        [XmlElement]
        public bool IsWaitingTeamUp { get; set; }

        [XmlElement]
        public bool IsWaitingTeamDown { get; set; }

        /// <summary>
        /// Clears only the two streak counters. Times left and waiting flags are not changed.
        /// </summary>
        public void ResetScoredPointsSequence()
        {
            this.TeamUpScoredPointSequence = 0;
            this.TeamDownScoredPointSequence = 0;
        }

        /// <summary>
        /// Restores the maximum to 2 and refills both teams. Streaks and waiting flags keep their
        /// values. The constructor runs this, and XmlSerializer then overwrites the fields with the
        /// stored values.
        /// </summary>
        public void ResetTrainerTimes()
        {
            this.MaxTrainerTimesPerTeam = 2;
            this.TeamUpCoachTimesLeft = this.MaxTrainerTimesPerTeam;
            this.TeamDownCoachTimesLeft = this.MaxTrainerTimesPerTeam;
        }
    }
}
