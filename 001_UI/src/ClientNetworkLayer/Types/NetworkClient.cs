/*
 * Wraps one TCP connection opened in the constructor and an optional UDP socket created later by
 * SetUpUdpListener, both aimed at the same server address. A TCP read happens only when the stream
 * reports available data, and an empty result counts as nothing received. UDP send failures are
 * logged and not thrown.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Development.Logging;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Types
{
	internal sealed class NetworkClient : INetworkClient
	{
		private readonly TcpClient _tcpClient;
		private readonly string _tcpAddress;
		private readonly NetworkStream _networkStream;

		private UdpClient _udpClient;
		private IPEndPoint _ipEndPoint;

		public NetworkClient(string tcpAddress, int tcpPort)
		{
			_tcpAddress = tcpAddress;
			// The TcpClient constructor connects synchronously and throws if it cannot connect.
			// NoDelay turns off Nagle batching so small requests go out at once, and a send that
			// blocks longer than 6000 ms fails.
			_tcpClient = new TcpClient(tcpAddress, tcpPort)
			             {
				             SendTimeout = 6000, NoDelay = true
			             };
			_udpClient = null;
			// The UDP endpoint starts as the TCP remote address; SetUpUdpListener changes only its
			// port. The TCP socket may be dual-mode (IPv4 mapped to IPv6) while the UDP socket is
			// IPv4, so the address is taken as IPv4.
			var l_remote = (IPEndPoint)_tcpClient.Client.RemoteEndPoint;
			_ipEndPoint = new IPEndPoint(l_remote.Address.MapToIPv4(), l_remote.Port);
			_networkStream = _tcpClient.GetStream();
		}

		bool INetworkClient.IsConnected => _tcpClient.Connected;

		private bool IsStreamAvailable()
		{
			return _tcpClient.Connected && _networkStream.DataAvailable;
		}

		bool INetworkClient.ReceiveDataFromTcp(out byte[] result)
		{
			if (!IsStreamAvailable())
			{
				result = null;
				return false;
			}
			
			result = _tcpClient.ReceiveFromTcp();
			// A null or zero-length read is reported as no data.
			return result != null && result.Length != 0;
		}

		void INetworkClient.SendThroughTcp(byte[] data)
		{
			_tcpClient.SendTcp(ref data);
		}

		bool INetworkClient.ReceiveDataFromUdp(out byte[] result)
		{
			return _udpClient.ReceiveDataFromUdp(ref _ipEndPoint, out result);
		}

		void INetworkClient.SendThroughUdp(byte[] data)
		{
			try
			{
				// Sends made before SetUpUdpListener are dropped silently.
				_udpClient?.Send(data, data.Length);
			}
			catch (Exception e)
			{
				CoreLogger.Log(this, $"Exception occur during sending data through udp: {e}", LogLevel.Error);
			}
		}

		void INetworkClient.SetUpUdpListener(int port)
		{
			try
			{
				// Only the port changes; the address is the IPv4 form taken in the constructor.
				_ipEndPoint.Port = port;
				_udpClient = new UdpClient();
				_udpClient.Connect(_ipEndPoint);
				// A blocking receive on this socket is limited to 200 ms, which bounds how long a
				// UDP read can hold up the network loop.
				_udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 200);
			}
			catch (Exception e)
			{
				CoreLogger.Log(this, $"Exception occur during setting up udp connection: {e}", LogLevel.Error);
			}
		}

		public void Dispose()
		{
			// Both sockets are closed before their wrappers are disposed, and each step allows a
			// missing UDP client.
			_tcpClient?.Client?.Close();
			_tcpClient?.Dispose();
			_networkStream?.Dispose();
			_udpClient?.Client?.Close();
			_udpClient?.Dispose();
		}
	}
}
