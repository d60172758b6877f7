/*
 * Drives the client side of the connection handshake from ConfirmationRequest messages. The same
 * message type is used both ways: incoming requests carry a state, and the reply carries the
 * client's token, chosen team and nick. Network replies and the UDP setup happen directly inside
 * Handle, and only the failure event goes through the main-thread actions queue.
 * ConfirmationFailedEvent is the marker event published when the server rejects the client.
 */
using ClientNetworkLayer.Logic;
using ClientNetworkLayer.Types;
using Core;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using Development.Logging;
using CommonNetworkLayer.Types;
using Multi;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests.Handlers
{
  [CoreRegister]
  [RequestHandler(NetworkRequestId.Confirmation)]
  public sealed class ConfirmationRequestHandler : ClientRequestHandler
  {
    /// <summary>
    /// Supplies the authorization token and nick sent back in the confirmation reply.
    /// </summary>
    private readonly ClientCache _clientCache;
    /// <summary>
    /// Supplies the ChosenTeamId sent back in the confirmation reply.
    /// </summary>
    private readonly MultiplayerMatchCache _multiplayerMatchCache;

    public ConfirmationRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
      OutgoingClientRequestsQueue outgoingClientRequests, ClientCache clientCache, MultiplayerMatchCache multiplayerMatchCache) 
      : base(mainThreadActionsQueue, outgoingClientRequests)
    {
      _multiplayerMatchCache = multiplayerMatchCache;
      _clientCache = clientCache;
    }

    /// <summary>
    /// The handshake step follows the state sent by the server. RequestConfirmation is answered over
    /// TCP, ConfirmationAccepted opens UDP, and ConfirmationFailed tears the client down. Any other
    /// state throws.
    /// </summary>
    public override void Handle(ref NetworkRequest request)
    {
      CoreLogger.Log(this, "Incoming CONFIRMATION REQUEST.", LogLevel.DevelopmentInfo);
      
      // The network client worker is fetched on every call. It is used for the UDP listener on
      // success and for disposal on failure.
      var client = God.PrayFor<INetworkClientWorker>();
      var confirmationRequest = ZeroFormatterSerializer.Deserialize<ConfirmationRequest>(request.Data);

      CoreLogger.Log(this, "Incoming CONFIRMATION REQUEST. State = " + confirmationRequest.State, LogLevel.DevelopmentInfo);
      
      switch (confirmationRequest.State)
      {
        case ConfirmationRequest.ConformationState.RequestConfirmation:
          // The reply is sent on TCP with the Confirmation id cast to a byte, so the server
          // receives it under the same request id it asked with.
          OutgoingClientRequestsQueue.EnqueueTcp(ZeroFormatterSerializer.ToRequest(
            new ConfirmationRequest(_clientCache.AuthorizationToken, _multiplayerMatchCache.ChosenTeamId, _clientCache.MyNick),
            (byte) NetworkRequestId.Confirmation));
          break;
        case ConfirmationRequest.ConformationState.ConfirmationAccepted:
          // The listener is bound to the server-given port before the first UDP request is sent.
          client.Client.SetUpUdpListener(confirmationRequest.UdpPort);

          CoreLogger.Log(this, "Change a way of reassign network id.", LogLevel.ToDo);
          // ClientCache.MyNetworkId is static and is overwritten here outside the main-thread
          // queue. The own-player checks in the action handlers compare against this value.
          ClientCache.MyNetworkId = confirmationRequest.ClientNetworkId;

          // This UDP request is built by hand as a NetworkRequest around an empty
          // InitiateUdpConnectionRequest, unlike the TCP reply, which uses ToRequest.
          OutgoingClientRequestsQueue.EnqueueUdp(new NetworkRequest((byte) NetworkRequestId.InitiateUdpConnection,
            ZeroFormatterSerializer.Serialize(new InitiateUdpConnectionRequest())));
          break;
        case ConfirmationRequest.ConformationState.ConfirmationFailed:
          // The client is disposed immediately, while the failure event is only queued, so
          // listeners may run after the connection is already gone.
          client.Dispose();
          MainThreadActionsQueue.Enqueue(() => { new ConfirmationFailedEvent().Publish(); });
          break;
        default:
          // An unrecognised state aborts Handle with an exception; nothing is sent and no event is
          // queued.
          throw new System.Exception("ConfirmationRequestHandler received ConfirmationRequest with invalid status " +
                                     confirmationRequest.State);
      }
    }
  }

  /// <summary>
  /// Carries no data; receiving it only signals that the server refused the confirmation.
  /// </summary>
  public class ConfirmationFailedEvent : CoreGameEvent
  {
  }
}
