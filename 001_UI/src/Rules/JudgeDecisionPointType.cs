/*
 * Judge decision kinds numbered 0 to 6; the BLOCK variants are interleaved between the FIELD,
 * ERROR, OUT and ANTENNA entries.
 */
namespace Rules
{
    public enum JudgeDecisionPointType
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
