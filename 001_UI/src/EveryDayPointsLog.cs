using System.Collections.Generic;

/// <summary>
/// The every-day-points diagnostic log kept in a save file, one line per entry.
/// </summary>
public class EveryDayPointsLog
{
    public List<string> Logs { get; set; }

    public EveryDayPointsLog()
    {
        Logs = new List<string>();
    }
}
