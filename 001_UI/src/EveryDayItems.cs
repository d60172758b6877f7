/*
 * Holds the daily-reward state serialized to XML: dated entries, a last-check time in ticks, a max
 * date and a star count per day. SetRewardForDay writes stars and CheckIfCanRewardForDay reads
 * them back with the same index formula, so the two must stay in step. CanCheckServerTime limits
 * checks to one per day.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("EveryDayItems")]
public class EveryDayItems
{
    /// <summary>
    /// Init runs here so both lists exist even before deserialization fills them.
    /// </summary>
    public EveryDayItems() { Init(); }

    [XmlArray("EveryDayItemDates")]
    [XmlArrayItem("EveryDayItemDate", typeof(EveryDayItemDate))]
    public List<EveryDayItemDate> Pr_EveryDayItems { get; set; }

    [XmlAttribute("lastLocalDateCheck")]
    public long Pr_LastLocalDateCheck { get; set; }

    [XmlAttribute("max_date")]
    public long Pr_MaxDate { get; set; }

    [XmlArray("stars_rewards")]
    public System.Collections.Generic.List<int> Pr_StarsRewardPerDay { get; set; }

    private void Init()
    {
        Pr_EveryDayItems = new List<EveryDayItemDate>();
        Pr_StarsRewardPerDay = new System.Collections.Generic.List<int>();
    }

    public bool CanCheckServerTime()
    {
        // A zero or negative value means no check was stored yet, so a check is allowed.
        if (Pr_LastLocalDateCheck <= 0)
        {
            return true;
        }
        var ddm = DateTime.UtcNow;
        // Current UtcNow ticks minus stored ticks must reach one day.
        return ddm.Ticks - Pr_LastLocalDateCheck >= TimeSpan.TicksPerDay;
    }

    public void SetRewardForDay(int vrpDay, int vrpStars, int vrpTotalDaysSequence)
    {
        // Days repeat in blocks of five: for sequence 7, lvlRep is 1, so day 2 maps to dayGlob 7,
        // index 6.
        var lvlRep = (vrpTotalDaysSequence - 1) / 5;
        var dayGlob = vrpDay + lvlRep * 5;
        // Within range, the entry is replaced; otherwise the list is padded with zeros up to the
        // index and the value appended.
        if (Pr_StarsRewardPerDay.Count > dayGlob - 1)
        {
            Pr_StarsRewardPerDay[dayGlob - 1] = vrpStars;
        }
        else
        {
            while (Pr_StarsRewardPerDay.Count < dayGlob - 1)
            {
                Pr_StarsRewardPerDay.Add(0);
            }
            Pr_StarsRewardPerDay.Add(vrpStars);
        }
    }

    public bool CheckIfCanRewardForDay(int vrpDays, int vrpTotalDaysSequence)
    {
        var lvlRep = (vrpTotalDaysSequence - 1) / 5;
        var dayGlob = vrpDays + lvlRep * 5;
        // An index below zero or past the list end counts as not yet rewarded.
        if (dayGlob - 1 >= 0 && Pr_StarsRewardPerDay.Count > dayGlob - 1)
        {
            var loRewarded = Pr_StarsRewardPerDay[dayGlob - 1];
            return loRewarded == 0;
        }
        return true;
    }
}
