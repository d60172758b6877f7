/*
 * Builds a table from request id to handler, using the RequestHandlerAttribute on each injected
 * handler, and throws during construction if any handler lacks that attribute.
 */
using System;
using System.Collections.Generic;
using Core.Attributes;
using Core.Reflection;

namespace ClientNetworkLayer.Requests
{
	[CoreRegister]
	public class ClientRequestHandlersDictionary
	{
		private readonly IClientRequestHandler[] _requestHandlersDictionary;

		public ClientRequestHandlersDictionary(IList<IClientRequestHandler> clientRequestHandlers)
		{
			// The request id is used directly as the index, so a lookup costs no hashing.
			_requestHandlersDictionary = new IClientRequestHandler[255];

			foreach (var clientRequestHandler in clientRequestHandlers)
			{
				if (clientRequestHandler.TryToGetAttributeOfType(out CommonNetworkLayer.Types.RequestHandlerAttribute attribute))
				{
					// If two handlers declare the same id, the later one in the list replaces the
					// earlier.
					_requestHandlersDictionary[(int)attribute.RequestTypeIdentifier] = clientRequestHandler;
				}
				else
				{
					throw new Exception($"Cannot assign request handler '{clientRequestHandler.GetType().FullName}'.");
				}
			}
		}
		
		/// <summary>
		/// An id with no registered handler returns null.
		/// </summary>
		public IClientRequestHandler this[byte requestIdentifier] => _requestHandlersDictionary[requestIdentifier];
	}
}
