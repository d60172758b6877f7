/*
 * Message a game server sends to report whether it is available, unavailable or closing, along
 * with its addresses and port.
 */
namespace VolleyballChampionshipsMultiWebServiceProvider.Requests
{
    public enum ServerState
    {
        Available,
        NonAvailable,
        Close
    }

    public struct PublishServerStateRequest
    {
        public string ServerAuthorizationToken;
        public ServerState State;
        public string LocalIpAddress;
        public int Port;
        public string PublicIpAddress;

        /// <summary>
        /// Parameter order differs from field order: the public address comes fourth and the port
        /// last, so swapping the two address arguments still compiles.
        /// </summary>
        public PublishServerStateRequest(string serverAuthorizationToken, ServerState state, string localIpAddress, string publicIpAddress, int port)
        {
            ServerAuthorizationToken = serverAuthorizationToken;
            State = state;
            LocalIpAddress = localIpAddress;
            Port = port;
            PublicIpAddress = publicIpAddress;
        }
    }
}
