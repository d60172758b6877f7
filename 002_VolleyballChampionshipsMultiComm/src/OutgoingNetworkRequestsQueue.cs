/*
 * Buffers NetworkRequests from several threads in one locked list; TryDequeueRequests copies and
 * clears it under the same lock, so each request lands in exactly one batch.
 */
using System.Collections.Generic;

namespace VolleyballChampionshipsMultiCommonTypes {
	/// <summary>
	/// Build it with the capacity constructor: a default instance has a null list, and locking on
	/// it throws.
	/// </summary>
	public struct OutgoingNetworkRequestsQueue {
		private readonly List<NetworkRequest> _outgoingRequests;

		public OutgoingNetworkRequestsQueue(int queueCapacity) {
			_outgoingRequests = new List<NetworkRequest>(queueCapacity);
		}

		public void EnqueueRequest(NetworkRequest request) {
			lock (_outgoingRequests) {
				_outgoingRequests.Add(request);
			}
		}

		public bool TryDequeueRequests(out NetworkRequest[] result) {
			lock (_outgoingRequests) {
				if (_outgoingRequests.Count > 0) {
					//copy the requests to a new array
					result = _outgoingRequests.ToArray();
					//clear the list
					_outgoingRequests.Clear();
					return true;
				}
			}
			result = new NetworkRequest[0];
			return false;
		}
	}
}
