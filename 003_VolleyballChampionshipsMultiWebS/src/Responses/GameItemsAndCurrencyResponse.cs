/*
 * Catalog reply with every item and currency. Having only this constructor, it is built by
 * Newtonsoft.Json matching JSON property names to the items and currency parameters.
 */
using System.Collections.Generic;
using VolleyballChampionshipsMultiWebServiceProvider.Types;

namespace VolleyballChampionshipsMultiWebServiceProvider.Responses
{
    public class GameItemsAndCurrencyResponse
    {
        public List<Item> Items;
        public List<Currency> Currency;

        public GameItemsAndCurrencyResponse(List<Item> items, List<Currency> currency)
        {
            Items = items;
            Currency = currency;
        }
    }
}
