/*
 * Keeps the player's unlocked shop items in a VirtualShopState saved to one binary file, and maps
 * reward keys and product ids to star amounts held by StoreAssets. Setup replaces the
 * constructor's empty state, either from server item lists or, offline, by loading the file and
 * converting an older SharpSerializer file when the binary load returns no value. Purchases spend
 * stars through StoreAssets, unlock the product in the shop state and rewrite the file. Online
 * purchases first wait for the web service to approve, then queue those steps on the main-thread
 * queue. Reward events from CoreGameEventsManager are routed into AddVirtualCurrency.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ClientNetworkLayer.Logic;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Development.Logging;
using static Saveable.GameSaver;
using Polenter.Serialization;
using VolleyballChampionshipsMultiWebServiceProvider;
using VolleyballChampionshipsMultiWebServiceProvider.Requests;
using VolleyballChampionshipsMultiWebServiceProvider.Types;

namespace Saveable {
	[CoreRegister]
	public class VirtualStoreAssets {
		/// <summary>
		/// Every load and save in this class targets this one file name, so each write replaces the
		/// whole stored shop state.
		/// </summary>
		public const string SHOP_VIRTUAL_STORE_STATE_FILE_NAME = "VirtualStore.bin";

		public const string MOTIVATION_NEW_SKIP_ID = "motivation_new_skip_id";
		public const string MOTIVATION_NEW_FREE_SKIP_ID = "motivation_new_free_skip_id";
		public const string MOTIVATION_NEW_TALK_ID = "motivation_new_talk_id";
		public const string PREMATCH_TRAINING_ID = "pre-match_training_id";
		public const string TRAINER_TIME_ID = "trainer_time_id";
		public const string CHALLENGE_ID = "challenge";

		//Coins rewards
		public const string CURRENCY_FROM_ADS = "currency_from_ads";
		public const string CURRENCY_FROM_MOTIVATION_TALK_ADS = "currency_from_motivation_talk_ads";
		public const string CURRENCY_FROM_VICTORY_SHORT = "currency_from_victory_short";
		public const string CURRENCY_FROM_VICTORY_NORMAL = "currency_from_victory_normal";
		public const string CURRENCY_FROM_VICTORY_LONG = "currency_from_victory_long";
		public const string CURRENCY_FROM_DEFEAT_SHORT = "currency_from_defeat_short";
		public const string CURRENCY_FROM_DEFEAT_NORMAL = "currency_from_defeat_normal";
		public const string CURRENCY_FROM_DEFEAT_LONG = "currency_from_defeat_long";
		public const string CURRENCY_FROM_VICTORY_TOURNAMENT_SHORT = "currency_from_turnament_victory_short";
		public const string CURRENCY_FROM_VICTORY_TOURNAMENT_NORMAL = "currency_from_turnament_victory_normal";
		public const string CURRENCY_FROM_VICTORY_TOURNAMENT_LONG = "currency_from_turnament_victory_long";


		/// <summary>
		/// Template for the daily keys, for example String.Format with 3 gives the DAY_3 key, which
		/// is worth 50.
		/// </summary>
		public const string CURRENCY_FROM_EVERY_DAY_POINTS_DAY_X =
			"currency_from_every_day_points_day_{0}"; //To use with String.Format(int @day) 

		public const string CURRENCY_FROM_EVERY_DAY_POINTS_DAY_1 = "currency_from_every_day_points_day_1";
		public const string CURRENCY_FROM_EVERY_DAY_POINTS_DAY_2 = "currency_from_every_day_points_day_2";
		public const string CURRENCY_FROM_EVERY_DAY_POINTS_DAY_3 = "currency_from_every_day_points_day_3";
		public const string CURRENCY_FROM_EVERY_DAY_POINTS_DAY_4 = "currency_from_every_day_points_day_4";
		public const string CURRENCY_FROM_EVERY_DAY_POINTS_DAY_5 = "currency_from_every_day_points_day_5";
		/// <summary>
		/// Suffix that GetDisplayPrice appends after the number.
		/// </summary>
		private const string CURRENCY = "PD";

		/// <summary>
		/// Not readonly because offline setup swaps in the loaded or converted state.
		/// </summary>
		private VirtualShopState _shopState; //Player shop items
		private readonly StoreAssets _storeAssets;
		private readonly WebServiceProvider _webServiceProvider;
		private readonly ClientCache _clientCache;
		private readonly CoreMainThreadActionsQueue _coreMainThreadActionsQueue;


		public VirtualStoreAssets(StoreAssets storeAssets, WebServiceProvider webServiceProvider,
			ClientCache clientCache, CoreMainThreadActionsQueue coreMainThreadActionsQueue) {
			_coreMainThreadActionsQueue = coreMainThreadActionsQueue;
			_shopState = new VirtualShopState();
			_clientCache = clientCache;
			_storeAssets = storeAssets;
			_webServiceProvider = webServiceProvider;


			// Subscribing here means reward events are handled as soon as this object exists, even
			// before the shop state is set up.
			CoreGameEventsManager.Subscribe<AddVirtualCurrencyEvent>(OnAddVirtualCurrencyEvent, true);
		}

		#region Store initializing

		/// <summary>
		/// Saves whatever InitShopItems returns for the given full and owned item lists, replacing
		/// any existing file.
		/// </summary>
		public void InitVirtualShopState(System.Collections.Generic.List<Item> allGameItems,
			System.Collections.Generic.List<Item> playerItems) {
			//Player shop initialization
			SaveRecord<VirtualShopState> newShopState =
				new SaveRecord<VirtualShopState>(SHOP_VIRTUAL_STORE_STATE_FILE_NAME,
					_shopState.InitShopItems(allGameItems, playerItems));
			newShopState.SaveBinary(); //Override current file
		}
		   
		public void InitVirtualShopStateOffline() { 
		    var store = SaveRecord<VirtualShopState>.LoadBinary(SHOP_VIRTUAL_STORE_STATE_FILE_NAME); //Load the store 
		    //The store is null - probably is the file in the old format
		    if(store.Value == null)
		    {
		        // Fallback for a file the binary loader could not read, which is tried again with
		        // SharpSerializer in binary mode.
		        try
		        {
		            var serializer = new SharpSerializer(true);
		            // The temporary SaveRecord is built only to get the file path.
		            using (FileStream baseFile = File.Open(new SaveRecord<VirtualShopState>(SHOP_VIRTUAL_STORE_STATE_FILE_NAME).Path, FileMode.Open))
		            {
		                var previousSave = (VirtualShopState) serializer.Deserialize(baseFile);
		                if (previousSave != null)
		                {
		                    ((Stream)baseFile).Close();
		                
		                    _shopState = previousSave;
		                    store = new SaveRecord<VirtualShopState>(SHOP_VIRTUAL_STORE_STATE_FILE_NAME, previousSave);
		                    store.SaveBinary();
		                    
		                    // Returning here skips MigrateFromOldVersion below, so a converted
		                    // file is saved as it was read.
		                    return;
		                }
		            }
		        }
		        catch (Exception)
		        {
		            // Read errors are only logged, and control falls through to a fresh default
		            // shop.
		            CoreLogger.Log(this, "Failed to migrate save from the old version.", LogLevel.Error);
		        }
		        // The shop object itself is stored, not the value InitShopItems returns.
		        var shop = new VirtualShopState();
		        shop.InitShopItems();
				store = new SaveRecord<VirtualShopState>(SHOP_VIRTUAL_STORE_STATE_FILE_NAME, shop);
		    }
		 
		    // Every successful load goes through MigrateFromOldVersion and is written back
		    // straight away.
		    _shopState = store.Value;
		    _shopState.MigrateFromOldVersion();
		    store.SaveBinary();
		}

		#endregion

		private void OnAddVirtualCurrencyEvent(object sender, EventArgs arg) {
			// Passes the event's key through to the amount table.
			var addVirtualCurrencyEvent = arg as AddVirtualCurrencyEvent;
			AddVirtualCurrency(addVirtualCurrencyEvent.From);
		}


		/// <summary>
		/// Star price per product id, where unknown ids give -1.
		/// </summary>
		public static int GetVirtualPriceOnProduct(string productId) {
			switch (productId) {
				case MOTIVATION_NEW_FREE_SKIP_ID:
					return 0;
				case MOTIVATION_NEW_SKIP_ID:
					return 15;
				case MOTIVATION_NEW_TALK_ID:
					return 30;
				case PREMATCH_TRAINING_ID:
					return 20;
				case CHALLENGE_ID:
					return 50;
				case TRAINER_TIME_ID:
					return 15;
				default:
					return -1;
			}
		}

		/// <summary>
		/// For example CHALLENGE_ID gives "50 PD", and an unknown id gives "-1 PD".
		/// </summary>
		public static string GetDisplayPrice(string productId) {
			return GetVirtualPriceOnProduct(productId) + " " + CURRENCY;
		}

		/// <summary>
		/// Unknown keys give 0, so AddVirtualCurrency then adds no stars.
		/// </summary>
		public static int GetVirtualCurrencyAmountFromAction(string form) {
			switch (form) {
				case CURRENCY_FROM_ADS:
					return 50;
				case CURRENCY_FROM_DEFEAT_SHORT:
					return 10;
				case CURRENCY_FROM_DEFEAT_NORMAL:
					return 20;
				case CURRENCY_FROM_DEFEAT_LONG:
					return 30;
				case CURRENCY_FROM_VICTORY_SHORT:
					return 20;
				case CURRENCY_FROM_VICTORY_NORMAL:
					return 40;
				case CURRENCY_FROM_VICTORY_LONG:
					return 60;

				case CURRENCY_FROM_VICTORY_TOURNAMENT_SHORT:
					return 100;
				case CURRENCY_FROM_VICTORY_TOURNAMENT_NORMAL:
					return 200;
				case CURRENCY_FROM_VICTORY_TOURNAMENT_LONG:
					return 300;
				
				case CURRENCY_FROM_EVERY_DAY_POINTS_DAY_1:
					return 20;
				case CURRENCY_FROM_EVERY_DAY_POINTS_DAY_2:
					return 35;
				case CURRENCY_FROM_EVERY_DAY_POINTS_DAY_3:
					return 50;
				case CURRENCY_FROM_EVERY_DAY_POINTS_DAY_4:
					return 65;
				case CURRENCY_FROM_EVERY_DAY_POINTS_DAY_5:
					return 100;
				case CURRENCY_FROM_MOTIVATION_TALK_ADS:
					return 50;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Passes false to AddStars, whereas AddVirtualCurrency passes true.
		/// </summary>
		public void AddVirtualCurrencyFromBonusCode(int quantity) {
			_storeAssets.AddStars(quantity, false);
		}

		public bool CheckIfPurchaseIsAllowed(string productId) {
			return CheckIfPurchaseIsAllowed(GetVirtualPriceOnProduct(productId));
		}

		/// <summary>
		/// A price equal to the balance is allowed, for example 30 against 30 stars returns true.
		/// </summary>
		public bool CheckIfPurchaseIsAllowed(int starsToConsume) {
			return starsToConsume <= _storeAssets.Pr_Stars;
		}

		public bool CheckIfPurchaseIsAllowed(IVirtualProduct product) {
			return CheckIfPurchaseIsAllowed(product.Pr_Price);
		}

		public void AddVirtualCurrency(string form) {
			_storeAssets.AddStars(GetVirtualCurrencyAmountFromAction(form), true);
		}

		/// <summary>
		/// No server check: the stars are spent, the item is unlocked and the file is saved
		/// straight away, in that order.
		/// </summary>
		public void BuyVirtualProductOffline(IVirtualProduct product) {
			_storeAssets.ConsumeProduct(product.Pr_Price);
			_shopState.Unlock(product);
			Save();
		}

		public async Task<bool> BuyVirtualProduct(IVirtualProduct product) {
			return await BuyVirtualProductAsync(product).ConfigureAwait(false);
		}

		/// <summary>
		/// Because of ConfigureAwait(false), the code after the await may run off the main thread.
		/// State changes are therefore queued rather than done here.
		/// </summary>
		private async Task<bool> BuyVirtualProductAsync(IVirtualProduct product) {
			WebServiceResponse<bool> response = await _webServiceProvider.BuyItem(
					new BuyItemRequest(_clientCache.AuthorizationToken, product.Pr_Id))
				.ConfigureAwait(false);

			if (response.IsSuccessful && response.Value) {
				// True is returned before this queued work runs, so callers may briefly see the
				// old balance and lock state.
				_coreMainThreadActionsQueue.Enqueue(() => {
					_storeAssets.ConsumeProduct(product.Pr_Price);
					_shopState.Unlock(product);
					Save();
				});
				return true;
			}

			// Reached when the request fails or the server answers false, and nothing local is
			// changed.
			return false;
		}

		public System.Collections.Generic.List<TeamProduct> Teams => _shopState.Pr_Teams;

		/// <summary>
		/// Spends the achievement's price and rewrites the shop file, but does not change the shop
		/// state itself.
		/// </summary>
		public void BuyAchievement(Achievement achievement) {
			_storeAssets.ConsumeProduct(achievement.UnlockPrice);
			Save();
		}

		#region Getting shop Items

		/// <summary>
		/// Each getter builds a new list sorted by Pr_Id. The single-item lookups sort the whole
		/// list again and return null when the id is absent.
		/// </summary>
		public System.Collections.Generic.List<StadiumProduct> GetStadiums() {
			return _shopState.Pr_Stadiums.OrderBy(x => x.Pr_Id).ToList();
		}

		public StadiumProduct GetStadium(int stadiumId) {
			return GetStadiums().FirstOrDefault(s => s.Pr_Id == stadiumId);
		}

		public System.Collections.Generic.List<BallProduct> GetBalls() {
			return _shopState.Pr_Balls.OrderBy(x => x.Pr_Id).ToList();
		}

		public BallProduct GetBall(int ballId) {
			return GetBalls().FirstOrDefault(b => b.Pr_Id == ballId);
		}

		public System.Collections.Generic.List<EffectProduct> GetEffects() {
			return _shopState.Pr_Effects.OrderBy(e => e.Pr_Id).ToList();
		}

		public EffectProduct GetEffect(int effectId) {
			return GetEffects().FirstOrDefault(e => e.Pr_Id == effectId);
		}

		public System.Collections.Generic.List<TeamProduct> GetTeams() {
			return _shopState.Pr_Teams.OrderBy(t => t.Pr_Id).ToList();
		}

		public TeamProduct GetTeam(int teamId) {
			return GetTeams().FirstOrDefault(f => f.Pr_Id == teamId);
		}

		#endregion

		/// <summary>
		/// Writes the current _shopState over the shared file.
		/// </summary>
		private void Save() {
			new SaveRecord<VirtualShopState>(SHOP_VIRTUAL_STORE_STATE_FILE_NAME, _shopState)
				.SaveBinary();
		}
	}
}
