/*
 * Buffers outgoing requests in two separate queues, one for TCP and one for UDP. Callers enqueue
 * per transport and later drain each with its TryDequeue method, which hands back the pending
 * requests as an array.
 */
using Core.Attributes;
using Development.Logging;
using VolleyballChampionshipsMultiCommonTypes;
using CommonNetworkLayer.Types;

namespace ClientNetworkLayer.Logic
{
    [CoreRegister]
    public class OutgoingClientRequestsQueue
    {
        private OutgoingNetworkRequestsQueue _tcpQueue;
        private FixedOutgoingNetworkRequestsQueue _udpQueue;

        private int _existingRequests;

        public OutgoingClientRequestsQueue()
        {
            _tcpQueue = new OutgoingNetworkRequestsQueue(10);
            _udpQueue = new FixedOutgoingNetworkRequestsQueue(5);
        }

        /// <summary>
        /// Drops only the pending UDP requests; queued TCP requests stay.
        /// </summary>
        public void ClearUdp()
        {
            CoreLogger.Log(this, "Clear all the outgoing UDP requests.", LogLevel.DevelopmentInfo);
            _udpQueue.Clear();
        }
        public void EnqueueTcp(NetworkRequest request)
        {
            _tcpQueue.EnqueueRequest(request);
        }

        /// <summary>
        /// Delegates to the TCP queue, so what this returns when nothing is pending is decided by
        /// TryDequeueRequests there.
        /// </summary>
        public bool TryDequeueTcp(out NetworkRequest[] result)
        {
            return _tcpQueue.TryDequeueRequests(out result);
        }

        public void EnqueueUdp(NetworkRequest request)
        {
            _udpQueue.EnqueueRequest(request);
        }

        public bool TryDequeueUdp(out NetworkRequest[] result)
        {
            _existingRequests = 0;
            return _udpQueue.TryDequeueRequests(out result);
        }
    }
}
