/*
 * Shop item with an id, an optional linked item id, a name, cost, category and quantity. Several
 * constructors cover partial data, and fields they omit keep defaults: AdditionalItemId 0, Cost
 * null and Category stadium.
 */
using System;

namespace VolleyballChampionshipsMultiWebServiceProvider.Types
{
    public class Item
    {
        public int Id { get; set; }
        public int AdditionalItemId { get; set; }
        public string Name { get; set; }
        public Currency Cost { get; set; }
        public ItemCategory Category { get; set; }
        public int Quantity { get; set; }

        public Item()
        {
        }

        public Item(int id, string name, int quantity)
        {
            Id = id;
            Name = name;
            Quantity = quantity;
        }

        public Item(int id, int additionalItemId, string name, Currency cost, ItemCategory category, int quantity)
        {
            Id = id;
            AdditionalItemId = additionalItemId;
            Name = name;
            Cost = cost;
            Category = category;
            Quantity = quantity;
        }

        public Item(int id, string name, Currency cost, ItemCategory category, int quantity)
        {
            Id = id;
            Name = name;
            Cost = cost;
            Category = category;
            Quantity = quantity;
        }

        /// <summary>
        /// Category text goes through Enum.Parse, which is case-sensitive: "ball" gives
        /// ItemCategory.ball, "Ball" throws ArgumentException, and a numeric string such as "2"
        /// also maps to ball.
        /// </summary>
        public Item(int id, string name, Currency cost, string category, int quantity)
        {
            Id = id;
            Name = name;
            Cost = cost;
            Category = (ItemCategory)Enum.Parse(typeof(ItemCategory), category);
            Quantity = quantity;
        }

        public Item(int id, int additionalItemId, string name, Currency cost, string category, int quantity)
        {
            Id = id;
            AdditionalItemId = additionalItemId;
            Name = name;
            Cost = cost;
            // Uses the same case-sensitive parsing as the constructor above.
            Category = (ItemCategory)Enum.Parse(typeof(ItemCategory), category);
            Quantity = quantity;
        }

        /// <summary>
        /// Returns Name alone, which is null for an item built with the parameterless constructor.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
