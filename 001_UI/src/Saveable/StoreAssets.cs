/*
 * Keeps the player's star balance for the in-app shop: it maps six consumable product ids to star
 * amounts, reads product names and prices from SmartIAP, and stores the balance. The balance comes
 * either from a server Currency through Init, or from local storage through InitOffline, which
 * also tries to read an older ShopState file. Each change made through AddStars or ConsumeProduct
 * saves Store.bin at once. Unless told otherwise, it also publishes StoreAssetsChangedEvent and
 * ExperienceGainedEvent so listeners can refresh.
 */
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using Core.Attributes;
using Core.InternalCommunication;
using Development.Logging;
using Polenter.Serialization;
using UI.Experience;
using VolleyballChampionshipsMultiWebServiceProvider.Types;

namespace Saveable
{
    [CoreRegister]
    public class StoreAssets
    {
		public const string STARS_PACKAGE_100_ID = "levp17.add.100pd";
		public const string STARS_PACKAGE_250_ID = "levp17.add.250pd";
		public const string STARS_PACKAGE_400_ID = "levp17.add.400pd";
		public const string STARS_PACKAGE_800_ID = "levp17.add.800pd";
		public const string STARS_PACKAGE_1700_ID = "levp17.add.1700pd";
		public const string STARS_PACKAGE_3600_ID = "levp17.add.3600pd";

		public const string SHOP_STORE_STATE_FILE_NAME = "Store.bin";
		public bool ItemsLoaded = false;
		
		
        /// <summary>
        /// Each package gives three times the number in its constant's name; for example,
        /// STARS_PACKAGE_250_ID gives 750. Any other id returns 0, so an unknown purchase adds no
        /// stars.
        /// </summary>
        public static int GetQuantityOnConsumableProductForSinglePurchase (string productId)
        {
            switch (productId)
            {
	            case STARS_PACKAGE_3600_ID:
		            return 10800;
	            case STARS_PACKAGE_1700_ID:
		            return  5100;
	            case STARS_PACKAGE_800_ID:
		            return  2400;
	            case STARS_PACKAGE_400_ID:
		            return  1200;
	            case STARS_PACKAGE_250_ID:
		            return   750;
	            case STARS_PACKAGE_100_ID:
		            return   300; 
	            default:
		            return 0;
            }
        }

        public int Pr_Stars { get; set; }

		public void SetItemOwned (string item, bool owned = true) { }

		/// <summary>
		/// Replaces the balance with the server's quantity without saving or publishing events.
		/// </summary>
		public void Init (Currency currency) 
		{
            Pr_Stars = currency.Quantity;
		}

		/// <summary>
		/// When no saved state can be read, the balance goes up by 300 stars.
		/// </summary>
		public void InitOffline ()
		{
            if(!Load())
            {
                Pr_Stars += 300;
            }
		}

        public static string[] AllShopItems => new[]
        {
            STARS_PACKAGE_100_ID,
            STARS_PACKAGE_250_ID,
            STARS_PACKAGE_400_ID,
            STARS_PACKAGE_800_ID,
            STARS_PACKAGE_1700_ID,
            STARS_PACKAGE_3600_ID
        };

        public static string[] GetNonConsumableItems => null;
        public static string[] ConsumableItems => AllShopItems;

        public static bool IsItemConsumable(string item)
        {
            return ConsumableItems.Contains(item);
        }

        public static int GetStarsFromProduct(string productId)
        {
            return GetQuantityOnConsumableProductForSinglePurchase(productId);
        }
		
		/// <summary>
		/// Cuts the title at the first '(' and also drops the character before it. For example,
		/// 'Stars Pack (Game)' has '(' at index 11 and becomes 'Stars Pack'. Returns an empty
		/// string when SmartIAP knows no such item.
		/// </summary>
		public string GetName(string itemId)
		{
			SmartIAPItem item = SmartIAP.Instance().GetItemInfo(itemId);
			if (item == null) return "";
			string s = item.title;
			var index = s.IndexOf("(");
			if (index != -1)
			{
				s = s.Substring(0, index-1);
			}
			return s;
		}

        public string GetPriceString(string itemId)
        {
            return GetPrice(itemId) + " " + GetCurrency();
        }

        /// <summary>
        /// Rounds the SmartIAP price to two decimals. GetPriceString then appends the currency, so
        /// 4.99 with the '$' fallback becomes '4.99 $', formatted with the current culture.
        /// </summary>
        public double GetPrice (string itemId)
        {
            return System.Math.Round((double)SmartIAP.Instance().GetItemPrice(itemId), 2);
		}

        /// <summary>
        /// The currency is read only from the 3600 package. It falls back to '$' when that item or
        /// its currency is missing.
        /// </summary>
        string GetCurrency ()
        {
			var item = SmartIAP.Instance().GetItemInfo(STARS_PACKAGE_3600_ID);
			return item?.currency ?? "$";
        }

        /// <summary>
        /// First reads the binary StoreAssets record. Only when that has no value does it open the
        /// same file name as a SharpSerializer ShopState and copy its stars. An exception in that
        /// second path is logged and counts as no data, returning false.
        /// </summary>
        bool Load()
        {
            var record = GameSaver.SaveRecord<StoreAssets>.LoadBinary(SHOP_STORE_STATE_FILE_NAME);
            if(record.Value == null)
            {
              try
              {
                var record2 = new GameSaver.SaveRecord<ShopState>(SHOP_STORE_STATE_FILE_NAME);
                var xs = new SharpSerializer(true);
                using (var f = File.Open(record2.Path, FileMode.Open))
                {
                  var res = (ShopState)xs.Deserialize(f);
                  if (res != null)
                  {
                    f.Close();
                    this.Pr_Stars = res.Pr_Stars;                    
                    return true;
                  }
                }
              }
              catch(System.Exception)
              {
                CoreLogger.Log(this, "Exception occur during trying to migrate stars form old version.", LogLevel.Error);
              }
              return false;
            }
            this.Pr_Stars = record.Value.Pr_Stars;            
            return true;
        }

		/// <summary>
		/// Passing false for withRefresh still saves, but no events are published.
		/// </summary>
		public void AddStars(int quantity, bool withRefresh = true)
		{
			this.Pr_Stars += quantity;
			this.Save(withRefresh);
		}

        public void AddStars(string productId)
        {
            this.Pr_Stars += GetQuantityOnConsumableProductForSinglePurchase(productId);
            this.Save();
        }

        /// <summary>
        /// The balance is clamped at zero, so consuming 500 stars from 300 leaves 0, not -200.
        /// </summary>
        public void ConsumeProduct(int starsToConsume)
        {
			this.Pr_Stars -= starsToConsume;
			if(this.Pr_Stars < 0) 
			{
				this.Pr_Stars = 0;
			}
            this.Save();
        }

	    public void ConsumeProduct(string virtualProductId)
	    {
			int starscost = VirtualStoreAssets.GetVirtualPriceOnProduct(virtualProductId);
		    ConsumeProduct(starscost);
	    }
	    
	    public void OnPurchaseCompleted (string itemId)
		{
			AddStars(itemId);
			this.Save();
		}

        void Save (bool withRefresh = true)
        {
            new GameSaver.SaveRecord<StoreAssets>(SHOP_STORE_STATE_FILE_NAME, this).SaveBinary();
			if(withRefresh)
			{
				CoreGameEventsManager.Publish(this, new StoreAssetsChangedEvent());
				CoreGameEventsManager.Publish(this, new ExperienceGainedEvent());
			}
        }
    }

    public class StoreAssetsChangedEvent : CoreGameEvent
    {
    }
}
