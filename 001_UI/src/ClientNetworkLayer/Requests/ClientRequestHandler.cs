/*
 * Base class for client request handlers. It gives each subclass the main-thread action queue and
 * the outgoing request queue it needs to react to a server request.
 */
using ClientNetworkLayer.Logic;
using Core;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests
{
	public abstract class ClientRequestHandler : IClientRequestHandler
	{
		
		protected readonly CoreMainThreadActionsQueue MainThreadActionsQueue;
		protected readonly OutgoingClientRequestsQueue OutgoingClientRequestsQueue;
			
		protected ClientRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue, OutgoingClientRequestsQueue outgoingClientRequests)
		{
			MainThreadActionsQueue = mainThreadActionsQueue;
			OutgoingClientRequestsQueue = outgoingClientRequests;
		}
		
		/// <summary>
		/// Called on the network transport thread through GenericClientRequestHandler.
		/// </summary>
		public abstract void Handle(ref NetworkRequest request);
	}
}
