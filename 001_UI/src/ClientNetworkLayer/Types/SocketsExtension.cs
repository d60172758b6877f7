using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;

namespace ClientNetworkLayer.Types
{
	/// <summary>
	/// How the client's messages travel: on TCP each message is its length (4 bytes, little-endian)
	/// followed by its bytes; on UDP each datagram is one message.
	/// </summary>
	internal static class SocketsExtension
	{
		/// <summary>
		/// Reads one whole message; an empty array when the connection closed before it was complete.
		/// </summary>
		public static byte[] ReceiveFromTcp(this TcpClient client)
		{
			NetworkStream l_stream = client.GetStream();
			byte[] l_length = ReadExactly(l_stream, sizeof(int));
			if (l_length == null)
			{
				return new byte[0];
			}
			return ReadExactly(l_stream, BinaryPrimitives.ReadInt32LittleEndian(l_length)) ?? new byte[0];
		}

		public static void SendTcp(this TcpClient client, ref byte[] data)
		{
			NetworkStream l_stream = client.GetStream();
			byte[] l_length = new byte[sizeof(int)];
			BinaryPrimitives.WriteInt32LittleEndian(l_length, data.Length);
			l_stream.Write(l_length, 0, l_length.Length);
			l_stream.Write(data, 0, data.Length);
		}

		/// <summary>
		/// False while there is no UDP socket yet or nothing has arrived on it.
		/// </summary>
		public static bool ReceiveDataFromUdp(this UdpClient client, ref IPEndPoint endPoint, out byte[] result)
		{
			if (client == null || client.Available == 0)
			{
				result = null;
				return false;
			}
			result = client.Receive(ref endPoint);
			return result.Length > 0;
		}

		private static byte[] ReadExactly(NetworkStream stream, int count)
		{
			byte[] l_buffer = new byte[count];
			int l_read = 0;
			while (l_read < count)
			{
				int l_chunk = stream.Read(l_buffer, l_read, count - l_read);
				if (l_chunk == 0)
				{
					return null;
				}
				l_read += l_chunk;
			}
			return l_buffer;
		}
	}
}
