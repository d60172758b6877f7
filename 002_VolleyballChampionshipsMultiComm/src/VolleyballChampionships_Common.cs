namespace VolleyballChampionshipsMultiCommonTypes
{
    /// <summary>
    /// Values shared by both match peers.
    /// </summary>
    public static class VolleyballChampionships_Common
    {
        /// <summary>
        /// The judge's decision that ChallengeJudgeDecisionRequest carries as an int; the values
        /// are those of the game's Rules.JudgeDecisionPointType, which the sender casts to int.
        /// </summary>
        public enum ChallengeJudgeDecisionPointType
        {
            JUDGE_DECISION_FIELD = 0,
            JUDGE_DECISION_BLOCK_FIELD = 1,
            JUDGE_DECISION_ERROR = 2,
            JUDGE_DECISION_BLOCK_OUT = 3,
            JUDGE_DECISION_OUT = 4,
            JUDGE_DECISION_BLOCK_ANTENNA = 5,
            JUDGE_DECISION_ANTENNA = 6
        }
    }
}
