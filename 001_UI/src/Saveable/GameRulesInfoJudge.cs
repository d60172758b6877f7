/*
 * Records the judge's last ruling for saving: ball position, the decision made and the decision
 * that should have been made, the last touch, and flags for the kind of play. GameRulesJudgeInfo
 * wraps that last entry together with switches for enabling the judge and for net checks.
 */
namespace Saveable
{
    using System.Xml.Serialization;
    using Legacy.TeamsAndContenders;
    using Rules;
    using UnityEngine;

    [XmlRoot("GameRulesJudgeEntry")]
    public class GameRulesJudgeEntry
    {
        /// <summary>
        /// Needed by XmlSerializer.
        /// </summary>
        public GameRulesJudgeEntry()
        {
        }

        /// <summary>
        /// Both decisions start equal, so a new entry only counts as wrong once one of them is
        /// changed. SuffererTeam starts null and TeamWithBallMadeError starts false.
        /// </summary>
        public GameRulesJudgeEntry(
            Vector3 ballCollidedPosition,
            JudgeDecision judgeDecision,
            bool afterBlock,
            bool afterServe,
            bool afterAttack,
            bool isAfterTrickyStrike,
            ContenderTouchedBallInfo touchInfo)
        {
            this.BallPosition = ballCollidedPosition;
            this.DecisionMade = judgeDecision;
            this.DecisionShouldBeMade = judgeDecision;
            this.SuffererTeam = null;
            this.AfterBlock = afterBlock;
            this.AfterAttack = afterAttack;
            this.AfterServe = afterServe;
            this.AfterTrickyAttack = isAfterTrickyStrike;

            // Without touch info, the last-touch id, team id and touch type keep their default
            // zero values. With touch info, ContenderTouched and its ContenderInfo must not be
            // null.
            if (touchInfo != null)
            {
                this.LastTouchingContenderId = touchInfo.ContenderTouched.ContenderInfo.Id;
                this.LastTouchingContenderTeamId = touchInfo.ContenderTouched.TeamId;
                this.LastTouchType = touchInfo.TouchType;
            }
        }

        #region Helpers

        /// <summary>
        /// Not serialized; it is recomputed from the two saved decisions.
        /// </summary>
        [XmlIgnore] public bool IsWrongDecision => !(this.DecisionMade == this.DecisionShouldBeMade);

        #endregion

        #region Load/ Save

        [XmlElement] public Vector3 BallPosition { get; set; }

        [XmlElement] public JudgeDecision DecisionMade { get; set; }

        [XmlElement("LastPlayerTouchType")]
        public Touches.TouchType LastTouchType { get; set; }

        [XmlElement("LastPlayerTouchId")]
        public int LastTouchingContenderId { get; set; }

        [XmlElement("LastPlayerTouchTeamId")]
        public int LastTouchingContenderTeamId { get; set; }

        [XmlElement("DecisionShouldBe")]
        public JudgeDecision DecisionShouldBeMade { get; set; }

        [XmlElement("TeamWithBallMadeError")]
        public bool TeamWithBallMadeError { get; set; }

        [XmlElement("AfterBlock")]
        public bool AfterBlock { get; set; }

        [XmlElement("AfterServe")]
        public bool AfterServe { get; set; }

        [XmlElement("AfterAttack")]
        public bool AfterAttack { get; set; }

        [XmlElement("AfterTrickyAttack")]
        public bool AfterTrickyAttack { get; set; }

        /// <summary>
        /// Nullable, so the element can hold no team. It stays null until set.
        /// </summary>
        [XmlElement("TeamSuffered")]
        public int? SuffererTeam { get; set; }

        #endregion
    }

    [XmlRoot("GameRulesJudgeInfo")]
    public class GameRulesJudgeInfo
    {
        #region Load/ Save

        [XmlElement("GameRulesJudgeEntry", typeof(GameRulesJudgeEntry))]
        public GameRulesJudgeEntry LastJudgeDecision { get; set; }

        [XmlElement("Enabled")]
        public bool JudgeEnabled { get; set; }

        [XmlElement("CanCheckNet")]
        public bool CanCheckNet { get; set; }

        #endregion
    }
}
