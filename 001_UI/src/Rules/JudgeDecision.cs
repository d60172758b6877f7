/*
 * Serializable judge outcomes with implicit values, Antenna 0 through PlayerError 5.
 */
namespace Rules
{
    [System.Serializable]
    public enum JudgeDecision
    {
        Antenna,
        AntennaOutside,
        Out,
        Field,
        NetAfterServe,
        PlayerError
    }
}
