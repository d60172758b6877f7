/*
 * Owns one server connection and the background thread that pumps it. Each pass of the loop reads
 * all waiting TCP data, sends one queued TCP batch, sends one queued UDP batch, reads all waiting
 * UDP data, and then checks a receive deadline. Incoming bytes become NetworkRequest arrays, which
 * are dispatched on this thread through GenericClientRequestHandler. Open starts the loop, and
 * both Close methods stop it by clearing _isActive and joining the thread before disposing the
 * client. The loop stops itself and calls the disconnection handler on its fourth error since the
 * last reset.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ClientNetworkLayer.Logic;
using ClientNetworkLayer.Requests;
using ClientNetworkLayer.Requests.Handlers;
using Core.Attributes;
using Core.DI;
using Development.Logging;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Types
{
	[CoreRegister]
	public class CoreNetworkClientWorker : INetworkClientWorker
	{
		/// <summary>
		/// Reset only by Open, Close(int) and when the limit is reached, never by a successful
		/// pass.
		/// </summary>
		private int _errorCount;
		/// <summary>
		/// Volatile because the network thread reads it while other threads set it.
		/// </summary>
		private volatile bool _isActive;
		private INetworkClient _client;
		
		private readonly GenericClientRequestHandler _genericClientRequestHandler;
		private readonly OutgoingClientRequestsQueue _outgoingClientRequests;
		
		private Thread _networkThread;
		/// <summary>
		/// Refreshed only by TCP receives; UDP traffic does not count.
		/// </summary>
		private DateTime _lastReceivedRequest;

		public bool IsActive => _isActive;
		public INetworkClient Client => _client;

		public CoreNetworkClientWorker(OutgoingClientRequestsQueue outgoingClientRequests,
			GenericClientRequestHandler genericClientRequestHandler)
		{
			_outgoingClientRequests = outgoingClientRequests;
			_genericClientRequestHandler = genericClientRequestHandler;
		}
		
		public void Open(string address, int port)
		{
			try
			{
				if (!_isActive)
				{
					// A worker that has just gone inactive may still be running its last pass, so
					// it is joined before its fields are reset.
					WaitForNetworkThread();
				}
				
				// Restarts the deadline so the new connection gets the full window.
				_lastReceivedRequest = DateTime.Now;
				_errorCount = 0;
				
				CoreLogger.Log(this, "Worker opening connection..", LogLevel.Info);
				
				// Drops requests queued for the earlier connection: all UDP and one TCP batch.
				_outgoingClientRequests.ClearUdp();
				_outgoingClientRequests.TryDequeueTcp(out _);

				_client = new NetworkClient(address, port);
				_isActive = true;
				
				// A background thread does not keep the process alive on exit.
				_networkThread = new Thread(ProceedNetworkTransport)
				                 {
					                 IsBackground = true
				                 };
				_networkThread.Start();
				
				CoreLogger.Log(this, "Client connecting..", LogLevel.Info);
			}
			catch (Exception e)
			{
				// Clears any half-built client so the worker is left inactive before the exception
				// is rethrown.
				_isActive = false;
				_client?.Dispose();
				_client = null;
				
				CoreLogger.Log(this, $"Exception occur during connecting client to the '{address}':'{port}'. '{e.Message}'", LogLevel.Warning);
				throw;
			}
		}

		/// <summary>
		/// Stops after the delay without sending a disconnection request to the server.
		/// </summary>
		public async Task Close(int delay)
		{
			await Task.Delay(delay);
			_errorCount = 0;
			_isActive = false;
			WaitForNetworkThread();
			_client?.Dispose();
			_client = null;
		}

		private void ProceedNetworkTransport()
		{
			CoreLogger.Log(this, "Starting network transport thread..", LogLevel.Info);
			
			while (_isActive)
			{
				try
				{
					//TCP
					{
						// Reads every waiting TCP message before sending, so replies see the
						// latest server state.
						while (_client.ReceiveDataFromTcp(out var incomingBuffer))
						{
							_lastReceivedRequest = DateTime.Now;
							
							// An empty buffer still counts as traffic for the deadline but is not
							// deserialized.
							if (incomingBuffer.Length == 0) continue;
							
							var requests = ZeroFormatterSerializer.DeserializeArray<NetworkRequest>(incomingBuffer);

							if (requests == null)
							{
								throw new Exception(
									$"Deserialize request array is null with incomingBuffer.length == {incomingBuffer.Length}.");
							}

							for (int i = 0; i < requests.Length; i++)
							{
								_genericClientRequestHandler.HandleServerRequest(ref requests[i]);
							}
						}

						// At most one TCP batch is sent per pass.
						if (_outgoingClientRequests.TryDequeueTcp(out var tcpBuffer))
						{
							_client.SendThroughTcp(ZeroFormatterSerializer.SerializeArray(tcpBuffer));
						}
					}
					
					//UDP
					{
						if (_outgoingClientRequests.TryDequeueUdp(out var udpRequestsBuffer))
						{
							_client.SendThroughUdp(ZeroFormatterSerializer.SerializeArray(udpRequestsBuffer));
						}

						while (_client.ReceiveDataFromUdp(out var incomingBuffer))
						{
							if (incomingBuffer.Length != 0)
							{
								udpRequestsBuffer = ZeroFormatterSerializer.DeserializeArray<NetworkRequest>(incomingBuffer);

								for (int i = 0; i < udpRequestsBuffer.Length; i++)
								{
									_genericClientRequestHandler.HandleServerRequest(ref udpRequestsBuffer[i]);
								}
							}
						}
					}
					
					// The timestamp is not updated here, so once 7 silent seconds have passed
					// every later pass throws again and the error count reaches the disconnect
					// limit within four passes.
					if ((DateTime.Now - _lastReceivedRequest).Seconds > 6)
					{
						throw new Exception("More than 6 seconds without TCP communication.");
					}
				}
				catch (Exception e)
				{
					// A Close from a handler on this thread (a disconnection, a failed handshake) has
					// already cleared the client: the loop ends, and that is no transport error.
					if (!_isActive)
					{
						break;
					}

					CoreLogger.Log(this, "WaitForMessages(tcp) exception occur: " + e, LogLevel.Error);

					// The pre-increment makes the fourth error the one that disconnects: the
					// counts 1, 2 and 3 pass and 4 is greater than 3.
					if (++_errorCount > 3)
					{
						_errorCount = 0;
						// Cleared before the handler runs so the loop ends after it. If the
						// handler calls Close, WaitForNetworkThread skips the self-join.
						_isActive = false;
						var disconnectionHandler = God.PrayFor<DisconnectionRequestHandler>();
						// There is no server message here, so a default request is passed.
						var emptyRequest = default(NetworkRequest);
						disconnectionHandler.Handle(ref emptyRequest);
					}
				}
			}
			
			CoreLogger.Log(this, $"{nameof(ProceedNetworkTransport)} stopped.", LogLevel.DevelopmentInfo);
		}

		public void Close()
		{
			try
			{
				// The disconnection notice is written straight to TCP, skipping the queue, because
				// the loop is about to stop.
				_client?.SendThroughTcp(ZeroFormatterSerializer.SerializeArray(new[]
				                                                               {
					                                                               new NetworkRequest((byte)NetworkRequestId.Disconnection,
					                                                                                  ZeroFormatterSerializer
						                                                                                  .Serialize(
							                                                                                  new DisconnectionRequest()))
				                                                               }));
				_isActive = false;
				WaitForNetworkThread();
				_client?.Dispose();
				_client = null;
			}
			catch
			{
				// If the send fails, the same shutdown still runs so the thread and sockets are
				// released.
				_isActive = false;
				WaitForNetworkThread();
				_client?.Dispose();
				_client = null;
			}
		}

		private void WaitForNetworkThread()
		{
			var thread = _networkThread;
			// Joining from the network thread itself would never return, for example when a
			// handler closes the connection.
			if (thread != null && thread != Thread.CurrentThread)
			{
				thread.Join();
			}
		}

		/// <summary>
		/// Disposing uses the graceful Close, which notifies the server.
		/// </summary>
		public void Dispose()
		{
			CoreLogger.Log(this, "Disposing NetworkClientWorker.", LogLevel.Info);
			Close();
		}
	}
}
