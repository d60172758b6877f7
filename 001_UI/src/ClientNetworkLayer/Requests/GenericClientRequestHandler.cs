/*
 * Sends each incoming server request to the handler registered for its Id. An exception thrown by
 * a handler is logged here and not passed on, so one bad request does not count against the
 * transport loop.
 */
using System;
using Core.Attributes;
using Development.Logging;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests
{
	[CoreRegister]
	public class GenericClientRequestHandler
	{
		private readonly ClientRequestHandlersDictionary _handlersDictionary;
		private const byte HANDLED = 1;

		public GenericClientRequestHandler(ClientRequestHandlersDictionary clientsRequestHandlersDictionary)
		{
			_handlersDictionary = clientsRequestHandlersDictionary;
		}
		
		public void HandleServerRequest(ref NetworkRequest request)
		{
			try
			{
				// Requests with an unregistered Id are skipped without a log entry.
				_handlersDictionary[request.Id]?.Handle(ref request);
			}
			catch (Exception e)
			{
				CoreLogger.Log(this, "Handle server request exception of type: " + request.Id + " : " + e, LogLevel.Error);
			}
		}
	}
}
