using System.Collections.Generic;
using VolleyballChampionshipsMultiCommonTypes;

namespace CommonNetworkLayer.Types
{
	/// <summary>
	/// Outgoing queue that keeps at most its capacity of requests: once full, each new request
	/// pushes out the oldest one, so only the latest requests are sent.
	/// </summary>
	public class FixedOutgoingNetworkRequestsQueue
	{
		private readonly int _capacity;
		private readonly Queue<NetworkRequest> _outgoingRequests;

		public FixedOutgoingNetworkRequestsQueue(int capacity)
		{
			_capacity = capacity;
			_outgoingRequests = new Queue<NetworkRequest>(capacity);
		}

		public void EnqueueRequest(NetworkRequest request)
		{
			lock (_outgoingRequests)
			{
				if (_outgoingRequests.Count == _capacity)
				{
					_outgoingRequests.Dequeue();
				}
				_outgoingRequests.Enqueue(request);
			}
		}

		/// <summary>
		/// Takes every pending request at once, oldest first; on an empty queue it returns false with
		/// an empty array.
		/// </summary>
		public bool TryDequeueRequests(out NetworkRequest[] result)
		{
			lock (_outgoingRequests)
			{
				result = _outgoingRequests.ToArray();
				_outgoingRequests.Clear();
			}
			return result.Length > 0;
		}

		public void Clear()
		{
			lock (_outgoingRequests)
			{
				_outgoingRequests.Clear();
			}
		}
	}
}
