/*
 * One day's reward: the currency granted, its day index and a token used to claim it. XML
 * attributes shape its XmlSerializer form.
 */
using System.Xml.Serialization;
using VolleyballChampionshipsMultiWebServiceProvider.Types;

namespace VolleyballChampionshipsMultiWebServiceProvider.Types
{
    [XmlRoot("DailyReward")]
    public class DailyReward
    {
        [XmlElement("Currency")]
        public Currency Currency { get; set; }

        /// <summary>
        /// Excluded from XmlSerializer output and input.
        /// </summary>
        [XmlIgnore]
        public string RewardToken { get; set; }

        /// <summary>
        /// -1 marks a reward whose day was never set, for example after the parameterless
        /// constructor.
        /// </summary>
        [XmlElement("RewardDay")]
        public int RewardDay { get; set; } = -1;

        public DailyReward()
        {
        }

        public DailyReward(int rewardDay, Currency currency, string token)
        {
            RewardDay = rewardDay;
            Currency = new Currency(currency);
            RewardToken = token;
        }

        /// <summary>
        /// Builds a new Currency from other's rather than assigning the same reference; a null
        /// other throws NullReferenceException.
        /// </summary>
        public DailyReward(DailyReward other)
        {
            RewardDay = other.RewardDay;
            Currency = new Currency(other.Currency);
            RewardToken = other.RewardToken;
        }
    }
}
