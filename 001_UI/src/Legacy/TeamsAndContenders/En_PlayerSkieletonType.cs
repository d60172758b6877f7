namespace Legacy.TeamsAndContenders
{
    /// <summary>
    /// MAN_DEFAULT is 0, so an unset skeleton type reads as MAN_DEFAULT.
    /// </summary>
    public enum En_PlayerSkieletonType
    {
        #region
        /// <summary>
        /// Main man or new ones, those will have jersey numbers.
        /// </summary>
        MAN_DEFAULT,

        /// <summary>
        /// Possible women player.
        /// </summary>
        WOMAN_1
        #endregion
    }
}
