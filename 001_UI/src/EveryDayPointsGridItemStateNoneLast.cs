/// <summary>
/// States of a daily points grid item, with NONE as the last member.
/// </summary>
public enum EveryDayPointsGridItemState
{
    Active,
    Check,
    Completed,
    NONE
}
