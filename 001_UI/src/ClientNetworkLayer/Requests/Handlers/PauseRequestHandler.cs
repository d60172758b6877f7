/*
 * Copies the state of a pause request straight into the shared PauseRequestHolder; this handler
 * publishes no event and queues no main-thread action. The two empty event classes carry no data,
 * so only their type tells subscribers which of them happened.
 */
using CommonNetworkLayer.Types;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Legacy.GameScene;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests.Handlers
{
    public class FinishPauseRequestEvent : CoreGameEvent
    {
        
    }
    
    public class PauseStartedRequestEvent : CoreGameEvent
    {
        
    }
    
    [CoreRegister]
    [RequestHandler((byte) NetworkRequestId.Pause)]
    public class PauseRequestHandler : ClientRequestHandler
    {
        private readonly PauseRequestHolder _pauseRequestHolder;
        
        public PauseRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
            ClientNetworkLayer.Logic.OutgoingClientRequestsQueue outgoingClientRequests,
            PauseRequestHolder pauseRequestHolder)
            : base(mainThreadActionsQueue, outgoingClientRequests)
        {
            _pauseRequestHolder = pauseRequestHolder;
        }

        public override void Handle(ref NetworkRequest request)
        {
            var req = ZeroFormatterSerializer.Deserialize<VolleyballChampionshipsMultiCommonTypes.PauseRequest>(request.Data);

            // IsMyRequest is true only when the sender's id equals this client's
            // ClientCache.MyNetworkId.
            _pauseRequestHolder.IsMyRequest = req.SenderNetworkId == ClientNetworkLayer.Logic.ClientCache.MyNetworkId;
            _pauseRequestHolder.PauseRequested = req.Active;
            _pauseRequestHolder.PauseId = req.PauseId;
        }
    }
}
