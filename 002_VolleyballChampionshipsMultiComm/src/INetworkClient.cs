/*
 * Disposable client contract for byte-array traffic over TCP and UDP; receive methods return a
 * bool and hand data back through an out parameter.
 */
using System;

namespace VolleyballChampionshipsMultiCommonTypes
{
    public interface INetworkClient : IDisposable
    {
        bool IsConnected { get; }

        bool ReceiveDataFromTcp(out byte[] result);

        void SendThroughTcp(byte[] data);

        bool ReceiveDataFromUdp(out byte[] result);

        void SendThroughUdp(byte[] data);

        void SetUpUdpListener(int port);
    }
}
