namespace Legacy.TeamsAndContenders
{
    /// <summary>
    /// Receive priority ranks for a contender, ordered from Lowest to Best.
    /// </summary>
    public enum ContenderReceivePriority
    {
        Lowest,
        Low,
        Medium,
        Best
    }
}
