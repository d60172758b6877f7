namespace Legacy.TeamsAndContenders
{
    /// <summary>
    /// You must update ball on player action such as receive or ball at top, <see cref="PlayerAction"/> or when
    /// block is happen. If ball is on net, update always.
    /// </summary>
    public enum BallTrajectoryInvokeReason
    {
        PlayerAction,
        Block,
        Net,
        /// <summary>
        /// UpdateBallTrajectory also has an AskedForUpdate member. The two enums are separate
        /// types, so converting needs an explicit mapping.
        /// </summary>
        AskedForUpdate
    }
}
