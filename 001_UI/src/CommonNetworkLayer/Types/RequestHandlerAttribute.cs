using System;
using VolleyballChampionshipsMultiCommonTypes;

namespace CommonNetworkLayer.Types
{
	/// <summary>
	/// Names the request identifier a handler answers; ClientRequestHandlersDictionary files the
	/// handler under it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class RequestHandlerAttribute : Attribute
	{
		public NetworkRequestId RequestTypeIdentifier { get; }

		public RequestHandlerAttribute(NetworkRequestId requestTypeIdentifier)
		{
			RequestTypeIdentifier = requestTypeIdentifier;
		}

		public RequestHandlerAttribute(byte requestTypeIdentifier) : this((NetworkRequestId) requestTypeIdentifier)
		{
		}
	}
}
