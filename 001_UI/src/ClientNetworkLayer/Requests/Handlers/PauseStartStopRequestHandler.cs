/*
 * Handles the pause start/stop request from the network by deserializing its payload, logging the
 * Active flag and publishing either a pause-started or a finish-pause event. Publishing is queued
 * on the main-thread action queue instead of done inside Handle, so subscribers run on the main
 * thread rather than on the thread that calls Handle.
 */
using ClientNetworkLayer.Logic;
using CommonNetworkLayer.Types;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Development.Logging;
using Legacy.GameScene;
using Multi;
using Polenter.Serialization;
using VolleyballChampionshipsMultiCommonTypes;
using VolleyballChampionshipsMultiWebServiceProvider;

namespace ClientNetworkLayer.Requests.Handlers
{
    [RequestHandler((byte)NetworkRequestId.PauseStartStop)]
    [CoreRegister]
    public sealed class PauseStartStopRequestHandler : ClientRequestHandler
    {
        private readonly PauseRequestHolder _pauseRequestHolder;

        public PauseStartStopRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue, OutgoingClientRequestsQueue outgoingClientRequests, PauseRequestHolder pauseRequestHolder)
            : base(mainThreadActionsQueue, outgoingClientRequests)
        {
            _pauseRequestHolder = pauseRequestHolder;
        }

        public override void Handle(ref NetworkRequest request)
        {
            // Decoded before anything is queued, because a lambda cannot capture the ref
            // parameter, so request.Data could not be read later on the main thread.
            PauseStartStopRequest networkRequest = ZeroFormatterSerializer.Deserialize<PauseStartStopRequest>(request.Data);

            CoreLogger.Log(this, "Pause request: " + networkRequest.Active, LogLevel.EditorInfo);

            if (networkRequest.Active)
            {
                MainThreadActionsQueue.Enqueue(() =>
                {
                    CoreGameEventsManager.Publish(this, new PauseStartedRequestEvent());
                });
            }
            else
            {
                MainThreadActionsQueue.Enqueue(() =>
                {
                    CoreGameEventsManager.Publish(this, new FinishPauseRequestEvent());
                });
            }
        }
    }
}
