namespace Legacy.TeamsAndContenders
{
    public enum LastScoreStatsAction
    {
        /// <summary>
        /// Team uses ATTACK strategy to score a point.
        /// E.G. This will set: serve -> pass -> set -> strike/attack.
        /// </summary>
        ATTACK,

        /// <summary>
        /// Player has to block (or intentionally does blocking) contender from opposition (standard C.D.).
        /// </summary>
        BLOCK,

        /// <summary>
        /// Team scored point directly from serving (ACE) (standard C.D).
        /// </summary>
        SERVE,

        /// <summary>
        /// Player team wins point because rival has played error or player was too fast blocking (standard C.D).
        /// </summary>
        OPPONENT_ERROR,

        /// <summary>
        /// NONE is last, so a default-initialized field reads as ATTACK, not NONE.
        /// </summary>
        NONE
    }
}
