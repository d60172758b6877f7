using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using ClientNetworkLayer.Logic;
using ClientNetworkLayer.Types;
using Core.DI;
using Legacy.GameScene;
using Multi;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;
using VolleyballChampionshipsMultiWebServiceProvider;
using VolleyballChampionshipsMultiWebServiceProvider.Lobby;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Multiplayer quick match against the match server stand-in, whose address comes from the web service's
    /// game/servers. The game joins through its CoreNetworkClientWorker and handlers; the other player talks through the
    /// game's own ClientNetworkLayer.Types.NetworkClient (internal, so made by reflection), sending and reading what
    /// ConfirmationRequestHandler and the waiting room send and read.
    /// </summary>
    [Collection("Game")]
    public class MatchServerTests
    {
        /// <summary>
        /// Sends each request in a one-element serialized array and keeps what either transport
        /// delivers until WaitFor asks for its id.
        /// </summary>
        internal sealed class Player : IDisposable
        {
            /// <summary>
            /// Requests read but not yet asked for; WaitFor removes only the one it returns, so a
            /// request that arrives early is still there for a later call.
            /// </summary>
            private readonly List<NetworkRequest> _received = new List<NetworkRequest>();
            public readonly INetworkClient Client;
            /// <summary>
            /// Zero until Join stores the id from the server's confirmation answer.
            /// </summary>
            public int NetworkId;

            public Player(ServerInfo server)
            {
                // The true argument makes GetType throw if the type is missing, instead of
                // returning null.
                Type l_type = typeof(ClientNetworkLayer.Types.INetworkClientWorker).Assembly.GetType("ClientNetworkLayer.Types.NetworkClient", true);
                Client = (INetworkClient)Activator.CreateInstance(l_type, server.Address, server.Port);
            }

            public void Send<T>(T request, byte id, bool udp = false)
                where T : struct
            {
                // The id is stamped onto the request, and the result is framed as an array because
                // the reading side deserializes arrays of requests.
                byte[] l_data = new[] { request.ToRequest(id) }.SerializeArray();
                if (udp)
                {
                    Client.SendThroughUdp(l_data);
                }
                else
                {
                    Client.SendThroughTcp(l_data);
                }
            }

            /// <summary>The next request of that id the server sent (over TCP or UDP), within 5 s.</summary>
            public T WaitFor<T>(NetworkRequestId id)
                where T : struct
            {
                var l_clock = Stopwatch.StartNew();
                while (l_clock.ElapsedMilliseconds < 5000)
                {
                    // Drains everything buffered now; UDP is polled only while TCP reports
                    // nothing, and the loop repeats until both are empty.
                    while (Client.ReceiveDataFromTcp(out byte[] l_buffer) || Client.ReceiveDataFromUdp(out l_buffer))
                    {
                        _received.AddRange(l_buffer.DeserializeArray<NetworkRequest>());
                    }
                    // Requests are appended in arrival order, so the oldest one with this id is
                    // returned.
                    int l_index = _received.FindIndex(r => r.Id == (byte)id);
                    if (l_index >= 0)
                    {
                        byte[] l_data = _received[l_index].Data;
                        _received.RemoveAt(l_index);
                        return l_data.Deserialize<T>();
                    }
                    // Polls every 10 ms; after 5000 ms in total it throws a TimeoutException that
                    // names the awaited id.
                    Thread.Sleep(10);
                }
                throw new TimeoutException("No " + id + " from the match server.");
            }

            /// <summary>The handshake as ConfirmationRequestHandler answers it.</summary>
            public ConfirmationRequest.ConformationState Join(int teamId, string nick)
            {
                // The server speaks first. The player then sends its token, team and nick, and the
                // reply carries the state, the UDP port and this client's network id.
                Assert.Equal(ConfirmationRequest.ConformationState.RequestConfirmation, WaitFor<ConfirmationRequest>(NetworkRequestId.Confirmation).State);
                Send(new ConfirmationRequest("token-" + nick, teamId, nick), ConfirmationRequest.REQUEST_IDENTIFIER);
                ConfirmationRequest l_answer = WaitFor<ConfirmationRequest>(NetworkRequestId.Confirmation);
                // The UDP listener is set up from the answer's port before the first UDP send goes
                // out.
                Client.SetUpUdpListener(l_answer.UdpPort);
                NetworkId = l_answer.ClientNetworkId;
                Send(new InitiateUdpConnectionRequest(), InitiateUdpConnectionRequest.REQUEST_IDENTIFIER, true);
                return l_answer.State;
            }

            public void Dispose()
            {
                Client.Dispose();
            }
        }

        private static async Task<(GameServer.Server, ServerInfo)> StartServer()
        {
            var l_probe = new TcpListener(IPAddress.Loopback, 0);
            l_probe.Start();
            int l_port = ((IPEndPoint)l_probe.LocalEndpoint).Port;
            l_probe.Stop();
            var l_server = new GameServer.Server();
            l_server.Start(l_port, 0);
            var l_response = await new WebServiceProvider(false, l_server.BaseUrl, 8000).GetServer();
            Assert.True(l_response.IsSuccessful);
            return (l_server, l_response.Value);
        }

        [Fact]
        public async Task TwoPlayersJoinGetReadyStartTheMatchReachEachOtherAndPause()
        {
            // The down player is the game itself: CoreNetworkClientWorker with the game's request handlers and caches.
            EngineHost.Reset();
            God.Create();
            (GameServer.Server l_server, ServerInfo l_info) = await StartServer();
            var l_worker = God.PrayFor<INetworkClientWorker>();
            var l_outgoing = God.PrayFor<OutgoingClientRequestsQueue>();
            var l_matchCache = God.PrayFor<MultiplayerMatchCache>();
            God.PrayFor<ClientCache>().MyNick = "Down";
            God.PrayFor<ClientCache>().AuthorizationToken = "token-Down";
            // The game joins as team 3. The network id is reset to zero so that the wait below can
            // tell when the server has assigned one.
            l_matchCache.ChosenTeamId = 3;
            ClientCache.MyNetworkId = 0;
            using var l_up = new Player(l_info);
            try
            {
                l_worker.Open(l_info.Address, l_info.Port);
                // A positive id means the game's handshake is done; only then does the second
                // player join, so the game is player A.
                Assert.True(SpinWait.SpinUntil(() => ClientCache.MyNetworkId > 0, 5000));
                Assert.Equal(ConfirmationRequest.ConformationState.ConfirmationAccepted, l_up.Join(5, "Up"));
                MatchEntity l_full = l_up.WaitFor<MatchIsFullRequest>(NetworkRequestId.MatchIsFull).Match;
                // One tuple comparison checks all six fields: A is the game (its id, team 3, Down)
                // and B is Up with team 5.
                Assert.Equal((ClientCache.MyNetworkId, 3, "Down", l_up.NetworkId, 5, "Up"),
                    (l_full.NetworkPlayerA.Entity.NetworkIdentifier, l_full.NetworkPlayerA.TeamId, l_full.NetworkPlayerA.Nickname,
                     l_full.NetworkPlayerB.Entity.NetworkIdentifier, l_full.NetworkPlayerB.TeamId, l_full.NetworkPlayerB.Nickname));
                // The game's handlers fill the match cache on their own schedule, hence the
                // spin-wait rather than a direct check.
                Assert.True(SpinWait.SpinUntil(() => l_matchCache.CurrentMatch.NetworkPlayerB.Nickname == "Up", 5000));

                // The waiting room's OnReady: the toggled flag, without a network id; the server names the sender.
                l_outgoing.EnqueueTcp(new MatchChangeReadyStatusRequest(true).ToRequest((byte)MatchChangeReadyStatusRequest.REQUEST_IDENTIFIER));
                MatchChangeReadyStatusRequest l_ready = l_up.WaitFor<MatchChangeReadyStatusRequest>(NetworkRequestId.MatchChangeReadyStatus);
                // The request was sent without a network id, so the id seen here is the one the
                // server added for the sender.
                Assert.Equal((true, ClientCache.MyNetworkId), (l_ready.IsReady, l_ready.PlayerNetworkId));
                l_up.Send(new MatchChangeReadyStatusRequest(true), (byte)MatchChangeReadyStatusRequest.REQUEST_IDENTIFIER);
                MatchEntity l_match = l_up.WaitFor<MatchStartingRequest>(NetworkRequestId.MatchStarting).Match;
                // MatchStarting goes out only after both ready flags are set, so it shows teams 3
                // and 5 and both players ready.
                Assert.Equal((3, 5, true), (l_match.NetworkPlayerA.TeamId, l_match.NetworkPlayerB.TeamId, l_match.BothPlayersReady));
                Assert.True(SpinWait.SpinUntil(() => l_matchCache.CurrentMatch.MatchStarted, 5000));

                // A pass the game sends (TCP) reaches the other player with the game's network id, and so does a mouse
                // release (UDP, as MouseManager sends it).
                l_outgoing.EnqueueTcp(new ActionPassForceRequest(new SerializableVector3(1f, 2f, 3f), new SerializableVector3(0f, 1f, -4f), 0.5f, default, default)
                    .ToRequest(ActionPassForceRequest.REQUEST_IDENTIFIER));
                ActionPassForceRequest l_pass = l_up.WaitFor<ActionPassForceRequest>(NetworkRequestId.ActionPassForce);
                // Only Force.Y (2f) and the time (0.5f) are compared with what was sent, together
                // with the sender id added by the server.
                Assert.Equal((ClientCache.MyNetworkId, 2f, 0.5f), (l_pass.PlayerNetworkId, l_pass.Force.Y, l_pass.TimeToGetToPosition));
                l_outgoing.EnqueueUdp(new MouseTouchRequest(1, new SerializableVector2(10f, 20f), new SerializableVector2(0.5f, 0.25f), 3)
                    .ToRequest((byte)MouseTouchRequest.REQUEST_IDENTIFIER));
                Assert.Equal(ClientCache.MyNetworkId, l_up.WaitFor<MouseTouchRequest>(NetworkRequestId.MouseTouch).PlayerNetworkId);

                // The pause: asked by the other player, the game learns who asked (PauseRequestHandler); it starts for
                // both once both confirm at a serve, and ends for both on continue.
                var l_pauseHolder = God.PrayFor<PauseRequestHolder>();
                l_up.Send(new PauseRequest(true, 0, -1), PauseRequest.REQUEST_IDENTIFIER);
                // The echo tells who asked; its PauseId is what both confirmations and the final
                // stop must carry.
                PauseRequest l_pause = l_up.WaitFor<PauseRequest>(NetworkRequestId.Pause);
                Assert.Equal((true, l_up.NetworkId), (l_pause.Active, l_pause.SenderNetworkId));
                // The game stores the same pause id and, because the other player asked,
                // IsMyRequest is false.
                Assert.True(SpinWait.SpinUntil(() => l_pauseHolder.PauseRequested && l_pauseHolder.PauseId == l_pause.PauseId, 5000));
                Assert.False(l_pauseHolder.IsMyRequest);
                // Each side confirms with the shared id; the start below arrives only after both
                // confirmations.
                l_outgoing.EnqueueTcp(new PauseReadyConfirmationRequest(l_pauseHolder.PauseId).ToRequest(PauseReadyConfirmationRequest.REQUEST_IDENTIFIER));
                l_up.Send(new PauseReadyConfirmationRequest(l_pause.PauseId), PauseReadyConfirmationRequest.REQUEST_IDENTIFIER);
                Assert.True(l_up.WaitFor<PauseStartStopRequest>(NetworkRequestId.PauseStartStop).Active);
                // An inactive PauseRequest with the same id ends the pause, and the other player
                // receives the stop.
                l_outgoing.EnqueueTcp(new PauseRequest(false, 0, l_pauseHolder.PauseId).ToRequest(PauseRequest.REQUEST_IDENTIFIER));
                Assert.False(l_up.WaitFor<PauseStartStopRequest>(NetworkRequestId.PauseStartStop).Active);

                // When the other player leaves, the game's DisconnectionRequestHandler closes the worker.
                l_up.Dispose();
                // Disposing the raw client drops its connection; the worker turns inactive once
                // the game has handled the disconnection.
                Assert.True(SpinWait.SpinUntil(() => !l_worker.IsActive, 5000));
            }
            finally
            {
                // Runs even after a failed assertion, so later tests in the Game collection start
                // without an open worker, a running server or leftover engine state.
                l_worker.Close();
                l_server.Stop();
                EngineHost.Reset();
            }
        }
    }
}
