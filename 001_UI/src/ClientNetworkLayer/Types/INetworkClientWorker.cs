/*
 * Disposable contract for a worker that opens a connection to an address and port, exposes its
 * client and active state, and closes either immediately or through a task after a delay.
 */
using System;
using System.Threading.Tasks;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Types
{
    public interface INetworkClientWorker : IDisposable
    {
        void        Open(string address, int port);
        void        Close();
        Task        Close(int delay);
        INetworkClient    Client { get; }
        bool        IsActive { get; }
    }
}
