/*
 * XML wrapper for a list of daily rewards. The list is a field that stays null until it is
 * assigned or deserialized.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using VolleyballChampionshipsMultiWebServiceProvider.Types;

namespace Saveable
{
    [XmlRoot("DailyRewards")]
    public class DailyRewards
    {
		[XmlArray("Rewards")]
		[XmlArrayItem("DailyReward", typeof(DailyReward))]
		public List<DailyReward> Rewards;
    }
}
