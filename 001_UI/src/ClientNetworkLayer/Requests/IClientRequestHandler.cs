/*
 * Contract for handling a network request; the request is passed by reference, so a handler can
 * replace it in place.
 */
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests
{
    public interface IClientRequestHandler
    {
        void Handle(ref NetworkRequest request);
    }
}
