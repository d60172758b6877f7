/*
 * Tracks whether the point-scored and point-updated events were sent for the latest point, along
 * with the scoring team and its points. SetSentPointScored marks the scored event as sent and the
 * update as pending. IsNeedToResentEvent is true in exactly that state, until the update flag is
 * set.
 */
namespace Saveable
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    [XmlRoot("GameRulesPointsEventInfo")]
    public class GameRulesPointsEventInfo
    {
        #region Constructor

        /// <summary>
        /// Parameterless constructor for XmlSerializer. Unlike GetDefault, it leaves TeamId at 0.
        /// </summary>
        public GameRulesPointsEventInfo()
        {
        }

        public GameRulesPointsEventInfo(
            bool eventPointUpdateSent,
            bool eventPointScoredSent,
            int teamId,
            int currentPoints)
        {
            this.EventPointUpdatedSent = eventPointUpdateSent;
            this.EventPointScoredSent = eventPointScoredSent;
            this.TeamId = teamId;
            this.CurrentPoints = currentPoints;
        }

        #endregion

        #region Methods

        /// <summary>
        /// For example, after SetSentPointScored(1, 5) the scored flag is true and the updated flag
        /// false, so this returns true.
        /// </summary>
        public bool IsNeedToResentEvent()
        {
            return this.EventPointScoredSent && !this.EventPointUpdatedSent;
        }

        /// <summary>
        /// Produces the same values as GetDefault: no team (-1), zero points, and both flags false.
        /// </summary>
        public void ResetToDefault()
        {
            this.EventPointScoredSent = false;
            this.EventPointUpdatedSent = false;
            this.TeamId = -1;
            this.CurrentPoints = 0;
        }

        public void SetSentPointScored(int teamId, int currentPoints)
        {
            this.TeamId = teamId;
            this.CurrentPoints = currentPoints;
            this.EventPointScoredSent = true;
            this.EventPointUpdatedSent = false;
        }

        #endregion

        #region Load/ Save

        [XmlElement]
        public bool EventPointUpdatedSent { get; set; }

        [XmlElement]
        public bool EventPointScoredSent { get; set; }

        [XmlElement("TeamIdScoredPoint")]
        public int TeamId { get; set; }

        [XmlElement]
        public int CurrentPoints { get; set; }

        #endregion

        #region Static

        public static GameRulesPointsEventInfo GetDefault()
        {
            return new GameRulesPointsEventInfo(false, false, -1, 0);
        }

        #endregion
    }
}
