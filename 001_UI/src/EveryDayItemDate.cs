/*
 * XML record holding three long values for a date entry, saved as attributes named timestamp,
 * localtime and proctime.
 */
using System;
using System.Xml.Serialization;

[XmlRootAttribute("EveryDayItemDate")]
public class EveryDayItemDate
{
    public EveryDayItemDate()
    {

    }
    [XmlAttribute("timestamp")]
    public long Pr_Timestamp { get; set; }

    [XmlAttribute("localtime")]
    public long Pr_LocalTime { get; set; }

    [XmlAttribute("proctime")]
    public long Pr_ProcTime { get; set; }

    public override string ToString()
    {
        // Pr_LocalTime is read as DateTime ticks.
        DateTime vrlDateTime = new DateTime(Pr_LocalTime);

        return vrlDateTime.ToString();
    }
}
