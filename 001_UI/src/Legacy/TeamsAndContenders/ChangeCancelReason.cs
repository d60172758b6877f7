namespace Legacy.TeamsAndContenders
{
    /// <summary>
    /// Result of a substitution request. OK, value 0, means the change goes ahead. Every other
    /// member names why it is refused, so callers should test against OK rather than list the
    /// failures.
    /// </summary>
    public enum ChangeCancelReason
    {
        /// <summary>
        /// Change is standard.
        /// </summary>
        OK,

        /// <summary>
        /// Player has been changed N times in current set where N &lt;= MAX_SUBSTITUTIONS_PER_SET.
        /// </summary>
        PlayerLimitChanges,

        /// <summary>
        /// Two liberos are on field, so player cannot do his change.
        /// </summary>
        TwoLiberoOnField,

        /// <summary>
        /// Two liberos are on field, so player cannot pass his to second one.
        /// </summary>
        ReverseChangeTwoLiberoOnField,

        /// <summary>
        /// Teams has reverse change, and it's needed to do before.
        /// </summary>
        HasReverseChange,

        /// <summary>
        /// Player is already wait for his change.
        /// </summary>
        PlayerIsWaitingForChange,

        /// <summary>
        /// Player selected libero contender to reverse change.
        /// </summary>
        LiberoForLibero,

        /// <summary>
        /// Libero is in front player zone.
        /// </summary>
        LiberoInFront,

        /// <summary>
        /// Invalid change chance, usually happens when change element are hidden.
        /// </summary>
        InvalidChange,
    }
}
