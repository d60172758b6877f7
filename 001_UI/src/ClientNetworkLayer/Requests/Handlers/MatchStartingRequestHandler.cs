/*
 * Starts a multiplayer game when the server says the match is starting: the cached match is
 * replaced, the shared random source is seeded from it, and two scene changes are queued. Game
 * data is filled from the current competition before any scene change is published.
 */
using ClientNetworkLayer.Logic;
using CommonNetworkLayer.Types;
using Core;
using Core.Attributes;
using Core.Collections;
using Core.InternalCommunication;
using Multi;
using Saveable;
using UI;
using UnityEngine.SceneManagement;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests.Handlers
{
    [CoreRegister]
    [RequestHandler((byte) NetworkRequestId.MatchStarting)]
    public class MatchStartingRequestHandler : ClientRequestHandler
    {
        private readonly GameSaveManager _gameSaveManager;
        private readonly MultiplayerMatchCache _multiplayerMatchCache;

        public MatchStartingRequestHandler(MultiplayerMatchCache multiplayerMatchCache,
            CoreMainThreadActionsQueue mainThreadActionsQueue, OutgoingClientRequestsQueue outgoingClientRequests,
            GameSaveManager gameSaveManager)
            : base(mainThreadActionsQueue, outgoingClientRequests)
        {
            _multiplayerMatchCache = multiplayerMatchCache;
            _gameSaveManager = gameSaveManager;
        }

        public override void Handle(ref NetworkRequest request)
        {
           var req = ZeroFormatterSerializer.Deserialize<MatchStartingRequest>(request.Data);

			_multiplayerMatchCache.CurrentMatch = req.Match;
            // Seeded from the match just stored, before any queued action runs, so random draws
            // made during the scene switches already follow the match seed.
            CollectionsExtension.Random.AssignSeed(_multiplayerMatchCache.CurrentMatch.Seed);

            MainThreadActionsQueue.Enqueue(() =>
            {
                // Both Value properties are read when the action runs on the queue, not when the
                // request arrives.
                _gameSaveManager.CurrentGame.Value.FillDataFromCompetition(_gameSaveManager.CurrentCompetition.Value);
                // Queued first on the main thread, so it comes before the switch to the
                // multiplayer scene.
                CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.Game));
            });

            MainThreadActionsQueue.Enqueue(() =>
            {
                CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.GameMultiplayer));
            });
        }
    }
}
