/*
 * Player profile returned inside LoginResponse: id, name, owned items and currency entries. The
 * parameterless constructor leaves both lists null, so check them before iterating.
 */
using System.Collections.Generic;

namespace VolleyballChampionshipsMultiWebServiceProvider.Types
{
    public class UserInfo
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<Item> UserItems { get; set; }
        public List<Currency> Currency { get; set; }

        public UserInfo(int id, string name, List<Item> userItems, List<Currency> currency)
        {
            Id = id;
            Name = name;
            UserItems = userItems;
            Currency = currency;
        }

        public UserInfo()
        {
        }
    }
}
