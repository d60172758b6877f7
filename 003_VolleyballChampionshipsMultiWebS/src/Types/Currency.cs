/*
 * An amount held as an XML element named Quantity; the copy constructor takes over that single
 * value.
 */
using System.Xml.Serialization;

namespace VolleyballChampionshipsMultiWebServiceProvider.Types
{
    [XmlRoot("Currency")]
    public class Currency
    {
        [XmlElement("Quantity")]
        public int Quantity { get; set; }

        public Currency()
        {
        }

        public Currency(Currency other)
        {
            Quantity = other.Quantity;
        }
    }
}
