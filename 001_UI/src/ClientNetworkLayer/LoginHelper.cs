/*
 * Logs the player in to the web service within a time limit, then fills the store state and
 * publishes LoginFinalizeEvent. Login(timeout) turns the seconds into a cancellation source, and
 * LoginInternal runs the steps in order: initialize the provider if needed, log in, fetch items
 * and currencies, seed the virtual and real store assets, and check the daily rewards. Each
 * awaited call goes through WithToken, so a timeout stops the waiting but does not cancel the call
 * itself. Any failure, thrown or reported, ends in LoginOffline, so LoginFinalizeEvent is
 * published on both paths.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ClientNetworkLayer.Logic;
using Core;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using Development.Logging;
using Saveable;
using BririTor;
using UI.EveryDayPoints;
using VolleyballChampionshipsMultiWebServiceProvider;
using VolleyballChampionshipsMultiWebServiceProvider.Requests;
using VolleyballChampionshipsMultiWebServiceProvider.Responses;
using VolleyballChampionshipsMultiWebServiceProvider.Types;

namespace ClientNetworkLayer
{
	public class LoginFinalizeEvent : CoreGameEvent
	{
	}
	
	[CoreRegister]
	public class LoginHelper
	{
		private readonly BririTorProvider _socialProvider;
		private readonly WebServiceProvider _webServiceProvider;
		private readonly CoreMainThreadActionsQueue _mainThreadActionsQueue;
		private readonly ClientCache _clientCache;
		private readonly VirtualStoreAssets _virtualStoreAssets;
		private readonly StoreAssets _storeAssets;
		private readonly EveryDayPointsManager _everyDayPointsManager;

		public LoginHelper(BririTorProvider socialProvider, WebServiceProvider webServiceProvider, 
			CoreMainThreadActionsQueue mainThreadActionsQueue, 
			VirtualStoreAssets virtualStoreAssets, StoreAssets storeAssets,
			ClientCache clientCache, EveryDayPointsManager everyDayPointsManager)
		{
			_socialProvider = socialProvider;
			_webServiceProvider = webServiceProvider;
			_mainThreadActionsQueue = mainThreadActionsQueue;
			_virtualStoreAssets = virtualStoreAssets;
			_storeAssets = storeAssets;
			_clientCache = clientCache;
			_everyDayPointsManager = everyDayPointsManager;
		}

		public async Task Login(float timeout)
		{
			// Seconds become milliseconds and the cast truncates, so 2.5 gives a 2500 ms limit and
			// 0.0004 gives 0, which is already cancelled.
			var cancellationSource = new CancellationTokenSource((int)(timeout * 1000));
			await LoginInternal(cancellationSource.Token).ConfigureAwait(false);
		}

		private async Task LoginInternal(CancellationToken token)
		{
			try
			{
				// A fresh random token, the first 35 characters of a GUID string, is sent with the
				// login request and kept as the authorization token if login succeeds.
				var authToken = Guid.NewGuid().ToString().Substring(0, 35);

				if (!_webServiceProvider.Initialized)
				{
					await WithToken(_webServiceProvider.Initialize(), token).ConfigureAwait(false);   
				}
				
				var loginRequest = _webServiceProvider.GetLoginRequest(LoginType.Firebase, authToken);

				var firebaseLoginResponse = await WithToken(_webServiceProvider.Login(loginRequest), token).ConfigureAwait(false);

				// A reported failure returns before any cache or store state is written, leaving
				// only the offline initialization.
				if (!firebaseLoginResponse.IsSuccessful)
				{
					LoginOffline();
					return;
				}

				// The cache keeps the token taken from the request, not one returned by the
				// response.
				_clientCache.AuthorizationToken = loginRequest.AuthorizationToken;
				ClientCache.MyNetworkId = firebaseLoginResponse.Value.UserInfo.Id;
				
				_clientCache.MyNick = firebaseLoginResponse.Value.UserInfo.Name;

				var gameItemsAndCurrencyResponse = await WithToken(_webServiceProvider.GetAllItemsAndCurrencies(), token).ConfigureAwait(false);

				if (!gameItemsAndCurrencyResponse.IsSuccessful)
				{
					LoginOffline();
					return;
				}

				// The store is seeded only after both responses succeed: the item catalogue from
				// the second call and the user's items and first currency entry from the login
				// response.
				_virtualStoreAssets.InitVirtualShopState(gameItemsAndCurrencyResponse.Value.Items, firebaseLoginResponse.Value.UserInfo.UserItems);
				_storeAssets.Init(firebaseLoginResponse.Value.UserInfo.Currency.FirstOrDefault());
				await WithToken(_everyDayPointsManager.AssertAppropriateRewardsStates(firebaseLoginResponse.Value), token).ConfigureAwait(false);
				// Because of ConfigureAwait(false) this code may run on a pool thread, so the
				// event is queued to run on the main-thread queue.
				_mainThreadActionsQueue.Enqueue(() =>
				{
					CoreGameEventsManager.Publish(this, new LoginFinalizeEvent());
				});
			}
			catch (Exception e)
			{
				// A timeout arrives here as the OperationCanceledException from WithToken, so it
				// is logged and handled like any other failure.
				CoreLogger.Log(this, $"Login online failed. \n{e}", LogLevel.ServiceNetworkError);
				LoginOffline();
			}
		}
		
		/// <summary>
		/// Waits for the task, but stops waiting with OperationCanceledException once the token is cancelled.
		/// </summary>
		private static async Task WithToken(Task task, CancellationToken token)
		{
			// The infinite delay can only finish through cancellation, so WhenAny returns when the
			// task ends or the token fires, whichever comes first.
			await Task.WhenAny(task, Task.Delay(Timeout.Infinite, token)).ConfigureAwait(false);
			token.ThrowIfCancellationRequested();
			// Awaiting the finished task rethrows its own exception, if it had one.
			await task.ConfigureAwait(false);
		}

		private static async Task<T> WithToken<T>(Task<T> task, CancellationToken token)
		{
			// Reuses the non-generic wait so the timeout rule is the same, then reads the result
			// of the task, which has already finished.
			await WithToken((Task)task, token).ConfigureAwait(false);
			return await task.ConfigureAwait(false);
		}

		/// <summary>
		/// Offline-only login that initializes the store and publishes the event at once on the
		/// calling thread, with no network call.
		/// </summary>
		public void Login()
		{
			_virtualStoreAssets.InitVirtualShopStateOffline();
			_storeAssets.InitOffline();
			CoreGameEventsManager.Publish(this, new LoginFinalizeEvent());
		}

		private void LoginOffline()
		{
			// Queued so the offline initialization and the event run on the main thread, even when
			// the failure happened on a pool thread.
			_mainThreadActionsQueue.Enqueue(() =>
			{
				CoreLogger.Log(this, "Failed to login online.\n Logging offline...", LogLevel.Error);
				_virtualStoreAssets.InitVirtualShopStateOffline();
				_storeAssets.InitOffline();
				CoreGameEventsManager.Publish(this, new LoginFinalizeEvent());
			});
		}
	}
}
